/// <summary>
/// Its one static method returns false and does nothing else.
/// </summary>
public class AppleHelper
{
    public static bool iOSMethods_RequestInAppreview()
    {
        bool requestSuccessful = false;

        return requestSuccessful;
    }
}
