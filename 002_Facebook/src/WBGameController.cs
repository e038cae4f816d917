using System.Collections;
using Fenlera;
using Spitfire;
using UniRx;
using UnityEngine;

/// <summary>
/// The game screen: plays the levels of a pack one after another, a puzzle fetched by its code,
/// or a level of today's challenge.
/// </summary>
public class WBGameController : Syreza.GameController
{
    [SerializeField, Tooltip("Shown when the last level of a pack is solved for the first time.")]
    private ViewController m_packCompletedView;

    public int CurrentPackId
    {
        get { return currentPack; }
    }

    public int CurrentLevelId
    {
        get { return currentLevel; }
    }

    public string wordSelectionString
    {
        get { return currentWord ?? string.Empty; }
    }

    /// <summary>
    /// A level from a list: a pack's level, or today's challenge level when the list is the
    /// challenge's.
    /// </summary>
    public static void Open(ILevelManager levelManager, int? packId, int levelId)
    {
        if (levelManager is LevelManager)
        {
            Open(packId.Value, levelId);
        }
        else
        {
            OpenChallengeLevel(levelId);
        }
    }

    protected override void WordCompleted()
    {
        // The "word to find" help above the answers has done its job once a word is found.
        wordToFind.enabled = false;
    }

    /// <summary>
    /// A pack level reports the win, grows the brain the first time and moves on to the next level
    /// or, after the pack's last level, the next pack; puzzles and challenge levels close the
    /// screen.
    /// </summary>
    public override void LevelCompleted()
    {
        boardController.levelTimer.Stop();
        // Told to whoever follows finished levels (the notification opt-in).
        MessageBroker.Default.Publish(new LevelCompletedMessage());
        if (currentLevelIsChallengeLevel)
        {
            // A challenge board deposits its stamps, converts a full card and is marked solved.
            MasterCommander.Instance.ChallengeDataManager.CompleteLevel(currentChallengeId, currentChallengeLevel, usedHintsForSession,
                Mathf.RoundToInt(boardController.levelTimer.Duration));
            ChallengeManager.Instance.SetLevelAsComplete(currentChallengeLevel);
        }
        if (IsCurrentLevelUserCreated() || currentLevelIsChallengeLevel)
        {
            StartCoroutine(CloseGameView(2.3f));
            return;
        }

        PlayerProgress progress = UserProperties.Instance.playerProgress;
        string language = Localization.Instance.language.value;
        Level level = LevelManager.Instance.GetLevelInPack(currentPack, currentLevel);
        int brainSize = IsFirstTimeLevelCompleted() ? CalculateNewBrainSize() : progress.brainSize;
        UserMethods.ReportLevelCompleted(currentPack, level.originalLevelIndex, language, brainSize);
        UserMethods.LevelCompleted(currentPack, level.originalLevelIndex, progress.hints, language, usedHintsForSession,
            Mathf.RoundToInt(boardController.levelTimer.Duration));
        SherlockTracking.TrackLevelEnd(level, true);
        DynamicLevelDatabase.Instance.LevelComplete(true, level);

        if (HasCompletedPack() && IsFirstTimePackCompleted())
        {
            StartCoroutine(ShowPackCompleted());
        }
        StartCoroutine(ReInitBoardInBackGroundWithDelay(2.3f));
    }

    protected override IEnumerator ShowPackCompleted()
    {
        yield return new WaitForSeconds(2.3f);
        if (m_packCompletedView != null)
        {
            NavigationManager.Instance.Push(m_packCompletedView);
        }
    }
}
