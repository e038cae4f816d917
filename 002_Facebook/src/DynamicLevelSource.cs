/*
 * Holds level buckets as an asset and returns their levels flattened in bucket order, either all
 * of them or only the buckets of one type.
 */
using System.Collections.Generic;
using Fenlera;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class DynamicLevelSource : ScriptableObject
{
    [SerializeField]
    private List<DynamicLevelBucket> _levels;

    /// <summary>
    /// Filled on the first GetAllLevels call; it is not serialized, so it is rebuilt after each
    /// load.
    /// </summary>
    [System.NonSerialized]
    private Level[] _allLevels;

    [SerializeField]
    private string _language = Language.ENGLISH.value;

    public string Lang
    {
        get { return _language; }
    }

    public Level[] GetAllLevels()
    {
        if (_allLevels != null)
            return _allLevels;

        List<Level> levels = new List<Level>();
        foreach (DynamicLevelBucket bucket in _levels)
        {
            levels.AddRange(bucket.Levels);
        }

        return (_allLevels = levels.ToArray());
    }

    /// <summary>
    /// Builds a new array on every call; unlike the overload above, the result is not cached.
    /// </summary>
    public Level[] GetAllLevels(LevelBucketType type)
    {
        List<Level> levels = new List<Level>();

        List<DynamicLevelBucket> buckets =
            _levels.FindAll(bucket => bucket.Type == type);

        foreach (DynamicLevelBucket bucket in buckets)
        {
            levels.AddRange(bucket.Levels);
        }

        return levels.ToArray();
    }
}
