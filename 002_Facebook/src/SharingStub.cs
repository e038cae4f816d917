/// <summary>
/// No-op backend for platforms other than Android and iPhone. It never calls OnShareResult, so
/// share callbacks do not run.
/// </summary>
public class SharingStub : ISharing
{
    public void ShareTextAndImage(string text, string imagePath, string gameObject, string callbackMethod)
    {
    }

    public void ShareText(string text, string gameObject, string callbackMethod)
    {
    }

    public void ShareImage(string imagePath, string gameObject, string callbackMethod)
    {
    }
}
