/*
 * At Start, stretches this object to the panel's scaled width and centres it horizontally, 50
 * units above the panel's scaled height.
 */
using UnityEngine;

public class SnowScript : MonoBehaviour
{
    public RectTransform panel;

    void Start()
    {
        transform.localScale = new Vector3(panel.transform.localScale.x * panel.sizeDelta.x, 1f, 1f);
        transform.position = new Vector3(panel.transform.localScale.x * panel.sizeDelta.x * 0.5f, panel.transform.localScale.y * panel.sizeDelta.y + 50f);
    }
}
