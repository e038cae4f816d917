using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dynamic levels of one board size.
/// </summary>
[Serializable]
public class DynamicLevelBucket
{
    [SerializeField] private LevelBucketType m_type;
    [SerializeField] private List<Level> m_levels = new List<Level>();

    public LevelBucketType Type
    {
        get { return m_type; }
    }

    public List<Level> Levels
    {
        get { return m_levels; }
    }
}
