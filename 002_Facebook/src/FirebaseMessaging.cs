using System;
using UnityEngine;

/// <summary>
/// The device's push registration. The push service answers Initialize through TokenReceived;
/// WebGL has no push service, so in this build nothing answers and there is no token.
/// </summary>
public class FirebaseMessaging : MonoBehaviour
{
    public event Action<string> OnTokenUpdated;

    public string Token { get; private set; }

    public bool HasToken
    {
        get { return !string.IsNullOrEmpty(Token); }
    }

    public void Initialize()
    {
        Debug.Log("[FirebaseMessaging] Asking the push service for a token on " + Application.platform);
    }

    /// <summary>
    /// Called by the push service with a new or refreshed token.
    /// </summary>
    public void TokenReceived(string token)
    {
        Token = token;
        if (OnTokenUpdated != null)
        {
            OnTokenUpdated(token);
        }
    }
}
