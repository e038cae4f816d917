/*
 * Registers in Start for responses to ReadStateRequest and passes each one to a subclass's
 * OnResponse. The `as` cast gives null for any other type, and subclasses overriding Start must
 * call base.Start.
 */
using System;
using UnityEngine;

using TorroVel;
using Spitfire;

namespace Syreza
{
	public abstract class ReadStateRequestListener : MonoBehaviourBase
	{
		protected virtual void Start()
		{
			Fenlera.Singleton<SpitfireProvider>.Instance.QueueExecutor.ListenToRequests(delegate (Type request, Response response)
				{
					OnResponse(response as UserStateResponse);
				}, typeof(ReadStateRequest)
			);
		}
		
		protected abstract void OnResponse(UserStateResponse response);
	}
}
