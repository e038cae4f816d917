/*
 * Persistent singleton that picks a sharing backend for the platform at awake. Backends report
 * back by sending OnShareResult to this GameObject's name, so the method name passed below must
 * match.
 */
using System;
using Alexandria;
using UnityEngine;

public class Sharing : SingletonBehaviour
{
    private ISharing _sharing;
    /// <summary>
    /// Each share call overwrites this, so a result for an earlier share runs the newest callback.
    /// </summary>
    private Action<bool> _callback;

    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
        // Each phone platform shares through its own native side; elsewhere nothing is shared.
        _sharing = Application.platform == RuntimePlatform.Android ? new SharingAndroid()
            : Application.platform == RuntimePlatform.IPhonePlayer ? (ISharing)new SharingApple() : new SharingStub();
    }

    public void ShareText(string text, Action<bool> callback = null)
    {
        _callback = callback;
        _sharing.ShareText(text, gameObject.name, "OnShareResult");
    }

    public void ShareTextAndImage(string text, string imagePath, Action<bool> callback = null)
    {
        _callback = callback;
        _sharing.ShareTextAndImage(text, imagePath, gameObject.name, "OnShareResult");
    }

    public void OnShareResult(string activity)
    {
        Debug.Log("Result of sharing was " + activity);

        // A null or empty activity counts as failure; any other text counts as success.
        bool result = !string.IsNullOrEmpty(activity);
        if (_callback != null)
        {
            _callback(result);
        }
    }
}
