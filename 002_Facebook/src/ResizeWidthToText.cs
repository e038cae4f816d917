/*
 * Keeps a Text element's width equal to its text's rendered width, measured by an IMGUI GUIStyle
 * with the same font and size. It rechecks every frame and, after resizing, re-runs the registered
 * Align.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeWidthToText : MonoBehaviour {

	Text text;
	string previousText;

	[HideInInspector]
	public Align alignmentRelation;

	void Start()
	{
		UpdateWidth();
	}

	void Update()
	{
		// The text field is first assigned in UpdateWidth, which Start calls before any Update.
		if(text.text != previousText)
		{
			UpdateWidth();
		}
	}

	public void UpdateWidth()
	{
		text = GetComponent<Text>();
		previousText = text.text;
		GUIStyle style = new GUIStyle();
		style.font = text.font;
		style.fontSize = text.fontSize;
		Vector2 size = style.CalcSize(new GUIContent(text.text));
		var rect = transform as RectTransform;
		rect.sizeDelta = new Vector2(size.x, rect.sizeDelta.y);
		if(alignmentRelation)
		{
			alignmentRelation.DoAlignment();
		}

	}

    void NotifyAlignment()
    {
        var align = GetComponent<Align>();
        if(align != null)
        {

        }
    }
}
