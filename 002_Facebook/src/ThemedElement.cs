/*
 * Pairs one UI Graphic with a ColorType and recolors it from a theme. It does nothing if either is
 * null, and by default keeps the current alpha.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class ThemedElement
{
	public void ApplyTheme(ThemeModel themeModel, bool preserveAlpha = true)
	{
		if (m_graphicElement == null)
		{
			return;
		}

		if (themeModel == null)
		{
			return;
		}

		Color32 themeColor = themeModel.GetColorForType(m_colorType);

		if (preserveAlpha)
		{
			// Alpha becomes a byte by truncation: 0.5 gives 127.
			themeColor.a = (byte) (m_graphicElement.color.a * 255);
		}

		m_graphicElement.color = themeColor;
	}

	[SerializeField]
	private Graphic m_graphicElement;

	[SerializeField]
	private ThemeModel.ColorType m_colorType;
}
