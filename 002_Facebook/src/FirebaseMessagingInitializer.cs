/*
 * Waits one frame at a time until the Spitfire provider reports loaded, then listens for login
 * request responses. After each response, if the user has enabled notifications, it initializes
 * the FirebaseMessaging component required on this object.
 */
using System.Collections;
using Fenlera;
using Spitfire;
using UnityEngine;

[RequireComponent(typeof(FirebaseMessaging))]
public class FirebaseMessagingInitializer : Singleton<FirebaseMessagingInitializer>
{
	private IEnumerator Start()
	{
		while (!Singleton<SpitfireProvider>.Instance.IsLoaded()) {
			yield return null;	
		}				

		QueueExecutor.ListenToRequests(OnRequestResponse, typeof(TorroVel.RequestLogin));
	}

	private void OnRequestResponse(System.Type type, TorroVel.Response response)
	{
		if (Singleton<UserProperties>.Instance.HasEnabledNotifications)
		{
			InitializeFirebase();	
		}
	}

	public void InitializeFirebase()
	{
		this.GetComponent<FirebaseMessaging>().Initialize();
	}
}
