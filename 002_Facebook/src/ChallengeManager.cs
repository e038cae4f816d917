/*
 * Keeps the daily challenge boards for the current language and day, syncs them with the player's
 * server-side state, and serves them to the game as a single-pack level source. After the system
 * loader calls StartLoad, the cache is read from a file store under the persistent data path.
 * Settings messages, regaining app focus and language changes then run DownloadData, which fetches
 * the day's boards only when the cache lacks them, merges the server user state, saves, and fires
 * the completion event. Board, hint and completion reads go through the cache's current challenge,
 * and progress changes are saved locally and to the server. Stamps live in the player's progress,
 * capped by the config's TotalCollectables, and GetLevel hides them as collectables on boards not
 * yet completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorroVel;
using Fenlera;
using Spitfire;
using UniRx;
using UnityEngine;
using UserMethods = Spitfire.UserMethods;
using WordBrainMethods = Spitfire.WordBrainMethods;

public class ChallengeManager : Singleton<ChallengeManager>, ILevelManager, ILoadableSystem
{
    public event Action OnChallengeDataLoadStarted;
    
    /// <summary>
    /// Adding a handler fires the whole completion delegate at once when today's data is cached and
    /// the feature is enabled, so a late subscriber does not wait for a download; earlier
    /// subscribers are invoked again as well.
    /// </summary>
    public event Action OnChallengeDataLoadCompleted
    {
        add
        {
            m_onChallengeDataLoadCompleted = (Action) Delegate.Combine(m_onChallengeDataLoadCompleted, value);
            if (HasLocalData() && IsChallengeEnabled)
                TriggerOnChallengeLoadCompleted();
        }
        remove => m_onChallengeDataLoadCompleted = (Action) Delegate.Remove(m_onChallengeDataLoadCompleted, value);
    }

    /// <summary>
    /// Backing delegate for the public event, kept separate so the add accessor can check state
    /// before firing.
    /// </summary>
    private event Action m_onChallengeDataLoadCompleted;

    private TorroVel.IPersistence m_persistence;
    private ChallengeDataCache m_challengeDataCache;
    private bool m_loaded;

    /// <summary>
    /// Registers this component with the system loader under its class name; StartLoad and
    /// GetDependencies are the loader-facing side.
    /// </summary>
    private void Awake()
    {
        SystemLoader.Instance.RegisterLoadable(this, nameof(ChallengeManager));
    }

    public bool IsLoaded()
    {
        return m_loaded;
    }

    /// <summary>
    /// Order matters: the persistence store must exist before LoadLocalData reads the cache, and
    /// the cache must be loaded before a settings message can run DownloadData. Settings messages
    /// start a download without the login check that focus and language changes apply. m_loaded is
    /// set last, so OnApplicationFocus ignores focus events until setup is done.
    /// </summary>
    public void StartLoad()
    {
        // Files go in a folder named after the config key inside the persistent data path, opened
        // with SharedKey.
        m_persistence = new TorroVel.FilePersistence(
            Application.persistentDataPath + "/" + ChallengeConfigKey + "/",
            SharedKey);
        LoadLocalData();

        // AddTo ties the subscription to this component, so it is disposed when the component is
        // destroyed.
        MessageBroker.Default.Receive<TorroVel.Settings>()
            .Subscribe(settings =>
            {
                if (IsChallengeEnabled)
                {
                    DownloadData();
                }
            })
            .AddTo(this);

        Localization.Instance.LocalizationChanged += OnLocalizationChanged;
        m_loaded = true;
    }

    /// <summary>
    /// Localization comes first because HasLocalData and the board download are keyed by its
    /// current language.
    /// </summary>
    public ILoadableSystem[] GetDependencies()
    {
        return new ILoadableSystem[] {Localization.Instance};
    }

    /// <summary>
    /// Fetches the day's boards only when the cache has none for the current language and day;
    /// otherwise it only syncs user state. In both chains the merge result decides whether SaveData
    /// also writes to the server, and the completed event fires after the save. Only the download
    /// path fires the started event.
    /// </summary>
    private void DownloadData()
    {
        if (HasLocalData() == false)
        {
            TriggerOnChallengeLoadStarted();
            // Stores the downloaded boards in the cache first, then reads the server user state,
            // merges it, saves and notifies.
            DownloadLevels()
                .Do(AddLocalData)
                .SelectMany(dailyBoards => GetUserState())
                .Select(userState => UpdateLocalData(userState))
                .Do(updateServer => SaveData(updateServer))
                .Do(updateServer => TriggerOnChallengeLoadCompleted())
                .Subscribe()
                .AddTo(this);
        }
        else
        {
            GetUserState()
                .Select(userState => UpdateLocalData(userState))
                .Do(updateServer => SaveData(updateServer))
                .Do(updateServer => TriggerOnChallengeLoadCompleted())
                .Subscribe()
                .AddTo(this);
        }
    }

    private void LoadLocalData()
    {
        // A missing entry yields a new empty cache rather than null.
        m_challengeDataCache = m_persistence.Get(ChallengeDataKey, new ChallengeDataCache());
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus && m_loaded && UserMethods.IsLoggedIn && IsChallengeEnabled)
            DownloadData();
    }

    private void OnLocalizationChanged(Language newLang)
    {
        if (UserMethods.IsLoggedIn && IsChallengeEnabled)
            DownloadData();
    }

    #region Local Data

    public bool HasLocalData()
    {
        // Keyed by language and local DayOfYear, so this turns false at local midnight or after a
        // language switch until new boards arrive.
        return m_challengeDataCache != null &&
               m_challengeDataCache.HasChallenge(Localization.Instance.language.value, DateTime.Now.DayOfYear);
    }

    /// <summary>
    /// The cache is written to the local store on every call; the server copy is written only when
    /// asked, wrapping the whole cache in a user state.
    /// </summary>
    private void SaveData(bool saveToServer)
    {
        m_persistence.Put(ChallengeDataKey, m_challengeDataCache);
        if (saveToServer)
        {
            UserMethods.WriteUserState(new WordBrainUserState(m_challengeDataCache));
        }
    }

    #endregion

    #region Server Communication

    private IObservable<DailyBoardsResponse> DownloadLevels()
    {
        return WordBrainMethods.GetDailyBoards(Localization.Instance.language.value);
    }

    private void AddLocalData(DailyBoardsResponse dailyBoardsResponse)
    {
        m_challengeDataCache.AddChallenge(dailyBoardsResponse);
    }

    private IObservable<TorroVel.UserStateResponse> GetUserState()
    {
        return UserMethods.ReadUserState();
    }

    /// <summary>
    /// Returns whether the server needs the merged cache: a null response means nothing to merge
    /// and no server write; otherwise the cache's Update result is passed on.
    /// </summary>
    private bool UpdateLocalData(TorroVel.UserStateResponse state)
    {
        var updateServer = false;
        if (state != null)
        {
            var userState = state.GetUserState<WordBrainUserState>();
            updateServer = m_challengeDataCache.Update(userState.ChallengeDataCache);
        }

        return updateServer;
    }

    #endregion


    #region Triggers

    private void TriggerOnChallengeLoadCompleted()
    {
        m_onChallengeDataLoadCompleted?.Invoke();
    }

    private void TriggerOnChallengeLoadStarted()
    {
        OnChallengeDataLoadStarted?.Invoke();
    }

    #endregion

    #region Client Properties

    /// <summary>
    /// Each config-based getter re-reads the client property through GetConfig, passing a new
    /// ChallengeConfig as the default.
    /// </summary>
    public bool IsChallengeEnabled => GetConfig().IsEnabled;

    private ChallengeConfig GetConfig()
    {
        return Common.GetClientProperty(ChallengeConfigKey, new ChallengeConfig());
    }

    /// <summary>
    /// Maps the collected count to a rank in tenths of TotalCollectables, or null when nothing is
    /// collected: 7 of 20 gives fill 0.35 and rank 3, while 20 of 20 gives 10.
    /// </summary>
    public int? GetRank(int collectableCount)
    {
        var totalCollectables = GetTotalCollectables();
        var fill = collectableCount / (float) totalCollectables;
        if (fill.Equals(0)) return null;
        return Mathf.FloorToInt(fill * 10);
    }

    private int GetTotalCollectables()
    {
        return GetConfig().TotalCollectables;
    }

    #endregion

    #region Challenge Data

    public bool HasChallenge()
    {
        return IsChallengeEnabled && HasLocalData();
    }

    public DateTime GetCollectionDate()
    {
        return GetConfig().CollectionDate;
    }

    public DateTime GetStartDate()
    {
        return GetConfig().StartDate;
    }

    public string GetCampaignName()
    {
        return GetConfig().CampaignName;
    }

    public int GetShareReward()
    {
        return GetConfig().ShareReward;
    }

    public float GetCollectableToHintModifier()
    {
        var modifierFromSettings = GetConfig().CollectableToHintModifier;
        // A zero or negative configured modifier falls back to 0.5.
        modifierFromSettings = modifierFromSettings <= 0 ? 0.5f : modifierFromSettings;
        return modifierFromSettings;
    }

    /// <summary>
    /// The level to play is one past the last completed board: [true, true, false, false] gives 2,
    /// and none completed gives -1 + 1 = 0. A gap counts as passed, so [true, false, true] gives 3.
    /// </summary>
    public int? GetCurrentLevel()
    {
        if (m_challengeDataCache == null)
        {
            Debug.LogError("ChallengeDataCache is null");
            return null;
        }

        var challenge = m_challengeDataCache.GetCurrentChallenge();

        if (challenge == null)
        {
            Debug.LogError("ChallengeData is null");
            return null;
        }

        return challenge.completedBoards.FindLastIndex(completed =>
        {
            const bool isComplete = true;
            return completed == isComplete;
        }) + 1;
    }

    public int? GetDayOfYear()
    {
        if (m_challengeDataCache == null)
        {
            Debug.LogError("ChallengeDataCache is null");
            return null;
        }

        var challenge = m_challengeDataCache.GetCurrentChallenge();

        if (challenge == null)
        {
            Debug.LogError("ChallengeData is null");
            return null;
        }

        return challenge.day;
    }

    public ParsedUsedHints GetParsedUsedHints(int levelId)
    {
        // usedHints is indexed by level id and holds that level's serialised per-word hint string.
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        return new ParsedUsedHints(challenge.usedHints[levelId].usedHints);
    }

    public int HintsUsedOnLevel(Level level)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        return challenge.usedHints[level.Id].count;
    }

    /// <summary>
    /// Complete unless some board is still false; a null or empty board list counts as complete.
    /// </summary>
    public bool HasCompletedCurrentChallenge()
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        var hasLevelsToComplete = challenge.completedBoards != null && challenge.completedBoards.Contains(false);
        var hasCompleted = !hasLevelsToComplete;
        return hasCompleted;
    }

    /// <summary>
    /// Bumps the word's count inside the serialised hint string and the level's total, stores the
    /// string back, saves locally and to the server, then reports one hint for this word to the
    /// server, whose response is only logged.
    /// </summary>
    public void ReportHintUsed(Level level, int wordIndex)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        var usedHint = challenge.usedHints[level.Id];
        var parsedUsedHints = new ParsedUsedHints(usedHint.usedHints);
        parsedUsedHints.SetHintsForWordIndex(wordIndex, parsedUsedHints.GetHintsForWordIndex(wordIndex) + 1);
        usedHint.count++;
        usedHint.usedHints = parsedUsedHints.ToString();
        SaveData(saveToServer: true);
        WordBrainMethods.UseHints(1, level, wordIndex, challenge.language, OnUseHintsResponse);
    }

    private void OnUseHintsResponse(ServerUserStateModel state, CommerceWallet hintWallet)
    {
        Debug.Log($"Use Hints response. State: {state} Wallet: {hintWallet}");
    }

    public TimeSpan GetTimeUntilNextChallenge()
    {
        // Counts down to the next local midnight, when HasLocalData's DayOfYear key changes: at
        // 22:30 this gives 1h30m.
        var today = DateTime.Today;
        var nextChallenge = today.AddDays(1);
        return nextChallenge - DateTime.Now;
    }

    /// <summary>
    /// Zero once the start date is today or earlier; otherwise measured from today's midnight
    /// rather than from now, so a start at midnight three days ahead gives exactly three days.
    /// </summary>
    public TimeSpan GetTimeUntilStartChallenge()
    {
        var today = DateTime.Today;
        var startDate = GetStartDate();
        var comparison = DateTime.Compare(startDate, today);
        if (comparison <= 0)
            return TimeSpan.Zero;
        return startDate - today;
    }

    public void SetLevelAsComplete(int levelId)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        // None is current while the new day's or language's challenge is not cached yet.
        if (challenge == null)
        {
            return;
        }

        // levelId indexes completedBoards directly, and each completion is also written to the
        // server.
        challenge.completedBoards[levelId] = true;
        SaveData(saveToServer: true);
    }

    #endregion

    #region Stamps

    private static readonly byte[] SharedKey = Encryption.StringToByteArray(
        "0000000000000000000000000000000000000000000000000000000000000000");

    /// <summary>
    /// Store key for the cached boards; ChallengeConfigKey is both the client property key and the
    /// local folder name.
    /// </summary>
    private static readonly string ChallengeDataKey = "daily_boards";
    private static readonly string ChallengeConfigKey = "Challenge";
    /// <summary>
    /// Added to the challenge day to form the level's pack id, so day 45 gives pack 1045.
    /// </summary>
    private static readonly int PackIdOffset = 1000;

    public bool HasStampsForChallenge()
    {
        return m_challengeDataCache.GetCurrentChallenge().HasStampsForChallenge();
    }

    public bool HasReachedStampsCap()
    {
        return CurrentStamps() >= StampsCap();
    }

    public int StampsCap()
    {
        return GetConfig().TotalCollectables;
    }

    /// <summary>
    /// A stored count above the cap is clamped down to it and saved, so callers never see more than
    /// StampsCap.
    /// </summary>
    public int CurrentStamps()
    {
        var playerProgress = UserProperties.Instance.playerProgress;
        if (playerProgress.stamps > StampsCap())
        {
            playerProgress.stamps = StampsCap();
            UserProperties.Instance.Save();
        }

        return playerProgress.stamps;
    }

    /// <summary>
    /// The local count is capped while the server deposit sends the full amount: with 18 held, 5
    /// added and a cap of 20, the store keeps 20 and 5 are deposited.
    /// </summary>
    public void AddStamps(int stampsToAdd, int level, int pack, string lang)
    {
        var currentStamps = CurrentStamps();
        var totalStamps = currentStamps + stampsToAdd;
        var cap = StampsCap();
        totalStamps = Mathf.Min(cap, totalStamps);
        WordBrainMethods.DepositStamps(stampsToAdd, level, pack, lang);
        UserProperties.Instance.playerProgress.stamps = totalStamps;
        UserProperties.Instance.Save();
    }

    public void ResetStamps()
    {
        UserProperties.Instance.playerProgress.stamps = 0;
        UserProperties.Instance.Save();
    }

    #endregion


    #region ILevelManager

    /// <summary>
    /// The challenge acts as one pack; GetLevel derives its pack id from the day.
    /// </summary>
    public int GetPackCount()
    {
        return 1;
    }

    /// <summary>
    /// Builds a fresh Level asset for the board on each call. Board letters form a square, so width
    /// and height are the root of the string length: 16 letters give 4 by 4. Stamps are hidden only
    /// on boards not yet completed, while the cap is unreached and the challenge offers stamps,
    /// limited to the room left under the cap.
    /// </summary>
    public Level GetLevel(int? packId, int levelId)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        if (challenge == null)
        {
            Debug.LogError("ChallengeData is null");
            VelronoEvents.LogEvent(VelronoEventType.GuiError, "challenge_manager_null_data");
            return null;
        }
        
        var board = challenge.boards[levelId];

        var level = ScriptableObject.CreateInstance<Level>();
        level.BoardString = board.Board;
        level.PackId = challenge.day + PackIdOffset;
        level.Id = levelId;
        level.Type = Level.LevelType.Challenge;
        level.SolvedCount = 0;
        level.Width = level.Height = (int) Mathf.Sqrt(board.Board.Length);
        level.SetWords(board.Words);

        level.HasBeenPreviouslyCompleted = challenge.completedBoards[levelId];
        if (level.HasBeenPreviouslyCompleted == false && HasReachedStampsCap() == false &&
            challenge.HasStampsForChallenge())
        {
            var stampsForLevel = challenge.GetStampsForLevel(levelId);
            var stampsLimit = StampsCap() - CurrentStamps();
            // For example, 3 stamps for the level with 18 of 20 held yields 2.
            stampsForLevel = Mathf.Min(stampsForLevel, stampsLimit);

            if (stampsForLevel > 0)
            {
                var collectables = new List<Collectable>();
                for (var i = 0; i < stampsForLevel; i++)
                {
                    int xPos;
                    int yPos;
                    var collectable = new Collectable();
                    collectable.m_value = 1;
                    // Redraws random cells until one is unused, so stamps never share a cell;
                    // Range excludes its upper bound, keeping positions inside the board. The
                    // stamp count must not exceed the cell count, or no free cell remains.
                    do
                    {
                        xPos = UnityEngine.Random.Range(0, level.Width);
                        yPos = UnityEngine.Random.Range(0, level.Height);
                    } while (collectables.Any(x => x.m_xPos == xPos && x.m_yPos == yPos));
                    
                    collectable.m_xPos = xPos;
                    collectable.m_yPos = yPos;
                    
                    collectables.Add(collectable);
                }

                level.SetHiddenCollectables(collectables);
            }
        }

        return level;
    }

    /// <summary>
    /// Zero when no challenge is current, which is logged as an error.
    /// </summary>
    public int GetLevelCount(int? packId)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        var levelCount = challenge != null ? challenge.boards.Count : 0;
        if (levelCount == 0)
            Debug.LogError("Challenge Data EMPTY");
        return levelCount;
    }

    public Pack GetPack(int? packId)
    {
        return null;
    }

    /// <summary>
    /// Unlocking level n means level n - 1 was finished, so that board is marked complete.
    /// </summary>
    public void UnlockLevel(int? packId, int levelId)
    {
        SetLevelAsComplete(levelId - 1);
    }

    public void UnlockPack(int? packId)
    {
        
    }

    /// <summary>
    /// The last level is the final board index of the current challenge.
    /// </summary>
    public bool IsLastLevelInPack(Level level)
    {
        var challenge = m_challengeDataCache.GetCurrentChallenge();
        return level.Id == (challenge.boards.Count - 1);
    }

    public bool IsLastLevelInLastPack(Level level)
    {
        // There is only 1 pack
        return true;
    }

    public bool IsLastPack(int packId)
    {
        // There is only 1 pack
        return true;
    }

    #endregion
}
