using UnityEngine;

/// <summary>
/// All packs of one language.
/// </summary>
public class LevelSet : ScriptableObject
{
    [SerializeField] private Pack[] m_packs = new Pack[0];

    public Pack[] Packs
    {
        get { return m_packs; }
    }

    public int PackCount
    {
        get { return m_packs.Length; }
    }
}
