using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// One board: its letters row by row from the top, and the words to find, in order.
/// </summary>
public class Level : ScriptableObject
{
    public enum LevelType
    {
        Normal,
        Challenge
    }

    [SerializeField] private int m_width;
    [SerializeField] private int m_height;
    [SerializeField] private string m_board;
    [SerializeField] private List<Word> m_words = new List<Word>();

    private List<Collectable> m_hiddenCollectables = new List<Collectable>();

    public int Id { get; set; }
    public int PackId { get; set; }

    /// <summary>
    /// The level's place in its pack as shipped; a dynamic level that takes the slot reports it too.
    /// </summary>
    public int originalLevelIndex { get; set; }

    public LevelType Type { get; set; }
    public int SolvedCount { get; set; }
    public float Difficulty { get; set; }
    public bool HasBeenPreviouslyCompleted { get; set; }

    public int Width
    {
        get { return m_width; }
        set { m_width = value; }
    }

    public int Height
    {
        get { return m_height; }
        set { m_height = value; }
    }

    public string BoardString
    {
        get { return m_board; }
        set { m_board = value; }
    }

    public List<Word> Words
    {
        get { return m_words; }
    }

    public bool IsFirstLevelInFirstPack
    {
        get { return PackId == 0 && Id == 0; }
    }

    public bool IsChallenge()
    {
        return Type == LevelType.Challenge;
    }

    public void SetWords(IEnumerable<string> words)
    {
        m_words = words.Select(word => new Word(word)).ToList();
    }

    public int GetWordCount()
    {
        return m_words.Count;
    }

    public void SetHiddenCollectables(List<Collectable> collectables)
    {
        m_hiddenCollectables = collectables;
    }

    public bool HasCollectables()
    {
        return m_hiddenCollectables.Count > 0;
    }

    public Collectable GetCollectable(int column, int row)
    {
        return m_hiddenCollectables.Find(collectable => collectable.m_xPos == column && collectable.m_yPos == row);
    }

    /// <summary>
    /// Names the board whatever its place: the lower-case hex MD5 of its letters, as the server's
    /// dynamic level set names it.
    /// </summary>
    public string Hash()
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(m_board));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }
    }
}
