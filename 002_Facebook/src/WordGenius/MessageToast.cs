/*
 * Shows a short toast that slides down from the top, stays for holdDuration seconds, then slides
 * back up and is destroyed. The static Show finds the MessageToast on the object tagged
 * ModalCamera. ShowMessage creates the toast prefab, fills its MessageToastController and picks
 * text colour, background colour and icon by MessageType. It then starts one ShowAnimation
 * coroutine, which owns the toast until it destroys it and holds a CameraController request
 * labelled "Toast" for its whole run.
 */
using UnityEngine;
using System.Collections;
using Fenlera;

namespace WordGenius
{
	public enum MessageType { Normal, Info, Error }

	public class MessageToast : MonoBehaviour 
	{
		public GameObject toastPrefab;

		public Color normalBackgroundColor;

		public Color normalTextColor;

		public Sprite normalIcon;

		public Color infoBackgroundColor;

		public Color infoTextColor;

		public Sprite infoIcon;

		public Color errorBackgroundColor;

		public Color errorTextColor;

		public Sprite errorIcon;

		public float animateInDuration = 0.25f;

		public float animateOutDuration = 0.35f;

		public float holdDuration = 1.5f;

		private CameraController cameraController;

		public void Start() 
		{
			cameraController = Camera.main.GetComponent<CameraController>();
		}

		public static void Show(string message, MessageType type) 
		{
			var toastViewObject = GameObject.FindGameObjectWithTag("ModalCamera");
			var toastViewController = toastViewObject.GetComponent<MessageToast>();
			toastViewController.ShowMessage(message, type);
		}

		public void ShowMessage(string message)
		{
			ShowMessage(message, MessageType.Normal);
		}

		public void ShowMessage(string message, MessageType type)
		{
			var toastObject = Instantiate(toastPrefab);
			// Starts at the top of a 640-wide layout. On a 1080×1920 screen, 640 * 1920 / 1080
			// gives 1137 in integer division.
			toastObject.transform.position = new Vector3(0, 640 * Screen.height / Screen.width, 0);

			var controller = toastObject.GetComponent<MessageToastController>();
			controller.message.text = message;

			// Any other MessageType value keeps the prefab's own colours and icon.
			switch(type)
			{
			case MessageType.Normal:
				controller.message.color = normalTextColor;
				controller.background.color = normalBackgroundColor;
				controller.icon.sprite = normalIcon;
				break;
			case MessageType.Info:
				controller.message.color = infoTextColor;
				controller.background.color = infoBackgroundColor;
				controller.icon.sprite = infoIcon;
				break;
			case MessageType.Error:
				controller.message.color = errorTextColor;
				controller.background.color = errorBackgroundColor;
				controller.icon.sprite = errorIcon;
				break;
			}

			StartCoroutine(ShowAnimation(toastObject));
		}

		private IEnumerator ShowAnimation(GameObject toastObject) 
		{
			cameraController.NeedUpdates("Toast");
			var toast = toastObject.GetComponent<RectTransform>();

			// Slides down by sizeDelta.y; for example, 1137 to 1037 for a toast 100 high.
			AnimationCurve inCurve = AnimationCurve.EaseInOut(0, toast.position.y, animateInDuration, toast.position.y - toast.sizeDelta.y);

			float time = 0;
			while(time < animateInDuration)
			{
				time += Time.deltaTime;

				float pos = inCurve.Evaluate(time);
				toast.position = new Vector3(0, pos);

				yield return null;			
			}

			yield return new WaitForSeconds(holdDuration);

			// animate out
			AnimationCurve outCurve = AnimationCurve.EaseInOut(0, toast.position.y, animateOutDuration, toast.position.y + toast.sizeDelta.y);
			
			time = 0;
			while(time < animateOutDuration)
			{
				time += Time.deltaTime;
				
				float pos = outCurve.Evaluate(time);
				toast.position = new Vector3(0, pos);
				
				yield return null;			
			}

			cameraController.NoUpdates("Toast");
			// The toast is destroyed only after it has slid back out and the request is released.
			Destroy(toastObject);
		}
	}
}
