/*
 * Serializable data for one level pack, edited in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class LevelPackData
{
    public string packName;
    public string packKey;
    public Sprite iconSprite;
    public int boardSize;
    public TextAsset levelData;

    /// <summary>
    /// The three fields below are excluded from serialization, so they must be set at runtime.
    /// </summary>
    [System.NonSerialized]
    public int packNumber;
    [System.NonSerialized]
    public bool locked;
    [System.NonSerialized]
    public int brainSize;
}
