/*
 * Instantiates a prefab under a parent with one of three transform rules: copy the prefab's local
 * values, reset to identity, or place it at a given world position and rotation.
 */
using UnityEngine;

namespace Fenlera {
	public static class SpawningHelper {
	
		public static GameObject InstantiateUnderWithPrefabTransforms(GameObject prefab, Transform transform) {
			var item = GameObject.Instantiate(prefab);
			// Passing false keeps local values relative to the new parent, so the copied values
			// below take effect in its space.
			item.transform.SetParent(transform, false);
			item.transform.localRotation = prefab.transform.localRotation;
			item.transform.localPosition = prefab.transform.localPosition;
			item.transform.localScale = prefab.transform.localScale;
			return item;
		}
		
		public static GameObject InstantiateUnderWithIdentityTransforms(GameObject prefab, Transform transform) {
			GameObject item = null;
			// With a null parent the item is created at the origin, and SetParent(null) leaves it
			// at the scene root.
			if(transform != null) {
                item = GameObject.Instantiate(prefab, transform.position, transform.rotation);
			} else {
				item = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			}
	      
			item.transform.SetParent(transform, false);
			// Resetting puts the item exactly on the parent's pivot, with no rotation and unit
			// scale.
			item.transform.localRotation = Quaternion.identity;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			return item;
		}
	
		public static GameObject InstantiatePrefab(GameObject prefab, Transform transform, Vector3 worldPosition, Quaternion worldRotation) {
			GameObject item = null;
	      
			if(transform != null) {
		        item = GameObject.Instantiate(prefab, transform.position, transform.rotation);
			} else {
		    	item = GameObject.Instantiate(prefab, worldPosition, worldRotation);
			}
	      
			// Setting parent keeps the world position, which is then overwritten with the given
			// world position and rotation. The local scale is set to one, so the item's world
			// scale follows the parent's.
			item.transform.parent = transform;
			item.transform.position = worldPosition;
			item.transform.localScale = Vector3.one;
			item.transform.rotation = worldRotation;
			return item;
		}
	}
}
