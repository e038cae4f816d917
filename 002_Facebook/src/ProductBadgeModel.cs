using UnityEngine;

/// <summary>
/// The badge on a store row: its text, an image by name or URL and the background colour.
/// </summary>
public class ProductBadgeModel
{
    public string labelText;
    public string image;
    public string imageUrl;
    public Color backgroundColor = Color.white;

    /// <summary>
    /// Takes hex as RRGGBB, #RRGGBB or 0xRRGGBB; anything else keeps the colour.
    /// </summary>
    public void SetBackgroundColor(string hex)
    {
        if (ColorHelper.IsHexColorValid(hex))
        {
            backgroundColor = ColorHelper.HexToColor(hex);
        }
    }
}
