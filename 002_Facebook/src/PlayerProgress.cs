using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// How far the player is (the furthest pack and level reached), the hint, brain-size and stamp
/// balances, and the hints used on each level. Saved inside UserProperties.
/// </summary>
public class PlayerProgress
{
    public int currentPack;
    public int currentLevelInPack;
    public int hints;
    public int brainSize;
    public int stamps;
    public bool tutorialShown;

    private readonly Dictionary<string, string> m_usedHints = new Dictionary<string, string>();

    public PlayerProgress()
    {
    }

    public PlayerProgress(JSONNode node)
    {
        currentPack = node["pack"].AsInt;
        currentLevelInPack = node["level"].AsInt;
        hints = node["hints"].AsInt;
        brainSize = node["brainSize"].AsInt;
        stamps = node["stamps"].AsInt;
        tutorialShown = node["tutorialShown"].AsBool;
        // Each entry is "<pack>_<level>=<hints per word>".
        JSONNode usedHints = node["usedHints"];
        for (int i = 0; i < usedHints.Count; i++)
        {
            string[] entry = usedHints[i].Value.Split('=');
            m_usedHints[entry[0]] = entry[1];
        }
    }

    public JSONNode JSON()
    {
        var node = new JSONClass();
        node["pack"].AsInt = currentPack;
        node["level"].AsInt = currentLevelInPack;
        node["hints"].AsInt = hints;
        node["brainSize"].AsInt = brainSize;
        node["stamps"].AsInt = stamps;
        node["tutorialShown"].AsBool = tutorialShown;
        var usedHints = new JSONArray();
        foreach (var entry in m_usedHints)
        {
            usedHints.Add(entry.Key + "=" + entry.Value);
        }
        node["usedHints"] = usedHints;
        return node;
    }

    public int GetCurrentPack()
    {
        return currentPack;
    }

    public int GetCurrentLevelInPack()
    {
        return currentLevelInPack;
    }

    /// <summary>
    /// The share of all levels the player has got past, from 0 to 1.
    /// </summary>
    public float totalProgress
    {
        get
        {
            LevelManager levels = LevelManager.Instance;
            int total = levels.GetGlobalLevelNumber(levels.GetPackCount(), 0);
            return total > 0 ? (float)levels.GetGlobalLevelNumber(currentPack, currentLevelInPack) / total : 0f;
        }
    }

    public ParsedUsedHints ParsedUsedHintsOnLevel(int pack, int level, int wordCount)
    {
        string usedHints;
        m_usedHints.TryGetValue(pack + "_" + level, out usedHints);
        return new ParsedUsedHints(usedHints);
    }

    /// <summary>
    /// Takes a hint off the balance and counts it on the word.
    /// </summary>
    public void UseHintOnLevel(int pack, int level, int wordIndex, int wordCount)
    {
        ParsedUsedHints usedHints = ParsedUsedHintsOnLevel(pack, level, wordCount);
        usedHints.SetHintsForWordIndex(wordIndex, usedHints.GetHintsForWordIndex(wordIndex) + 1);
        m_usedHints[pack + "_" + level] = usedHints.ToString();
        hints--;
    }

    /// <summary>
    /// Counts a hint used in an old install on the word; the balance was carried over on its own,
    /// and the levels are not kept per language here.
    /// </summary>
    public void UseHintOnLevelMigration(int pack, int level, int wordIndex, int wordCount, string language)
    {
        ParsedUsedHints usedHints = ParsedUsedHintsOnLevel(pack, level, wordCount);
        usedHints.SetHintsForWordIndex(wordIndex, usedHints.GetHintsForWordIndex(wordIndex) + 1);
        m_usedHints[pack + "_" + level] = usedHints.ToString();
    }

    /// <summary>
    /// Takes the given progress only when it is further than the player's.
    /// </summary>
    public void SoftUpdateProgress(Progress progress)
    {
        if (progress.currentPack > currentPack
            || (progress.currentPack == currentPack && progress.currentLevelInPack > currentLevelInPack))
        {
            currentPack = progress.currentPack;
            currentLevelInPack = progress.currentLevelInPack;
        }
    }

    public void SoftUpdateBrainSize(int size)
    {
        brainSize = System.Math.Max(brainSize, size);
    }
}
