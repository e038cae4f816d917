// Stand-in for the push service (Firebase Cloud Messaging): Initialize registers this installation and
// the service answers on a later frame through TokenReceived with the device's token, as the real one
// calls back. The token is made on the first registration and kept in push-token.txt under
// Application.persistentDataPath, so later starts get the same one.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The device's push registration. The push service answers Initialize through TokenReceived.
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
        StartCoroutine(AnswerToken());
    }

    private IEnumerator AnswerToken()
    {
        yield return null;
        string path = Path.Combine(Application.persistentDataPath, "push-token.txt");
        if (!File.Exists(path))
        {
            File.WriteAllText(path, Guid.NewGuid().ToString("N"));
        }
        TokenReceived(File.ReadAllText(path));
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
