/*
 * At start, stretches this rect's height to the main camera's full visible height, keeping its
 * width.
 */
using UnityEngine;

public class FillScreen : MonoBehaviour {

	private void Start() {
		RectTransform rectTransform = (RectTransform)this.transform;
		rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, Camera.main.orthographicSize * 2);
	}
	
	private void Update() {
	}
}
