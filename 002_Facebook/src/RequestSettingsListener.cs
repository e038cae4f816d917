/*
 * Passes each RequestSettings response from QueueExecutor to OnResponse as a Settings object; a
 * response of another type is passed as null.
 */
using UnityEngine;
using UnityEngine.Events;
using TorroVel;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;

public class RequestSettingsListener : MonoBehaviour {
	[System.Serializable]
	private class SettingsEvent : UnityEvent<TorroVel.Settings> {
	}

	[SerializeField]
	SettingsEvent OnResponse;

	void Start ()
	{
		QueueExecutor.ListenToRequests (delegate(System.Type request, Response response) {
			OnResponse.Invoke (response as TorroVel.Settings);
		}, new System.Type[] {
			typeof(RequestSettings)
		});
	}
}
