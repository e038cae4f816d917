/*
 * On start, renames its object, sizes the Image to its sprite, then scales it to 60 percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stamp : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		gameObject.name = "Stamp";
		GetComponent<Image> ().SetNativeSize ();
		GetComponent<Image> ().rectTransform.localScale = new Vector3 (0.6f, 0.6f, 1f);
	}
}
