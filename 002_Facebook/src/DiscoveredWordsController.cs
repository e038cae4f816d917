using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Remembers which words of each level the player found, so a level entered again shows them.
/// Off unless the screen turns the feature on.
/// </summary>
public class DiscoveredWordsController : MonoBehaviour
{
    [SerializeField] private bool m_featureEnabled;

    public bool featureEnabled
    {
        get { return m_featureEnabled; }
    }

    public List<int> GetDiscoveredWordsForLevel(int level, int pack)
    {
        string saved = PlayerPrefs.GetString(Key(pack, level), string.Empty);
        return saved.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    }

    public void DiscoverWord(string word, string[] words, int pack, int level)
    {
        if (!m_featureEnabled)
        {
            return;
        }
        List<int> discovered = GetDiscoveredWordsForLevel(level, pack);
        int index = System.Array.FindIndex(words, candidate => candidate.Equals(word, System.StringComparison.OrdinalIgnoreCase));
        if (index >= 0 && !discovered.Contains(index))
        {
            discovered.Add(index);
            PlayerPrefs.SetString(Key(pack, level), string.Join(",", discovered));
        }
    }

    private static string Key(int pack, int level)
    {
        return "discovered_" + pack + "_" + level;
    }
}
