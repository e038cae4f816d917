/*
 * iOS backend. Every share goes through one native _Share function linked into the app, with null
 * for whichever of the text or image is missing. The native side replies through the given object
 * and method names.
 */
using System.Runtime.InteropServices;

public class SharingApple : ISharing
{
    [DllImport("__Internal")]
    private static extern void _Share(string text, string imagePath, string gameObject, string callbackMethod);

    public void ShareTextAndImage(string text, string imagePath, string gameObject, string callbackMethod)
    {
        _Share(text, imagePath, gameObject, callbackMethod);
    }

    public void ShareText(string text, string gameObject, string callbackMethod)
    {
        _Share(text, null, gameObject, callbackMethod);
    }

    public void ShareImage(string imagePath, string gameObject, string callbackMethod)
    {
        _Share(null, imagePath, gameObject, callbackMethod);
    }
}
