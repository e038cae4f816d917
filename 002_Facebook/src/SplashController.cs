/*
 * Slides the splash image left by its own width over 0.75 seconds with a sine ease. During the
 * tween the main camera is flagged with "splash" as needing updates. When the tween completes, the
 * splash is destroyed and the flag is released.
 */
using UnityEngine;
using DG.Tweening;
using Fenlera;

public class SplashController : SplashControllerBase
{
	public override void HideSplash ()
	{
		Camera cam = Camera.main;
		CameraController cameraController = cam.GetComponent<CameraController>();
		cameraController.NeedUpdates("splash");

		float splashWidth = splash.rectTransform.GetRealSizeForRectTransform().x;
		splash.transform.DOMoveX(splash.transform.position.x - splashWidth, 0.75f)
			.SetEase(Ease.InOutSine)
			.OnComplete(() => {
				Destroy(splash.gameObject);
				cameraController.NoUpdates("splash");
		});

	}
}
