using System.IO;
using System.Collections;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.UI;
using Fenlera;

using System.Collections.Generic;

using Tacticsoft;

using DG.Tweening;


using Syreza;

using TorroVel;

namespace Fenlera
{
public class SplashControllerBase : MonoBehaviour {

	public Image splash;
	const string screenShotFile = "splashScreenshot";

	[DllImport("__Internal")]
	static extern void _RemoveSplashScreen(float duration);
	
	/// <summary>
	/// Hides the splash image on the first frame; LoadSplash shows it again.
	/// </summary>
	IEnumerator Start() {
		splash.gameObject.SetActive(false);
		yield return null;
	}

	public bool HasScreenShot(string path) {
		// priorTo is always true, so the result is just whether the file exists.
		bool priorTo = true;
		FileInfo fInfo = new FileInfo(path);
		return fInfo != null && fInfo.Exists == priorTo;
	}

	/// <summary>
	/// The path argument is not used; the file is always read from the persistent data folder.
	/// </summary>
	public IEnumerator LoadSplash(string path) {
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// ReadAllBytes throws if the screenshot is missing, so check it first with HasScreenShot.
		byte[] bytes = File.ReadAllBytes(GetPathTo (screenShotFile));
		// LoadImage resizes the texture to the image, so the screen size given above is replaced.
		tex.LoadImage(bytes);

		splash.gameObject.SetActive(true);
		Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0, 0));
		splash.sprite = sprite;
		// Holds the screenshot on screen for half a second before it is hidden.
		yield return new WaitForSeconds (0.5f);
		
		HideSplash ();
		yield return null;
	}

	public virtual void HideSplash() {
		// This destroys the splash object, so anything that runs after that sees a destroyed
		// image.
		Destroy (splash.gameObject);
	}

	string GetPathTo(string file) {
		string _path = Application.persistentDataPath +"/" + file;
		return _path;
	}
}
}
