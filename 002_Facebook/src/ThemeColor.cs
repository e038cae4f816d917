/*
 * Pairs a theme colour slot with a fixed RGBA value. It is serialisable by both Unity and Json.NET
 * and read-only after construction.
 */
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

[System.Serializable]
public class ThemeColor {
    /// <summary>
    /// JSON uses the keys "Type" and "Color" for these private fields.
    /// </summary>
    [SerializeField]
    [JsonProperty("Type")]
    private ThemeModel.ColorType m_type;

    [SerializeField]
    [JsonProperty("Color")]
    private Color32 m_color;

    public ThemeColor(ThemeModel.ColorType type, Color32 color) {
        m_type = type;
        m_color = color;
    }

    public Color32 Color {
        get { return m_color; }
    }

    public ThemeModel.ColorType Type {
        get { return m_type; }
    }
}
