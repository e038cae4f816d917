/*
 * Shows the typed word in the Text on this object. The first Display after enabling or a fade-out
 * fades the text in, FadeOut fades it to transparent, and enabling clears the text and sets its
 * alpha to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class WordDisplayController : MonoBehaviour
{
	bool displaying = false;
	string currentWord;
	Text text;

	void Awake()
	{
		text = GetComponent<Text>();
		text.text = string.Empty;
	}

	void OnEnable()
	{
		Clear();
	}

	public void Display(string text)
	{
		if (!displaying)
		{
			displaying = true;
			FadeIn();
		}
		this.text.text = text;
	}

	public void FadeOut()
	{
		displaying = false;
		if (text)
		{
			text.CrossFadeAlpha(0f, 0.3f, true);
		}
	}

	public void FadeIn()
	{
		currentWord = string.Empty;
		text.CrossFadeAlpha(1f, 0.3f, true);
	}

	void Clear()
	{
		displaying = false;
		text.text = string.Empty;
		text.canvasRenderer.SetAlpha(0f);
	}
}
