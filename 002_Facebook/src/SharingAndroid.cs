/*
 * Android backend. Text sharing calls the static shareText method of a Java class, passing the
 * Unity object and method names for the reply. Image sharing and text-with-image sharing do
 * nothing here.
 */
using UnityEngine;

public class SharingAndroid : ISharing
{
    public void ShareTextAndImage(string text, string imagePath, string gameObject, string callbackMethod)
    {
    }

    public void ShareText(string text, string gameObject, string callbackMethod)
    {
        // The using block disposes the Java class reference after the call.
        using (AndroidJavaClass sharingActivity = GetSharingActivity())
        {
            sharingActivity.CallStatic("shareText", new object[] {text, gameObject, callbackMethod});
        }
    }

    public void ShareImage(string imagePath, string gameObject, string callbackMethod)
    {
    }

    private AndroidJavaClass GetSharingActivity()
    {
        return new AndroidJavaClass("se.meldenix.sharing.SharingActivity");
    }
}
