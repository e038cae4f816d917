/// <summary>
/// Seven placement anchors: three on the top, three on the bottom, one centered.
/// </summary>
public enum MoPubAdPosition
{
    TopLeft,
    TopCenter,
    TopRight,
    Centered,
    BottomLeft,
    BottomCenter,
    BottomRight
}
