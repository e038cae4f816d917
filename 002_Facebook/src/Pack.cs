using UnityEngine;

/// <summary>
/// A numbered group of levels, played in order.
/// </summary>
public class Pack : ScriptableObject
{
    [SerializeField] private Level[] m_levels = new Level[0];

    public int Id { get; set; }

    public Level[] Levels
    {
        get { return m_levels; }
    }

    public int GetLevelCount()
    {
        return m_levels.Length;
    }
}
