/*
 * Sets up an orthographic camera and the UI canvases so the scene is 640 world units wide at any
 * screen ratio. It also throttles the main thread when nothing needs smooth frames. Other scripts
 * register named requests through NeedUpdates and NoUpdates, and Update reads them each frame.
 * After a quiet spell of fpsDropDelay seconds it sleeps to cut the frame rate. A short, decaying
 * roll shake is also available.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class CameraController : MonoBehaviour {
	private float fpsDropTime;
	public int minFPS = 20;
	public int maxFPS = 60;
	public float fpsDropDelay = 15f; 

	private Dictionary< string, bool > updateRequests = new Dictionary<string, bool>();

	public RectTransform mainCanvas;
    private void Awake() {
        // gjøres ikke rede i inspectoren, bc vi vil jo ha den til å funke på android også.
        Screen.orientation = ScreenOrientation.Portrait; // retter opp en sporadisk feil med portrettvendt android.
        
        Camera cam = GetComponent<Camera>();
        // The half-height is scaled so the visible width is always 640; a 1080x1920 screen gives
        // about 568.9, a view about 1138 tall.
        cam.orthographicSize = 320f * ((float)Screen.height / (float)Screen.width);
        cam.transform.position = new Vector3(320f, cam.orthographicSize, cam.transform.position.z);

		// Hides every view canvas so only the main canvas, enabled below, shows at start.
		foreach (ViewController vc in FindObjectsOfType(typeof(ViewController)) as ViewController[])
		{
			//APPSTORE FEIL FIX -  
			vc.GetComponent<Canvas>().enabled = false;
		}

        mainCanvas.sizeDelta = new Vector2(mainCanvas.sizeDelta.x, cam.orthographicSize * 2);
        mainCanvas.position = Vector3.zero;

		mainCanvas.GetComponent<Canvas>().enabled = true;
		ViewController.activeViewController = mainCanvas.GetComponent<ViewController>();

        RectTransform header = GameObject.FindGameObjectWithTag("Header").GetComponent<RectTransform>();

        header.position = Vector3.zero;
        header.sizeDelta = new Vector2(header.sizeDelta.x, cam.orthographicSize * 2);

		//NYYYYY LØSNING FOR AAT FIIIXE FRAMERATE SHIZZLE
		Application.targetFrameRate = maxFPS;
    }
	
	public void Update(){
		bool updatesNeeded = false;
		foreach (string key in updateRequests.Keys ) {
			if( updateRequests[key] ){
				updatesNeeded = true;
				break;
			}
		}
		if( updatesNeeded ){
			fpsDropTime = Time.time + fpsDropDelay;
		}else if ( Time.time > fpsDropTime) {
			// Each idle frame then lasts at least 50 ms, about 20 frames per second at most;
			// fpsDropTime starts at zero, so this applies from start-up until a request arrives.
			Thread.Sleep( 50 );
		}
	}

	public void NeedUpdates( string key ){
		updateRequests[key] = true;
	}
	public void NoUpdates( string key ){
		updateRequests[key] = false;
	}

    #region cameraShake Animation Logic
    public void ShakeCamera() {
        StartCoroutine("AnimateCameraShake");
    }

    System.Collections.IEnumerator AnimateCameraShake() {
        float cameraShakeTime = 0;
        float shakePeriod = 0.1f;
        float shakeStrength = 1.2f; // degrees in each direction
        float shakeLife = 0.15f; // seconds long it should last.

        Camera camera = GetComponent<Camera>();
        while (cameraShakeTime < shakeLife) {
            cameraShakeTime += Time.deltaTime;
            // At 0.025 s the sine is 1 and the strength factor about 0.83, giving a roll of about
            // 1.0 degree.
            float periodLerp = Mathf.Sin((cameraShakeTime / shakePeriod) * Mathf.PI * 2);
            float strengthLerp = 1 - (cameraShakeTime / shakeLife);
            Vector3 eulerRotation = new Vector3(0, 0, periodLerp * shakeStrength * strengthLerp);

            camera.transform.localEulerAngles = eulerRotation;
            yield return null;
        }
        camera.transform.localEulerAngles = new Vector3(0, 0, 0);
    }
    #endregion
}
