/*
 * Reports whether a cell lies within the camera's visible height, measured as its parent's world y
 * plus its own local y.
 */
using UnityEngine;

public class TableViewCell : MonoBehaviour
{
    public bool initialized;

    public bool Visible
    {
        get
        {
            if (initialized)
            {
                RectTransform parent = (RectTransform)transform.parent;
                if (parent)
                {
                    float totalPosition = parent.position.y + transform.localPosition.y;
                    // Visible only strictly between 0 and the full view height; uninitialised or
                    // parentless cells are never visible.
                    if (totalPosition > 0 && totalPosition < Camera.main.orthographicSize * 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        // Assignments are ignored; visibility is always computed.
        set { }
    }
}
