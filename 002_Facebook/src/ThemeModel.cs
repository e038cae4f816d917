/*
 * A ScriptableObject asset holding a theme type, a name, and an array of ColorType-to-color pairs.
 * GetColorForType searches the array for a type. The named properties are shortcuts for the first
 * five types. The constructor fills a full default palette and default type; values saved in an
 * asset replace them when Unity loads it.
 */
using System;
using UnityEngine;


[System.Serializable, CreateAssetMenu]
public class ThemeModel : ScriptableObject
{
	public ThemeType Type
	{
		get
		{
			return m_themeType;
		}
	}

	/// <summary>
	/// These values are the lookup keys in m_themeColors. An asset with no entry for a value makes
	/// lookups for it return magenta and log an error.
	/// </summary>
	public enum ColorType
	{
		PrimaryBackground,
		SecondaryBackground,
		PrimaryForeground,
		SecondaryForeground,
		Particles,
		MainButtonBackground,
		MainButtonForeground,
		ButtonBackground,
		ButtonForeground,
		TileBackground,
		TileSelectedBackground,
		TileErrorBackground,
		TileForeground,
		TileSelectedForeground,
		StripesBackground,
		TileStroke,
		TitleText,
		BodyText
	}

	// Optimal properties/encapsulated colors.
	public Color32 PrimaryBackgroundColor { get { return GetColorForType(ColorType.PrimaryBackground); } }
	public Color32 SecondaryBackgroundColor { get { return GetColorForType(ColorType.SecondaryBackground); } }
	public Color32 PrimaryForegroundColor { get { return GetColorForType(ColorType.PrimaryForeground); } }
	public Color32 SecondaryForegroundColor { get { return GetColorForType(ColorType.SecondaryForeground); } }
	public Color32 ParticlesColor { get { return GetColorForType(ColorType.Particles); } }

	// Operations.
	public Color32 GetColorForType(ColorType colorType)
	{
		// Magenta marks a missing color on screen, and the error below names the type and the
		// asset.
		Color32 color = Color.magenta; // Invalid default.
		// Array.Find returns the first pair with this type, so if a type appears twice, the later
		// entry is never used.
		ThemeColor themeColor = Array.Find(m_themeColors, x => x.Type == colorType);
		if (themeColor != null) { 
			color = themeColor.Color;
		}
		else {
			// this.name is the Unity object name, not m_themeName.
			Debug.LogError(string.Format("ColorType: {0} not found in the current theme: {1}", colorType.ToString(), this.name)); 
		}
		return color;
	}

	public string Name
	{
		get
		{
			return m_themeName;
		}
	}

	/// <summary>
	/// This gives new assets one entry for every ColorType. The inspector or serialized data may
	/// later change or remove them.
	/// </summary>
	public ThemeModel()
	{
		m_themeType = ThemeType.Default;

		m_themeColors = new ThemeColor[]
		{
			new ThemeColor(ColorType.PrimaryBackground, new Color32(12, 33, 38, 255)),
			new ThemeColor(ColorType.SecondaryBackground, new Color32(16, 46, 52, 255)),
			new ThemeColor(ColorType.PrimaryForeground, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.SecondaryForeground, new Color32(171, 184, 184, 255)),
			new ThemeColor(ColorType.Particles, new Color32(255, 78, 154, 255)),
			new ThemeColor(ColorType.MainButtonBackground, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.MainButtonForeground, new Color32(16, 46, 52, 255)),
			new ThemeColor(ColorType.ButtonBackground, new Color32(16, 46, 52, 255)),
			new ThemeColor(ColorType.ButtonForeground, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.TileBackground, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.TileSelectedBackground, new Color32(64, 59, 49, 255)),
			new ThemeColor(ColorType.TileErrorBackground, new Color32(255, 69, 156, 255)),
			new ThemeColor(ColorType.TileForeground, new Color32(62, 57, 47, 255)),
			new ThemeColor(ColorType.TileSelectedForeground, new Color32(189, 116, 59, 255)),
			new ThemeColor(ColorType.StripesBackground, new Color32(16, 46, 52, 255)),
			new ThemeColor(ColorType.TileStroke, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.TitleText, new Color32(255, 250, 220, 255)),
			new ThemeColor(ColorType.BodyText, new Color32(255, 250, 220, 255))
		};
	}

	[SerializeField]
	private ThemeType m_themeType;

	[SerializeField]
	private ThemeColor[] m_themeColors;

	/// <summary>
	/// Returned by Name; it is separate from the asset's object name.
	/// </summary>
	[SerializeField]
	private string m_themeName;
}
