/*
 * Shows a modal alert built from a prefab, with a title, a message, and OK and Cancel buttons that
 * report back through AlertViewActionDelegate. The static Show finds the AlertView on the object
 * tagged ModalCamera and calls ShowMessage. ShowMessage creates the alert at alpha 0, fills its
 * AlertViewController labels and hooks both buttons. After a delay, ShowAnimation grows and fades
 * the alert in, raises the shade overlay under the main camera and blocks input to the active
 * view. A button press runs HideAnimation, which restores that input and fades the shade out, then
 * calls the delegate and destroys the alert.
 */
using UnityEngine;
using System.Collections;
using Fenlera;

namespace WordGenius
{
	/// <summary>
	/// Called with true when the alert was cancelled, false when it was confirmed.
	/// </summary>
	public delegate void AlertViewActionDelegate(bool cancelled);

	public class AlertView : MonoBehaviour 
	{
		public GameObject alertPrefab;

		public float animateInDuration = 0.25f;

		public float fadeDuration = 0.2f;

		private CameraController cameraController;

		public void Start() 
		{
			cameraController = Camera.main.GetComponent<CameraController>();
		}

		/// <summary>
		/// Needs an active object tagged ModalCamera that carries an AlertView component.
		/// </summary>
		public static void Show(string title, string message, string okButtonTitle, string cancelButtonTitle, AlertViewActionDelegate actionDelegate) 
		{
			var alertViewObject = GameObject.FindGameObjectWithTag("ModalCamera");
			var alertViewController = alertViewObject.GetComponent<AlertView>();
			alertViewController.ShowMessage(title, message,okButtonTitle, cancelButtonTitle, actionDelegate);
		}

		public void ShowMessage(string title, string message, string okButtonTitle, string cancelButtonTitle, AlertViewActionDelegate actionDelegate)
		{
			var alertObject = Instantiate(alertPrefab);
			// Centres the alert in a 640-wide layout. On a 1080×1920 screen, 640 * 1920 / 1080 is
			// 1137 in integer division, so y = 568.5.
			alertObject.transform.position = new Vector3(320, 640 * Screen.height / Screen.width * 0.5f, 0);
			var canvasGroup = alertObject.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;

			var controller = alertObject.GetComponent<AlertViewController>();
			controller.titleLabel.text = title;
			controller.messageLabel.text = message;
			controller.okButtonLabel.text = okButtonTitle;
			controller.cancelButtonLabel.text = cancelButtonTitle;
			// The hide coroutine runs on this AlertView, not on the alert, so destroying the alert
			// right afterwards does not stop the shade fade.
			controller.okButton.onClick.AddListener(delegate {
				StartCoroutine(HideAnimation());
				actionDelegate(false);
				Destroy(controller.gameObject);
			});

			controller.cancelButton.onClick.AddListener(delegate {
				StartCoroutine(HideAnimation());
				actionDelegate(true);
				Destroy(controller.gameObject);
			});

			StartCoroutine(ShowAnimation(alertObject));
		}

		private IEnumerator HideAnimation()
		{
			cameraController.NeedUpdates("alert-out");

			// Gives input back to the active view, undoing what ShowAnimation blocked.
			var canvasGroup = ViewController.activeViewController.GetComponent<CanvasGroup>();
			if(canvasGroup != null)
			{
				canvasGroup.blocksRaycasts = true;
				canvasGroup.interactable = true;
			}

			var shadeOverlayCanvasGroup = Camera.main.GetComponentInChildren<CanvasGroup>();
			if(shadeOverlayCanvasGroup != null)
			{
				// Fades the shade from 0.95, the level ShowAnimation raises it to, down to 0.
				AnimationCurve shadeCurve = AnimationCurve.EaseInOut(0, 0.95f, fadeDuration, 0);

				float time = 0;
				while(time < fadeDuration)
				{
					time += Time.deltaTime;
					
					float shade = shadeCurve.Evaluate(time);
					shadeOverlayCanvasGroup.alpha = shade;
					
					yield return null;			
				}
			}

			cameraController.NoUpdates("alert-out");
		}

		private IEnumerator ShowAnimation(GameObject alertObject)
		{
			// Waits one second before the alert appears, so a button pressed in that time runs the
			// hide path first and destroys the alert, which then never appears.
			yield return new WaitForSeconds(1);
			if(alertObject == null)
			{
				yield break;
			}
			// The request is taken only after the null check, so the early exit above leaves
			// nothing to release.
			cameraController.NeedUpdates("alert-in");

			// fade in from 0 to 0.95f alpha
			var alert = alertObject.GetComponent<RectTransform>();
			if(alert != null)
			{
				var canvasGroup = ViewController.activeViewController.GetComponent<CanvasGroup>();
				if(canvasGroup != null)
				{
					canvasGroup.blocksRaycasts = false;
					canvasGroup.interactable = false;
				}

				var shadeOverlayCanvasGroup = Camera.main.GetComponentInChildren<CanvasGroup>();

				var alertCanvasGroup = alertObject.GetComponent<CanvasGroup>();

				AnimationCurve shadeCurve = AnimationCurve.EaseInOut(0, 0, fadeDuration, 0.95f);
				AnimationCurve inCurve = AnimationCurve.EaseInOut(0, 0, animateInDuration, 1);

				float time = 0;
				// Scale and alert alpha both come from inCurve, so the alert grows from 0 while it
				// fades in. The shade follows its own curve over fadeDuration inside the same
				// loop.
				while(time < animateInDuration)
				{
					time += Time.deltaTime;

					float scale = inCurve.Evaluate(time);
					alert.localScale = new Vector3(scale, scale);

					float shade = shadeCurve.Evaluate(time);
					alertCanvasGroup.alpha = scale;
					if(shadeOverlayCanvasGroup != null)
					{
						shadeOverlayCanvasGroup.alpha = shade;
					}
					
					yield return null;			
				}
			}
			cameraController.NoUpdates("alert-in");
		}
	}
}
