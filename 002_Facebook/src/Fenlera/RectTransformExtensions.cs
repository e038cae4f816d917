/*
 * Estimates a RectTransform's size on each axis. It adds up the stretched offsets while walking up
 * the parents, then adds the sizeDelta of the first parent that is not stretched.
 */
using UnityEngine;

namespace Fenlera {	
	public static class RectTransformExtensions {
		public static Vector2 GetRealSizeForRectTransform(this RectTransform transform) {
            var width = 0f; 
            var height = 0f;
            RectTransform rt;
      
            // An axis counts as stretched while anchorMin differs from anchorMax. A parent that is
            // not a RectTransform makes the cast throw InvalidCastException.
            for(rt = transform;
                rt.parent != null && rt.anchorMin.x != rt.anchorMax.x; 
                rt = (RectTransform)rt.parent)
            {
                width += (rt.offsetMax.x - rt.offsetMin.x);    
            }
         
            // rt is now the first level that is not stretched on x, or the root. Its sizeDelta
            // gives the fixed width there.
            width += rt.sizeDelta.x;
            
            for(rt = transform;
                rt.parent != null && rt.anchorMin.y != rt.anchorMax.y; 
                rt = (RectTransform)rt.parent)
            {
                height += (rt.offsetMax.y - rt.offsetMin.y);    
            }
         
            height += rt.sizeDelta.y;
      
            return new Vector2(width, height);

        }
	}
}
