/*
 * Stores each changed push token in PlayerPrefs and registers it with the server. The
 * FirebaseMessaging component is cached in Awake and subscribed to in Start, so token updates are
 * handled only from Start on.
 */
using Fenlera;
using Spitfire;
using UnityEngine;

[RequireComponent(typeof(FirebaseMessaging))]
public class FirebaseMessagingTokenUpdater : MonoBehaviour
{
	private const string m_preferencesKey = "FirebaseToken";

	private FirebaseMessaging _firebase;
				
	void Awake()
	{
		_firebase = GetComponent<FirebaseMessaging>();	
	}
	
	private void Start()
	{
		_firebase.OnTokenUpdated += OnTokenUpdated;	
	}

    private void OnTokenUpdated(string token)
    {
        string oldToken = null;
        string newToken = null;

        if (!token.IsNullOrEmpty())
        {
            string savedToken = PlayerPrefs.GetString(m_preferencesKey, string.Empty);

            // The saved value defaults to an empty string, so a first token always counts as new.
            if (savedToken.IsNullOrEmpty() || savedToken != token)
            {
                newToken = token;
                PlayerPrefs.SetString(m_preferencesKey, newToken);
            }
        }

        // oldToken is still null here, so it takes newToken and both arguments carry the same
        // value.
        if (oldToken.IsNullOrEmpty())
        {
            oldToken = newToken;
        }

        // An empty token, or one equal to the saved one, leaves both values null and sends
        // nothing.
        if (!newToken.IsNullOrEmpty() || !oldToken.IsNullOrEmpty())
        {
            UserMethods.RequestRegisterPushNotifcationToken(oldToken, newToken);
        }
    }
}
