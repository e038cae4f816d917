using System;

/// <summary>
/// A stamp hidden under a board tile, by column and row.
/// </summary>
[Serializable]
public class Collectable
{
    public int m_xPos { get; set; }
    public int m_yPos { get; set; }
    public int m_value { get; set; }
}
