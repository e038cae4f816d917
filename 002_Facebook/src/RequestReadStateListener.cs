/*
 * Passes responses to state and sync-user-state requests from QueueExecutor to OnResponse as
 * StateResponse; a response of another type reaches listeners as null.
 */
using System;
using TorroVel;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;
using UnityEngine;
using UnityEngine.Events;

public class RequestReadStateListener : MonoBehaviour {
	[System.Serializable]
	private class UserStateEvent : UnityEvent<StateResponse> {
	}

	[SerializeField]
	UserStateEvent OnResponse;

	void Start ()
	{
		QueueExecutor.ListenToRequests (delegate(System.Type request, Response response) {
			OnResponse.Invoke (response as StateResponse);
		}, new Type[] {
			typeof(StateRequest),
			typeof(SyncUserStateRequest)
		});
	}
}
