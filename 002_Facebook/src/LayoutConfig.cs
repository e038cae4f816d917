using UnityEngine;

/// <summary>
/// The sprites of one seasonal theme; each is named after the plain sprite it replaces plus the
/// theme's name ("Button" becomes "ButtonChristmas").
/// </summary>
[CreateAssetMenu]
public class LayoutConfig : ScriptableObject
{
    public Sprite[] sprites = new Sprite[0];
}
