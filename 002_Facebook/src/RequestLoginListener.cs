/*
 * Raises the inspector-set OnResponse event whenever QueueExecutor reports a response to a login,
 * Facebook login or register request, ignoring which request it was and its content.
 */
using UnityEngine;
using UnityEngine.Events;
using TorroVel;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;

public class RequestLoginListener : MonoBehaviour {
	[System.Serializable]
	private class UserLoggedInEvent : UnityEvent {
	}

	[SerializeField]
	UserLoggedInEvent OnResponse;

	void Start ()
	{
		QueueExecutor.ListenToRequests (delegate(System.Type request, Response response) {
			OnResponse.Invoke ();
		}, new System.Type[] {
			typeof(RequestLogin),
			typeof(RequestFacebookLogin),
			typeof(RequestRegister)
		});
	}
}
