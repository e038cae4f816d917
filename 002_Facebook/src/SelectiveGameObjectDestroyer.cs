using UnityEngine;
using System.Collections.Generic;


/**
 * @description         Destroys only specific components declared in the Unity Inspector under Selective GameObject Destroyer (Script).
 *                      The components is not limited to on the GameObject or its children. You can assign from another GameObject
 *                      as long as it's visible to this GameObject (i.e. in its Heirarchy or child, etc.).
 * @created             Sept 27 2016
 */
public class SelectiveGameObjectDestroyer : MonoBehaviourBase {
	[Tooltip("Delay before applying this script. Default: 0")]
	public float delay = 0;								// delay before actually destroy GameObject

	[Tooltip("Destroy specific components only. The components can be in another GameObject.")]
	public Component[] componentsToDestroy;				// the components you want to remove

	[Tooltip("Which platform(s) you want to run this script. Default: RuntimePlatform.WebGLPlayer")]
	public List<RuntimePlatform> platforms = new List<RuntimePlatform>() { RuntimePlatform.WebGLPlayer };		// platform(s) to apply destroying these components

	[Tooltip("Destroy the entire GameObject itself in the specified platform(s). Default: true")]
	public bool destroyThisGameObject = true;				// destroy the entire gameobject (overrider)

	// Use this for initialization
	void Awake() {
		// Runs only when the current platform is in the list; on any other platform nothing is
		// removed.
		if (platforms.Contains ( AppUtils.Platform )) {			// on specified platform
			if (delay > 0) {
				// A positive delay defers removal through Invoke; zero or negative removes at once
				// inside Awake.
				Invoke (DoDestroy, delay);
			}
			else {
				DoDestroy ();
			}
		}
	}

	// do the destroy
	void DoDestroy() {
		// Throws if the array is unassigned; null slots in it are passed straight to
		// DestroyImmediate.
		if (componentsToDestroy.Length > 0) {
			for (int i = 0; i < componentsToDestroy.Length; i++) {
				// Each component is removed in listed order, before the whole object is
				// considered.
				DestroyImmediate (componentsToDestroy [i]);
			}
		}
		
		// by default we destroy the whole gameobject at the end
		if (destroyThisGameObject) {
			// Runs after the component loop, so listed components on other objects are removed
			// even when this object goes too.
			DestroyImmediate (gameObject);
		}
	}
} // class
