using System;

/// <summary>
/// Hints used on one board of a daily challenge: how many in all, and per word as ParsedUsedHints
/// writes them ("0,2,1").
/// </summary>
[Serializable]
public class UsedHint
{
    public string language;
    public int day;
    public int level;
    public int count;
    public string usedHints;

    public UsedHint(string language, int day, int level, int count)
    {
        this.language = language;
        this.day = day;
        this.level = level;
        this.count = count;
    }
}
