// ReSharper disable InconsistentNaming
public enum LevelBucketType
{
    /// <summary>
    /// Square board sizes from 2x2 to 8x8; Board_2x2 is 0.
    /// </summary>
    Board_2x2,
    Board_3x3,
    Board_4x4,
    Board_5x5,
    Board_6x6,
    Board_7x7,
    Board_8x8,
}
