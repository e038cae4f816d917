/*
 * Chooses which pool level fills each numbered level slot, aiming at a difficulty scaled by a
 * skill rating kept in PlayerPrefs. When a level is finished, LevelComplete updates the rating and
 * GetNextLevel picks the unused pool level closest to the target for the next slot. MapLevel then
 * puts that level into its pack and records the slot key against the level hash. That table is
 * loaded lazily from file persistence and stored by SaveMappedLevels, and MapDynamicLevelSet
 * replays it onto a level set at load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Fenlera;
using UniRx;
using System.Collections;

public class DynamicLevelDatabase : Singleton<DynamicLevelDatabase>
{
    private static readonly string skillLevelKey = "dd_SkillLevel";
    private static readonly string blackListKey = "dd_blacklist";
    protected static readonly byte[] sharedKey = TorroVel.Encryption.StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");

    /// <summary>
    /// Server difficulties by level hash. It is static and may still be null when levels are
    /// scored, in which case the per-width defaults are used.
    /// </summary>
    private static ServerDynamicLevelSetModel s_dynamicLevelSet;

    protected TorroVel.IPersistence dataPersistence;


    /// <summary>
    /// Maps a slot key (see GlobalLevelId) to a level hash. Any hash found here is skipped when the
    /// next level is chosen, so each pool level fills at most one slot.
    /// </summary>
    private Hashtable mappedLevels;

    /// <summary>
    /// Stores the server set for SetDifficultyForLevel and publishes it through the UniRx message
    /// broker to any subscribers of that model type.
    /// </summary>
    public static void SetDynamicLevelSet(ServerDynamicLevelSetModel model)
    {
        s_dynamicLevelSet = model;
        MessageBroker.Default.Publish(model);
    }

    /// <summary>
    /// Loaded on first access, which is also where dataPersistence is created; if nothing is
    /// stored, the table starts empty.
    /// </summary>
    public Hashtable MappedLevels
    {
        get
        {
            if (mappedLevels == null)
            {
                dataPersistence = new TorroVel.FilePersistence(Application.persistentDataPath + "/dd/", sharedKey);
                mappedLevels = dataPersistence.Get(DynamicLevelDatabase.blackListKey, new Hashtable());
            }
            return mappedLevels;
        }
    }

    /// <summary>
    /// Searches the pool by hash in order and returns fallbackLevel (null by default) when nothing
    /// matches or the pool is null.
    /// </summary>
    private Level GetLevelWithHash(string hash, Level fallbackLevel = null)
    {
        Level[] levels = Singleton<LevelManager>.Instance.GetAllDynamicLevels();
        if (levels != null)
        {
            foreach (Level level in levels)
            {
                if (level.Hash().Equals(hash))
                    return level;
            }
        }
        return fallbackLevel;
    }

    /// <summary>
    /// The key joins the global level number and the current language value, e.g. number 12 gives a
    /// key starting with 12_, so each language keeps separate keys.
    /// </summary>
    private string GlobalLevelId(int packId, int levelId)
    {
        int levelNumber = LevelManager.Instance.GetGlobalLevelNumber(packId, levelId);
        string levelName = $"{levelNumber}_{Localization.Instance.language.value}";
        return levelName;
    }

    public Level GetNextLevel(Level completedLevel)
    {
        int globalLevelNumber = Singleton<LevelManager>.Instance.GetGlobalLevelNumber(completedLevel.PackId, completedLevel.Id);

        float difficulty = Singleton<DynamicDifficultySettings>.Instance.GetDifficultyFromCurve(globalLevelNumber + 1);
        difficulty = AdjustDifficulty(difficulty, Singleton<DynamicLevelDatabase>.Instance.GetSkillLevel());

        Level[] levels = GetAllLevels();
        Level resultLevel = GetNextLevel(difficulty, levels);

        if (resultLevel != null)
        {
            // After the last level of a pack, the next slot is level 0 of the following pack;
            // otherwise it is the next index in the same pack.
            bool isLast = Singleton<LevelManager>.Instance.IsLastLevelInPack(completedLevel);
            int packId = isLast ? completedLevel.PackId + 1 : completedLevel.PackId;
            int levelId = isLast ? 0 : completedLevel.Id + 1;

            resultLevel.PackId = packId;
            resultLevel.Id = levelId;
            resultLevel.originalLevelIndex = levelId;

            SetDifficultyForLevel(resultLevel);
        }

        return resultLevel;
    }

    /// <summary>
    /// Refreshes the difficulty of every pool level before returning them. A null pool becomes an
    /// empty array, so the selection then returns null.
    /// </summary>
    private Level[] GetAllLevels()
    {
        Level[] levels = Singleton<LevelManager>.Instance.GetAllDynamicLevels();

        if (levels != null)
        {
            foreach (Level level in levels)
            {
                SetDifficultyForLevel(level);
            }
            return levels;
        }
        else
        {
            Debug.LogWarning("No dynamic levels found");
            return new Level[0];
        }
    }

    /// <summary>
    /// Scales the difficulty by how far the ranking is from the base skill, per 1000 points. With
    /// base 1000 and difficulty 0.5, ranking 1200 gives an offset of 0.2 and 0.5 × 1.2 = 0.6.
    /// Ranking 800 gives an offset of −0.2 and 0.5 / 1.2 ≈ 0.417. Dividing for negative offsets
    /// keeps the result positive however low the ranking; the result is clamped to 0..1.
    /// </summary>
    private float AdjustDifficulty(float difficulty, int ranking)
    {
        double skillOffset = ((float)ranking - (float)DynamicDifficultyModel.GetConfig().BaseSkillLevel) / 1000D;

        double skillDifficulty = difficulty;
        if (skillOffset > 0)
        {
            skillDifficulty *= (1 + skillOffset);
        }
        else if (skillOffset < 0)
        {
            skillDifficulty /= (1 - skillOffset);
        }

        return Mathf.Clamp01((float)skillDifficulty);
    }

    /// <summary>
    /// Picks the unmapped level with the smallest absolute difference from the wanted difficulty.
    /// On a tie the earlier level stays, because only a strictly smaller difference replaces it.
    /// Returns null when every level is mapped or the array is empty.
    /// </summary>
    private Level GetNextLevel(float wantedDifficulty, Level[] levels)
    {
        float bestDifference = 99f;
        Level selectedLevel = null;

        foreach (Level level in levels)
        {
            if (MappedLevels.ContainsValue(level.Hash()))
                continue;

            float difference = Mathf.Abs(wantedDifficulty - level.Difficulty);
            if (selectedLevel == null || bestDifference > difference)
            {
                bestDifference = difference;
                selectedLevel = level;
            }
        }
        return selectedLevel;
    }

    /// <summary>
    /// Uses the server difficulty for the matching hash. With no match or no server set, it uses
    /// the default for the board width.
    /// </summary>
    private void SetDifficultyForLevel(Level level)
    {
        if (level == null)
            return;

        string levelHash = level.Hash();
        bool foundDifficulty = false;

        if (s_dynamicLevelSet != null)
        {
            foreach (ServerDynamicLevelDataModel serverLevel in s_dynamicLevelSet.Levels)
            {
                if (serverLevel.LevelHash.Equals(levelHash))
                {
                    level.Difficulty = serverLevel.Difficulty;
                    foundDifficulty = true;
                    break;
                }
            }
        }
        else
        {
            Debug.LogWarning("NULL DynamicLevelSet");
        }

        if (!foundDifficulty)
            level.Difficulty = Singleton<DynamicDifficultySettings>.Instance.GetDefualtDifficultyForBoardSize(level.Width);
    }

    public int GetSkillLevel()
    {
        return PlayerPrefs.GetInt(skillLevelKey, DynamicDifficultyModel.GetConfig().BaseSkillLevel);
    }

    /// <summary>
    /// Adds the win value or subtracts the lose value and saves the rating before GetNextLevel
    /// reads it. If dynamic difficulty is enabled, it then maps the next slot. Returns the new
    /// rating.
    /// </summary>
    public int LevelComplete(bool win, Level completedLevel)
    {
        int currentSkill = GetSkillLevel();
        if (win)
            currentSkill += DynamicDifficultyModel.GetConfig().WinSkillValue;
        else
            currentSkill -= DynamicDifficultyModel.GetConfig().LoseSkillValue;

        PlayerPrefs.SetInt(skillLevelKey, currentSkill);

        if (Singleton<DynamicDifficultySettings>.Instance.IsEnabled())
        {
            if (LevelManager.Instance.IsLastLevelInLastPack(completedLevel))
            {
                // no need to generate next level, as there is no level at the moment
                return currentSkill;
            }

            if (completedLevel.Id == 0 && completedLevel.PackId == 0) // first level was shown before mapping has been implemented!
                MapLevel(completedLevel, true);

            Level levelToConnect = GetNextLevel(completedLevel);
            if (levelToConnect != null)
                MapLevel(levelToConnect, true);
        }
        return currentSkill;
    }

    /// <summary>
    /// Once the pack exists, the level is always written into its slot. The key is recorded only
    /// when neither the hash nor the slot key is present yet, so a slot keeps its first recorded
    /// hash. With save false, the caller must call SaveMappedLevels.
    /// </summary>
    private void MapLevel(Level level, bool save = true)
    {
        Pack pack = LevelManager.Instance.GetPack(level.PackId);
        if(pack == null)
        {
            Debug.LogWarning("NULL PACK");
            return;
        }

        pack.Levels[level.Id] = level;

        string levelName = GlobalLevelId(level.PackId, level.Id);
        if (!MappedLevels.ContainsValue(level.Hash()) && !MappedLevels.ContainsKey(levelName))
        {
            // mapping from world level number to level hash
            MappedLevels.Add(levelName, level.Hash());

            if (save)
                SaveMappedLevels();
        }
    }

    public void SaveMappedLevels()
    {
        dataPersistence.Put(blackListKey, MappedLevels);
    }


    public void MapDynamicLevelSet(LevelSet levelSet)
    {
        int currentPackId = Singleton<UserProperties>.Instance.playerProgress.GetCurrentPack();
        int currentLevelId = Singleton<UserProperties>.Instance.playerProgress.GetCurrentLevelInPack();

        // when currently loaded level set is changed or corrupted -> map progress with dynamic level set
        if (Singleton<DynamicDifficultySettings>.Instance.IsEnabled() && !PlayerPrefs.HasKey("HasDynamicLevelsProgressMapping"))
        {
            // A one-time migration, guarded by the PlayerPrefs flag. It walks backward from the
            // player's current slot to the first slot and records every slot reached. Packs beyond
            // the manager's pack count are skipped, and the table is saved once at the end.
            for (int packId = currentPackId; packId >= 0; packId--)
            {
                if (packId >= LevelManager.Instance.GetPackCount())
                    continue;

                Pack pack = levelSet.Packs[packId];
                for (int levelId = (currentPackId == packId ? currentLevelId : pack.GetLevelCount() - 1); levelId >= 0; levelId--)
                {
                    Level level = Singleton<LevelManager>.Instance.GetLevel(packId, levelId);
                    MapLevel(level, false);
                }
            }

            SaveMappedLevels();

            PlayerPrefs.SetInt("HasDynamicLevelsProgressMapping", 1);
            PlayerPrefs.Save();
        }

        //Map levels from blacklist
        for (int packId = 0; packId < levelSet.PackCount; packId++)
        {
            Pack pack = levelSet.Packs[packId];
            for (int levelId = 0; levelId < pack.GetLevelCount(); levelId++)
            {
                string levelName = GlobalLevelId(packId, levelId);
                if (MappedLevels.ContainsKey(levelName))
                {
                    string hash = (string)MappedLevels[levelName];
                    Level mappedTo = GetLevelWithHash(hash);
                    if (mappedTo != null)
                    {
                        pack.Levels[levelId] = mappedTo;
                        mappedTo.PackId = packId;
                        mappedTo.Id = levelId;
                        mappedTo.originalLevelIndex = levelId;
                    }
                }

                // Stops at the player's current slot, so later slots keep their levels. Before
                // returning, it marks loading complete and refreshes pool difficulties through
                // GetAllLevels.
                if (currentPackId == packId && currentLevelId == levelId)
                {
                    LoadTimeTracker.SetGameLoadAsComplete();
                    GetAllLevels();
                    return;
                }
            }
        }
    }
}
