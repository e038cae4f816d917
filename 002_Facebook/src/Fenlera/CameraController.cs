/*
 * Caps the frame rate at maxFPS and, when limiting is on, throttles frames while no caller holds
 * an update request. Callers set keyed requests with NeedUpdates and release them with NoUpdates.
 */
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

namespace Fenlera
{
	[RequireComponent(typeof(Camera))]
	public class CameraController : MonoBehaviour
	{

		[SerializeField]
		private int maxFPS = 60;
		[SerializeField]
		private float fpsDropDelay = 15f;
		[SerializeField]
		private int sleeptTime = 25;
		[SerializeField]
		[Tooltip("Should we limit the FPS when high framerate not required?")]
		private bool shouldLimitFPS = true;


		private float fpsDropTime;
		private Dictionary<string, bool> updateRequests = new Dictionary<string, bool>();

		protected void Awake()
		{
			Application.targetFrameRate = maxFPS;
		}

		protected void Update()
		{
			if (shouldLimitFPS)
			{
				bool highUsage = false;
				foreach (string s in updateRequests.Keys)
				{
					if (updateRequests[s])
					{
						highUsage = true;
						break;
					}
				}
				if (highUsage)
				{
					// An active request pushes the drop time fpsDropDelay seconds ahead; once none
					// has been active for that long, each frame sleeps sleeptTime milliseconds on
					// the main thread.
					fpsDropTime = Time.time + fpsDropDelay;
				}
				else
				{
					if (Time.time > fpsDropTime)
					{
						Thread.Sleep(sleeptTime);
					}
				}
			}
		}

		public void NeedUpdates(string key)
		{
			updateRequests[key] = true;
		}

		public void NoUpdates(string key)
		{
			updateRequests[key] = false;
		}
		public void ShakeCamera()
		{
		}
	}
}
