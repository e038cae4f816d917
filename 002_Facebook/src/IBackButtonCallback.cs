/// <summary>
/// Takes over the header's back button while registered.
/// </summary>
public interface IBackButtonCallback
{
    void OnBackButtonPressed();
}
