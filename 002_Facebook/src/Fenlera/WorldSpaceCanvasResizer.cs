/*
 * Sizes a world-space canvas from the screen resolution once, in Awake or in Start depending on
 * runOnAwake. The canvas is moved to the origin, then one of four cases picks its size, and two of
 * them also add or reuse a CanvasScaler with a pixels-per-unit factor. Turning off adjustWidth or
 * adjustHeight keeps the current width or height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenlera
{
	[RequireComponent(typeof(RectTransform))]
	public class WorldSpaceCanvasResizer : MonoBehaviour
	{
		[Tooltip("Should we run the adjuster on Awake? Else runs on Start (after everything else initialised)")]
		[SerializeField] private bool runOnAwake;

		private RectTransform canvas;

		[Tooltip("Should we adjust canvas width?")]
		[SerializeField]
		private bool adjustWidth = true;
		[Tooltip("Should we adjust canvas height?")]
		[SerializeField]
		private bool adjustHeight = true;
		public static float DefaultWidth = 640;
		public static float DefaultHeight = 960;
		protected void Awake()
		{
			if (runOnAwake)
			{
				RunAdjuster();
			}
		}

		protected void Start()
		{
			if (!runOnAwake)
			{
				RunAdjuster();
			}
		}

		private void RunAdjuster() {
			canvas = GetComponent<RectTransform>();
			canvas.position = Vector3.zero;
			if (Screen.width < DefaultWidth)
			{
				// On narrow screens the width stays at the default and the height follows the aspect
				// ratio. For example, 480x800 gives 640x1066.7.
				ResizeCanvas(DefaultWidth, DefaultWidth * ((float)Screen.height / (float)Screen.width));
			}
			else if ((Screen.width == 1536) && (Screen.height == 2048)) // iPad with 2048 x 1536  
			{
				// A screen exactly 1536 wide and 2048 high gets a half-size 768x1024 canvas with a
				// factor of 2.
				float width = 768;
				float height = 1024;
				ResizeCanvas(width, height);
				AddCanvasScaler(2);
			}
			else if (Screen.width > DefaultWidth * 1.06f && ((float)Screen.height/(float)Screen.width) > 1.40f)
			{
				// Wider than 678.4 with height over width above 1.4: width stays 640 and the
				// factor is screen width over 640, so 1080x1920 gives 640x1137.8 and 1.6875.
				float width = DefaultWidth;
				float height = width * ((float)Screen.height / (float)Screen.width);
				ResizeCanvas(width, height);
				float dynamicPixelPerUnit = Screen.width / DefaultWidth;
				AddCanvasScaler(dynamicPixelPerUnit);
			}
			else
			{
				// Other screens use their pixel size directly, with no scaler change.
				ResizeCanvas(Screen.width, Screen.height);
			}
		}

		protected void ResizeCanvas(float width, float height)
		{
			float newWidth = adjustWidth ? width : canvas.sizeDelta.x;
			float newHeight = adjustHeight ? height : canvas.sizeDelta.y;
			canvas.sizeDelta = new Vector2(newWidth, newHeight);
		}

		protected void AddCanvasScaler(float dynamicPixelsPerUnit)
		{
			var canvasScaler = GetComponent<CanvasScaler> ();  
			if (canvasScaler == null)
			{
				canvasScaler = gameObject.AddComponent<CanvasScaler>();
			}
			canvasScaler.dynamicPixelsPerUnit = dynamicPixelsPerUnit;
		}
	}
}
