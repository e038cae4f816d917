using UnityEngine;

[RequireComponent(typeof(RectTransform))]
/// <summary>
/// This Component allows matching a RectTransforms size to another one.
/// </summary>
public class MatchRectTransformDimensions : MonoBehaviour
{
    /// <summary>
    /// The RectTransform the size is copied from.
    /// </summary>
    public RectTransform sourceRectTransform;

    private RectTransform rectTransform;

    /// <summary>
    /// Copied once at Start; later size changes on the source are not followed.
    /// </summary>
    private void Start()
    {
        rectTransform = transform as RectTransform;
        rectTransform.sizeDelta = new Vector2(sourceRectTransform.sizeDelta.x, sourceRectTransform.sizeDelta.y);
    }
}
