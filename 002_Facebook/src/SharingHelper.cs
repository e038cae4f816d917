/*
 * Asset whose methods can be wired to UnityEvents in the Inspector. It shares a ShareData's text
 * through the Sharing singleton, optionally with ShareTheLove's referral link added after a space.
 */
using Alexandria;
using Spitfire;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Systems/Sharing Helper")]
public class SharingHelper : ScriptableObject
{
	public void ShareText(ShareData shareData)
    {
        ShareText(shareData.ShareText, shareData.OnShareSuccess);
    }

    public void ShareTextWithReferralLink(ShareData shareData)
    {
        string text = shareData.ShareText;
        // Without a link, the plain text is shared.
        if (ShareTheLove.HasShareLink)
        {
            text += " " + ShareTheLove.ShareLink;
        }

        ShareText(text, shareData.OnShareSuccess);
    }

    private void ShareText(string text, UnityEvent callback)
    {
        Sharing sharing = GetSharing();
        sharing.ShareText(text, result =>
        {
            // The asset's success event fires only on a reported success. Failure raises nothing.
            if (result)
            {
                callback.Invoke();
            }
        });
    }

    private Sharing GetSharing()
    {
        return SingletonManager.Get<Sharing>();
    }
}
