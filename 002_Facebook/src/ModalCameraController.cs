/*
 * Fits the attached orthographic camera to a view exactly 640 units wide, with height following
 * the screen's aspect ratio.
 */
using UnityEngine;

public class ModalCameraController : MonoBehaviour
{
	public RectTransform mainCanvas;

	void Awake()
	{
		Camera camera = GetComponent<Camera>();
		camera.orthographicSize = 320f * ((float)Screen.height/(float)Screen.width);
		// Centring at (320, half-height) puts the view's bottom-left corner at the world origin.
		camera.transform.position = new Vector3(320f, camera.orthographicSize, camera.transform.position.z);
	}
}
