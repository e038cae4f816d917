using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Hints used on each word of a level, kept as a comma-separated count per word ("0,2,1").
/// </summary>
public class ParsedUsedHints
{
    private readonly List<int> m_hints = new List<int>();

    public ParsedUsedHints(string usedHints)
    {
        if (!string.IsNullOrEmpty(usedHints))
        {
            m_hints.AddRange(usedHints.Split(',').Select(int.Parse));
        }
    }

    public int GetHintsForWordIndex(int wordIndex)
    {
        return wordIndex < m_hints.Count ? m_hints[wordIndex] : 0;
    }

    public void SetHintsForWordIndex(int wordIndex, int hints)
    {
        while (m_hints.Count <= wordIndex)
        {
            m_hints.Add(0);
        }
        m_hints[wordIndex] = hints;
    }

    public override string ToString()
    {
        return string.Join(",", m_hints);
    }
}
