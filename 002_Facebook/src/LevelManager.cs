using System;
using Fenlera;
using Spitfire;
using UnityEngine;

/// <summary>
/// The shipped packs and levels of the current language (Resources Levels/&lt;code&gt;, English
/// where a language has none), and the dynamic levels that may take a level's slot.
/// </summary>
public class LevelManager : Singleton<LevelManager>, ILevelManager
{
    public event Action<Pack> LevelSetUpdated;

    private LevelSet m_levelSet;
    private DynamicLevelSource m_dynamicLevels;
    private string m_language;

    private LevelSet Levels
    {
        get
        {
            string language = Localization.Instance.language.value;
            if (m_levelSet == null || m_language != language)
            {
                Load(language);
            }
            return m_levelSet;
        }
    }

    /// <summary>
    /// Works on a copy, since dynamic levels are placed into its packs.
    /// </summary>
    private void Load(string language)
    {
        LevelSet shipped = Resources.Load<LevelSet>("Levels/" + language);
        if (shipped == null)
        {
            shipped = Resources.Load<LevelSet>("Levels/" + Language.ENGLISH.value);
        }
        m_language = language;
        m_levelSet = shipped.Clone();
        for (int packId = 0; packId < m_levelSet.PackCount; packId++)
        {
            Pack pack = m_levelSet.Packs[packId];
            pack.Id = packId;
            for (int levelId = 0; levelId < pack.GetLevelCount(); levelId++)
            {
                pack.Levels[levelId].PackId = packId;
                pack.Levels[levelId].Id = levelId;
                pack.Levels[levelId].originalLevelIndex = levelId;
            }
        }
        m_dynamicLevels = Resources.Load<DynamicLevelSource>("DynamicLevels/" + language);
        DynamicLevelDatabase.Instance.MapDynamicLevelSet(m_levelSet);
    }

    public int GetPackCount()
    {
        return Levels.PackCount;
    }

    public Pack GetPack(int? packId)
    {
        bool exists = packId.HasValue && packId.Value >= 0 && packId.Value < GetPackCount();
        return exists ? Levels.Packs[packId.Value] : null;
    }

    public int GetLevelCount(int? packId)
    {
        Pack pack = GetPack(packId);
        return pack != null ? pack.GetLevelCount() : 0;
    }

    public Level GetLevel(int? packId, int levelId)
    {
        return GetPack(packId).Levels[levelId];
    }

    public Level GetLevelInPack(int packId, int levelId)
    {
        return GetLevel(packId, levelId);
    }

    public Level[] GetAllDynamicLevels()
    {
        return m_dynamicLevels != null ? m_dynamicLevels.GetAllLevels() : null;
    }

    /// <summary>
    /// Counts levels from 0 across all packs: the second level of the second pack of 5 is 6.
    /// </summary>
    public int GetGlobalLevelNumber(int packId, int levelId)
    {
        int number = levelId;
        for (int previous = 0; previous < packId; previous++)
        {
            number += GetLevelCount(previous);
        }
        return number;
    }

    public bool IsLastLevelInPack(Level level)
    {
        return IsLastLevelInPack(level.PackId, level.Id);
    }

    public bool IsLastLevelInPack(int packId, int levelId)
    {
        return levelId == GetLevelCount(packId) - 1;
    }

    public bool IsLastPack(int packId)
    {
        return packId == GetPackCount() - 1;
    }

    public bool IsLastLevelInLastPack(Level level)
    {
        return IsLastLevelInLastPack(level.PackId, level.Id);
    }

    public bool IsLastLevelInLastPack(int packId, int levelId)
    {
        return IsLastPack(packId) && IsLastLevelInPack(packId, levelId);
    }

    /// <summary>
    /// Moves the player's furthest point to this level of the current pack.
    /// </summary>
    public void UnlockLevel(int packId, int levelId)
    {
        PlayerProgress progress = UserProperties.Instance.playerProgress;
        progress.currentPack = packId;
        progress.currentLevelInPack = levelId;
        UserProperties.Instance.Save();
    }

    public void UnlockPack(int packId)
    {
        UnlockLevel(packId, 0);
    }

    public int GetSolvedBy(int packId, int levelId)
    {
        return GetLevel(packId, levelId).SolvedCount;
    }

    public void GetSolvedBy(int packId, int levelId, Action<int> onRead)
    {
        UpdateSolvedCountForPack(packId, () => onRead(GetSolvedBy(packId, levelId)));
    }

    /// <summary>
    /// Asks the server how many players solved each level of the pack.
    /// </summary>
    public void UpdateSolvedCountForPack(int packId, Action onUpdated)
    {
        Pack pack = GetPack(packId);
        var request = new ReadLevelStatsRequest
        {
            Language = m_language,
            Pack = packId,
            NumberOfLevels = pack.GetLevelCount()
        };
        QueueExecutor.QueueRequest(request, (response, error) =>
        {
            if (error != null)
            {
                return;
            }
            for (int levelId = 0; levelId < response.LevelStats.Count && levelId < pack.GetLevelCount(); levelId++)
            {
                pack.Levels[levelId].SolvedCount = response.LevelStats[levelId].SolvedBy;
            }
            if (LevelSetUpdated != null) LevelSetUpdated(pack);
            if (onUpdated != null) onUpdated();
        });
    }
}
