using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenlera;
using GameServer;
using Syreza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Daily challenge, stamp card and challenge screen, campaign, Hint Millionaire and themes.
/// </summary>
public class ChallengeTests : GameStart
{
    private static PlayerProgress Progress
    {
        get { return UserProperties.Instance.playerProgress; }
    }

    private static ChallengeDataManager Challenge
    {
        get { return MasterCommander.Instance.ChallengeDataManager; }
    }

    private static int Day
    {
        // This is the local day of the year. The daily boards are reported as pack 1000 + Day, so
        // 1 February gives pack 1032.
        get { return DateTime.Now.DayOfYear; }
    }

    /// <summary>
    /// Starts and waits until both challenge managers hold today's boards.
    /// </summary>
    private void StartWithTodaysBoards()
    {
        StartGame();
        Assert.True(Engine.RunUntil(() => ChallengeManager.Instance.HasChallenge() && Challenge.IsDataReady(), 2f));
    }

    private static string[] Words(int level)
    {
        return Challenge.GetDataForLevel(level).words;
    }

    private static TileController[] Tiles()
    {
        // Tiles of words already found are left out, so a later word can never reuse them.
        return Object.FindObjectsOfType<TileController>().Where(t => !t.found).ToArray();
    }

    /// <summary>
    /// Finds each word as a path of touching tiles still in play and swipes it.
    /// </summary>
    private static void Solve(string[] words)
    {
        foreach (string word in words)
        {
            TileController[] tiles = Tiles();
            // Every tile still in play is tried as the first letter. FirstOrDefault stops at the
            // first complete path.
            List<TileController> path = tiles.Select(t => PathFrom(t, word, tiles, new List<TileController>())).FirstOrDefault(p => p != null);
            Assert.NotNull(path);
            Swipe(path.ToArray());
            // Gives the swipe time to mark its tiles found before the next word's tiles are read.
            Engine.Run(1.2f);
        }
    }

    private static List<TileController> PathFrom(TileController tile, string word, TileController[] tiles, List<TileController> taken)
    {
        // A tile may appear only once in a path, and it must hold the letter at position
        // taken.Count. Letters are compared as one-character strings.
        if (taken.Contains(tile) || tile.letter != word.Substring(taken.Count, 1)) return null;
        var path = new List<TileController>(taken) { tile };
        if (path.Count == word.Length) return path;
        // Neighbours include the diagonals. The tile itself also passes this filter but is
        // rejected by the taken check.
        return tiles.Where(t => Math.Abs(t.column - tile.column) <= 1 && Math.Abs(t.row - tile.row) <= 1)
            .Select(t => PathFrom(t, word, tiles, path)).FirstOrDefault(p => p != null);
    }

    private static void Tap(Component button)
    {
        // The click is sent straight to the Button. The step lets its effects run for one frame.
        button.GetComponentInChildren<Button>().OnPointerClick(null);
        Engine.Step();
    }

    private static LevelCell[] Cells()
    {
        // Sorted top to bottom, so index 0 is the first board in the list.
        return Object.FindObjectsOfType<LevelCell>().OrderByDescending(cell => cell.transform.localPosition.y).ToArray();
    }

    private static ChallengeLevelCell[] ChallengeCells()
    {
        return Object.FindObjectsOfType<ChallengeLevelCell>().OrderByDescending(cell => cell.transform.localPosition.y).ToArray();
    }

    private static string Text(Component root, string child)
    {
        // Also searches inactive children, because a text may sit on a hidden object.
        return root.GetComponentsInChildren<Text>(true).First(text => text.name == child).text;
    }

    private static T Alert<T>() where T : AlertViewNew
    {
        return AlertViewManagerNew.Instance.CurrentAlert as T;
    }

    private static bool SnackbarSays(string message)
    {
        // The snackbar shows its message in capitals, so the expected text is upper-cased before
        // comparing.
        return Object.FindObjectsOfType<Snackbar>().Any(snackbar => snackbar.GetMessage() == message.ToUpper());
    }

    /// <summary>
    /// The fragment is matched as a plain substring of the body, so key order and spacing in the
    /// sent JSON must match exactly.
    /// </summary>
    private static bool Sent(string path, string json = "")
    {
        return Server.Received.Any(request => request.Path == path && request.Json.Contains(json));
    }

    private static void ShowMainMenuAgain()
    {
        // Opens a view over the main menu and pops it again, so the menu is shown anew with the
        // current state.
        Object.FindObjectOfType<MainController>().FetchPuzzle();
        Engine.Step();
        NavigationManager.Instance.Pop();
        Engine.Step();
    }

    // ---- J16 Daily challenge ----

    [Fact]
    public void TodaysBoardIsPlayedFromTheListAndItsHiddenStampIsDeposited()
    {
        StartWithTodaysBoards();
        LevelDataSource.Open(ChallengeManager.Instance);
        Engine.Step();
        // Each day offers three boards.
        Assert.Equal(3, Cells().Length);
        Assert.All(Cells(), cell => Assert.True(cell.GetComponentInChildren<Button>().interactable));

        Tap(Cells()[0]);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));
        var stampButton = Object.FindObjectOfType<CollectableButton>();
        Solve(Words(0));
        // The stamp under a tile of the board flew to the stamp button.
        Assert.True(stampButton.GetComponentInChildren<ParticleSystem>().isPlaying);

        Assert.True(Engine.RunUntil(() => CurrentView == "LevelList", 3f));
        Assert.Equal(1, Progress.stamps);
        Assert.True(Cells()[0].transform.Find("m_solvedIcon").gameObject.activeSelf);
        // Requests to the server go out a moment later, so the clock runs before they are checked.
        Engine.Run(0.2f);
        Assert.True(Sent("game/syreza/stampsDeposit", "\"pack\":" + (1000 + Day) + ",\"levelInPack\":0,\"stamps\":1"));
        // One solved flag per daily board, in board order. Here only board 0 is solved.
        Assert.True(Sent("user/state/write", "[true,false,false]"));

        // The challenge screen shows the board solved and its stamp on the card.
        NavigationManager.Instance.Pop();
        Engine.Step();
        Tap(GameObject.Find("ChallengeButton").transform);
        Assert.Equal("Challenge", CurrentView);
        Assert.True(ChallengeCells()[0].tickImage.enabled);
        // The tick image holds one child per stamp still hidden on that board, so a solved board
        // has none.
        Assert.Equal(0, ChallengeCells()[0].tickImage.transform.childCount);
        Assert.Equal(1, Object.FindObjectsOfType<StampCardSlot>().Count(slot => slot.transform.Find("Stamp") != null));
        Assert.Empty(Engine.Exceptions);
    }

    private static int HiddenStamps(Level level)
    {
        // Cells are numbered row by row. With width 4, cell 6 is column 2, row 1.
        return Enumerable.Range(0, level.Width * level.Height).Count(cell => level.GetCollectable(cell % level.Width, cell / level.Width) != null);
    }

    [Fact]
    public void StampsAreHiddenOnlyOnUnsolvedBoardsAndUpToTheCap()
    {
        StartWithTodaysBoards();
        // Unsolved board 2 hides two stamps when the player holds none.
        Assert.Equal(2, HiddenStamps(ChallengeManager.Instance.GetLevel(null, 2)));

        Progress.stamps = 19;
        // The cap is 20, so with 19 stamps held only 20 − 19 = 1 stamp can still be hidden.
        Assert.Equal(1, HiddenStamps(ChallengeManager.Instance.GetLevel(null, 2)));

        ChallengeManager.Instance.SetLevelAsComplete(2);
        Progress.stamps = 0;
        // A solved board hides no stamp, even with room under the cap.
        Assert.False(ChallengeManager.Instance.GetLevel(null, 2).HasCollectables());

        // Above the cap the stamps are cut back to it; the board then hides none and shows no button.
        Progress.stamps = 25;
        Assert.False(ChallengeManager.Instance.GetLevel(null, 1).HasCollectables());
        Assert.Equal(20, Progress.stamps);
        WBGameController.Open(ChallengeManager.Instance, null, 1);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));
        Assert.False(Object.FindObjectOfType<CollectableButton>() != null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BoardsAreCachedEncryptedPerDayAndLanguage()
    {
        StartWithTodaysBoards();
        string board = ChallengeManager.Instance.GetLevel(null, 0).BoardString;
        // The board text must not appear in plain form in the cached file.
        Assert.DoesNotContain(board, File.ReadAllText(Directory.GetFiles(Path.Combine(DataPath, "Challenge"))[0]));

        Server.Received.Clear();
        Restart();
        Assert.True(ChallengeManager.Instance.HasChallenge() && Challenge.IsDataReady());
        Engine.Run(0.5f);
        // After a restart the boards come from the cache, and no new request is made.
        Assert.False(Sent("game/syreza/getDailyBoards"));
        Assert.Equal(board, ChallengeManager.Instance.GetLevel(null, 0).BoardString);

        Localization.Instance.SetLanguage("de");
        Assert.True(Engine.RunUntil(() => ChallengeManager.Instance.HasChallenge() && Challenge.IsDataReady(), 1f));
        // A new language has no cached boards, so they are fetched for it.
        Assert.True(Sent("game/syreza/getDailyBoards", "\"de\""));
        Assert.NotEqual(board, ChallengeManager.Instance.GetLevel(null, 0).BoardString);

        Server.Received.Clear();
        Localization.Instance.SetLanguage("en");
        Engine.Run(0.5f);
        // Going back to English finds that language's boards still cached.
        Assert.False(Sent("game/syreza/getDailyBoards"));
        Assert.Equal(board, ChallengeManager.Instance.GetLevel(null, 0).BoardString);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SolvedBoardsComeBackFromTheServersUserStateAndAreWrittenBack()
    {
        StartWithTodaysBoards();
        ChallengeManager.Instance.SetLevelAsComplete(0);
        Engine.Run(0.2f);
        // Deleting the cache forces the solved state to be restored from the server's user state.
        Directory.Delete(Path.Combine(DataPath, "Challenge"), true);

        Server.Received.Clear();
        Restart();
        Assert.True(Engine.RunUntil(() => ChallengeManager.Instance.HasChallenge() && Sent("user/state/write"), 1f));
        Assert.True(ChallengeManager.Instance.GetLevel(null, 0).HasBeenPreviouslyCompleted);
        Assert.True(Sent("user/state/write", "[true,false,false]"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HintsUsedOnAChallengeBoardAreChargedReportedAndShownAgainAfterARestart()
    {
        StartWithTodaysBoards();
        Progress.hints = 2;
        WBGameController.Open(ChallengeManager.Instance, null, 1);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));
        Object.FindObjectOfType<WBGameController>().UseHint();
        Assert.Equal(1, Progress.hints);
        Engine.Run(0.2f);
        // This request names the pack "packInChapter", while the stamp deposit uses "pack".
        Assert.True(Sent("game/syreza/useHint", "\"packInChapter\":" + (1000 + Day) + ",\"levelInPack\":1,\"hints\":1"));

        Restart();
        WBGameController.Open(ChallengeManager.Instance, null, 1);
        Engine.Run(1.5f);
        // Exactly one answer tile is shown at full size, which is the letter revealed by the hint
        // before the restart.
        Assert.Single(Object.FindObjectsOfType<AnswerTileController>(), tile => tile.transform.Find("m_tile").localScale == Vector3.one);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABoardFinishedBeforeTheNewLanguagesBoardsArriveChargesItsHintAndGivesItsStamp()
    {
        StartWithTodaysBoards();
        Progress.hints = 1;
        LevelDataSource.Open(ChallengeManager.Instance);
        Engine.Step();
        Tap(Cells()[0]);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));

        // The cache holds no challenge for the new language until its boards arrive.
        Localization.Instance.SetLanguage("de");
        var game = Object.FindObjectOfType<WBGameController>();
        game.UseHint();
        // The hint is charged even though the boards of the new language are still missing.
        Assert.Equal(0, Progress.hints);
        game.LevelCompleted();
        Assert.Equal(1, Progress.stamps);
        Assert.True(Engine.RunUntil(() => CurrentView == "LevelList", 3f));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- J17 Stamp card and challenge screen ----

    [Fact]
    public void TheChallengeScreenListsTodaysBoardsAndTheCardAndTeachesItOnce()
    {
        StartWithTodaysBoards();
        // A player who has not yet played a challenge board sees this badge.
        Assert.Equal("FREE HINTS!", Object.FindObjectOfType<ChallengeBadge>().GetComponent<Text>().text);

        Tap(GameObject.Find("ChallengeButton").transform);
        Assert.Equal("Challenge", CurrentView);
        ChallengeLevelCell[] cells = ChallengeCells();
        Assert.Equal(3, cells.Length);
        for (int level = 0; level < 3; level++)
        {
            // Boards are square, so a 16-letter board gives size 4 and the title "4X4 BOARD".
            int size = (int)Math.Sqrt(Challenge.GetDataForLevel(level).board.Length);
            Assert.Equal(size + "X" + size + " BOARD", cells[level].title.text);
            // Stamps hidden per unsolved board: 1, 1 and 2.
            Assert.Equal(new[] { 1, 1, 2 }[level], cells[level].tickImage.transform.childCount);
        }
        StampCardSlot[] slots = Object.FindObjectsOfType<StampCardSlot>();
        Assert.Equal(new[] { "5", "10", "20" }, slots.Select(slot => slot.numHintsText.text));
        // The candy cane belongs only to the xmas theme.
        Assert.False(GameObject.Find("CandyCane") != null);

        var tutorial = Object.FindObjectOfType<DailyChallengeTutorialController>();
        Assert.Equal("SOLVE THE DAILY BOARDS TO COLLECT STAMPS. FILL ALL 3 SLOTS OF THE STAMP CARD TO WIN 20 HINTS!",
            tutorial.GetComponent<Text>().text);
        tutorial.GetComponentInParent<AlertView>().Dismiss();
        NavigationManager.Instance.Pop();
        Tap(GameObject.Find("ChallengeButton").transform);
        Assert.Equal("Challenge", CurrentView);
        // The tutorial is shown only on the first visit.
        Assert.Null(Object.FindObjectOfType<DailyChallengeTutorialController>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStampARowNoLongerShowsIsKeptForReuse()
    {
        StartWithTodaysBoards();
        Tap(GameObject.Find("ChallengeButton").transform);
        Object.FindObjectOfType<DailyChallengeTutorialController>().GetComponentInParent<AlertView>().Dismiss();
        Transform stamp = ChallengeCells()[0].tickImage.transform.GetChild(0);
        NavigationManager.Instance.Pop();

        LevelDataSource.Open(ChallengeManager.Instance);
        Engine.Step();
        Tap(Cells()[0]);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));
        Solve(Words(0));
        Assert.True(Engine.RunUntil(() => CurrentView == "LevelList", 3f));
        NavigationManager.Instance.Pop();
        Engine.Step();
        Tap(GameObject.Find("ChallengeButton").transform);
        Assert.Equal(0, ChallengeCells()[0].tickImage.transform.childCount);
        // Unity's == is true for a destroyed object, so this shows the stamp was kept and not
        // destroyed.
        Assert.True(stamp != null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFullStampCardIsTurnedIntoHints()
    {
        StartWithTodaysBoards();
        // Two stamps are already on the card, so board 0's stamp fills the third and last slot.
        ChallengeManager.Instance.AddStamps(2, 1, 1000 + Day, "en");
        Tap(GameObject.Find("ChallengeButton").transform);
        Object.FindObjectOfType<DailyChallengeTutorialController>().GetComponentInParent<AlertView>().Dismiss();

        Tap(ChallengeCells()[0]);
        Assert.True(Engine.RunUntil(() => Tiles().Length > 0, 1f));
        Solve(Words(0));
        // A board opened from the challenge screen returns to that screen.
        Assert.True(Engine.RunUntil(() => CurrentView == "Challenge", 3f));
        Assert.Equal(0, Progress.stamps);
        Assert.Equal(20, Progress.hints);

        // The stamp flies onto the card, which is then full and swapped for a new one.
        Assert.True(Engine.RunUntil(() => SnackbarSays("You got 20 new hints!"), 6f));
        // A full card of 3 stamps is converted into 20 hints.
        Assert.True(Sent("game/syreza/stampsConvert", "\"stamps\":3,\"hints\":20"));
        Assert.True(ChallengeCells()[0].tickImage.enabled);

        // A player who has played a challenge board is told of new boards instead of free hints.
        Localization.Instance.SetLanguage("de");
        Localization.Instance.SetLanguage("en");
        NavigationManager.Instance.Pop();
        Assert.Equal("NEW BOARDS!", Object.FindObjectOfType<ChallengeBadge>().GetComponent<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AtChristmasTheChallengeScreenTakesItsXmasLook()
    {
        // The setting's value is a JSON string, hence the inner quotes.
        Server.SetSetting("ActiveTheme", "\"xmas\"");
        StartWithTodaysBoards();
        // The challenge is the player's once past the minimum pack.
        Progress.currentPack = 2;

        Tap(GameObject.Find("ChallengeButton").transform);
        Engine.Run(0.5f);
        Assert.True(GameObject.Find("CandyCane") != null);
        Assert.Equal(Color.red, GameObject.Find("Title").GetComponent<Image>().color);
        Assert.Equal("xmas_banner", GameObject.Find("Banner").GetComponent<Image>().sprite.name);
        Assert.True(GameObject.Find("Holly") != null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnARetinaScreenAnImageTakesItsHDSpriteWithTheSamePivot()
    {
        Resources.Put("hd/stamps-hd", new TextAsset());
        var image = new GameObject("Tick", typeof(Image)).GetComponent<Image>();
        // The 32×16 rect with a centred pivot puts the pivot at (16, 8) pixels.
        image.sprite = Sprite.Create(new Texture2D(64, 64) { name = "stamps" }, new Rect(0f, 0f, 32f, 16f), new Vector2(0.5f, 0.5f));

        SpriteManager.Instance.SetSpriteOnImage(image);
        Assert.Equal("stamps-hd", image.sprite.texture.name);
        // The HD sprite keeps the relative pivot, so at double size the pivot lands at (32, 16).
        Assert.Equal(new Vector2(32f, 16f), image.sprite.pivot);
    }

    // ---- J18 Campaign ----

    private static CampaignMainButton CampaignButton
    {
        get { return Object.FindObjectOfType<CampaignMainButton>(); }
    }

    [Fact]
    public void TheCampaignButtonIntroducesTodaysBoardsAndListsThem()
    {
        StartWithTodaysBoards();
        // The campaign button is built after start, so the test waits for it.
        Assert.True(Engine.RunUntil(() => CampaignButton != null && Text(CampaignButton, "m_descriptionText").EndsWith(" HOURS LEFT"), 1f));
        Assert.Equal("DAILY CHALLENGE", Text(CampaignButton, "m_titleText"));
        // The campaign's assets come from Resources "Campaigns/daily", else "Campaigns/Default".
        Assert.Equal("Default", CampaignManager.Instance.CampaignTheme().Name);
        Assert.Equal((Color)CampaignManager.Instance.CampaignTheme().ParticlesColor, GameObject.Find("Sparkles").GetComponent<ParticleSystem>().startColor);
        Assert.True(GameObject.Find("Logo").GetComponent<Image>().enabled);

        Tap(CampaignButton);
        var intro = Alert<CampaignCollectableProgressAlertView>();
        Assert.Equal("DAILY CHALLENGE", Text(intro, "titleText"));
        Assert.Equal("0", Text(intro, "_stampAmountText"));
        intro.Confirm();
        Engine.Step();
        Assert.Equal("LevelList", CurrentView);
        Assert.Equal(3, Cells().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnCollectionDayTheStampsAreCollectedAsHints()
    {
        // A collection date of today replaces the timer with a collect button.
        Server.SetSetting("Challenge", "{ \"CollectionDate\": \"" + DateTime.Today.ToString("yyyy-MM-dd") + "T00:00:00\" }");
        StartWithTodaysBoards();
        Assert.True(Engine.RunUntil(() => CampaignButton != null && Text(CampaignButton, "m_descriptionText") == "COLLECT 0 STAMPS", 1f));
        // With no stamps there is nothing to collect, so the button is disabled.
        Assert.False(CampaignButton.GetComponentInChildren<Button>().interactable);

        ChallengeManager.Instance.AddStamps(3, 0, 1000 + Day, "en");
        ShowMainMenuAgain();
        CampaignMainButton button = CampaignButton;
        Assert.Equal("COLLECT 3 STAMPS", Text(button, "m_descriptionText"));
        Tap(button);
        // The button hides as soon as it is tapped, before the conversion ends.
        Assert.False(button.gameObject.activeSelf);

        Assert.True(Engine.RunUntil(() => Progress.hints == 2, 2f));
        Assert.Equal(0, Progress.stamps);
        // On collection day 3 stamps give 2 hints, unlike the 20 hints for a full card.
        Assert.True(Sent("game/syreza/stampsConvert", "\"stamps\":3,\"hints\":2"));
        Assert.True(SnackbarSays("You got 2 new hints!"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACollectionDateInTheNewYearLeavesTheDaysTimerRunning()
    {
        // A collection date in a later year must not count as today.
        Server.SetSetting("Challenge", "{ \"CollectionDate\": \"" + (DateTime.Today.Year + 1) + "-01-01T00:00:00\" }");
        StartWithTodaysBoards();
        Assert.True(Engine.RunUntil(() => CampaignButton != null && Text(CampaignButton, "m_descriptionText").EndsWith(" HOURS LEFT"), 1f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFinishedDayAsksForContactThenToComeBackAndAFutureStartCountsDown()
    {
        StartWithTodaysBoards();
        for (int level = 0; level < 3; level++) ChallengeManager.Instance.SetLevelAsComplete(level);
        ShowMainMenuAgain();
        // After all three boards are solved, the button asks the player to return tomorrow.
        Assert.Equal("COME BACK TOMORROW", Text(CampaignButton, "m_descriptionText"));

        Tap(CampaignButton);
        var form = Alert<CampaignFormAlertView>();
        var keyboard = Singleton<NativeKeyboardManager>.Instance;
        keyboard.TextUpdated("Ann");
        form.NextState();
        // The first email is replaced before sending, so only the last text of each field is sent.
        keyboard.TextUpdated("ann@example");
        form.NextState();
        keyboard.TextUpdated("ann@example.com");
        form.NextState();
        keyboard.TextUpdated("Hello");
        form.Send();
        Engine.Run(0.2f);
        // The event holds the name and email joined by "|", then the message.
        Assert.True(Sent("game/syreza/events", "daily_FormAlert,Ann|ann@example.com,Hello"));

        var comeBack = Alert<CampaignComeBackAlertView>();
        Assert.Equal("WELL DONE!", Text(comeBack, "titleText"));
        comeBack.NewsletterSignUp();
        comeBack.GetComponentInChildren<InputField>().text = "ann@";
        comeBack.OnEmailInputSend();
        // An address without a domain is rejected and the input stays open.
        Assert.True(SnackbarSays(Localization.Instance.GetString("invalid_email")));
        InputField email = comeBack.GetComponentInChildren<InputField>();
        email.text = "ann@example.com";
        comeBack.OnEmailInputSend();
        Assert.False(email.gameObject.activeInHierarchy);
        Engine.Run(0.2f);
        Assert.True(Sent("game/syreza/events", "daily_ComeBackAlert,NewsletterSend,ann@example.com"));
        comeBack.Confirm();
        Engine.Run(0.5f);
        Assert.Null(AlertViewManagerNew.Instance.CurrentAlert);

        Server.SetSetting("Challenge", "{ \"StartDate\": \"" + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd") + "T00:00:00\" }");
        // Settings are read again without a restart, so the new start date takes effect at once.
        Spitfire.Common.ReadClientSettings();
        // A start two days ahead counts down in days.
        Assert.True(Engine.RunUntil(() => Text(CampaignButton, "m_descriptionText") == "STARTS IN 2 DAYS", 1f));
        Tap(CampaignButton);
        var countdown = Alert<SummerCollectableProgress>();
        Assert.Equal("COMING SOON", Text(countdown, "titleText"));
        Assert.Equal("WHEN THE CAMPAIGN ENDS, STAMPS BECOME HINTS", Text(countdown, "collectibleToHints_1"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewCampaignAsksForContactAgainOnAnEmptyForm()
    {
        StartWithTodaysBoards();
        for (int level = 0; level < 3; level++) ChallengeManager.Instance.SetLevelAsComplete(level);
        ShowMainMenuAgain();
        Tap(CampaignButton);
        var keyboard = Singleton<NativeKeyboardManager>.Instance;
        foreach (string entry in new[] { "Ann", "ann@example.com" })
        {
            keyboard.TextUpdated(entry);
            Alert<CampaignFormAlertView>().NextState();
        }
        keyboard.TextUpdated("Hello");
        Alert<CampaignFormAlertView>().Send();
        Alert<CampaignComeBackAlertView>().Confirm();
        Engine.Run(0.5f);

        // A campaign under a new name asks for contact details again.
        Server.SetSetting("Challenge", "{ \"CampaignName\": \"summer\" }");
        Spitfire.Common.ReadClientSettings();
        Engine.Run(0.5f);
        Tap(CampaignButton);
        Assert.NotNull(Alert<CampaignFormAlertView>());
        // The form opens empty, with nothing kept from the previous campaign.
        Assert.Equal("", GameObject.Find("m_nameNativeInputField").GetComponent<NativeInputField>().text);
        Assert.Empty(Engine.Exceptions);
    }

    // ---- J19 Hint Millionaire ----

    private static HintMillionaireButton MillionaireButton
    {
        get { return Object.FindObjectOfType<HintMillionaireButton>(); }
    }

    [Fact]
    public void HintMillionaireSendsPlayersToTheBoardsThenTakesTheirEntry()
    {
        StartWithTodaysBoards();
        // Before the boards are done, the button shows the time left in the day.
        Assert.True(Engine.RunUntil(() => MillionaireButton != null && Text(MillionaireButton, "m_descriptionText").EndsWith(" HOURS LEFT TODAY"), 1f));
        Tap(MillionaireButton);
        var play = Alert<MessageChoiceAlertView>();
        Assert.Equal("HINT MILLIONAIRE", Text(play, "titleText"));
        play.Confirm();
        Engine.Step();
        Assert.Equal("LevelList", CurrentView);
        NavigationManager.Instance.Pop();
        Engine.Run(0.5f);

        for (int level = 0; level < 3; level++) ChallengeManager.Instance.SetLevelAsComplete(level);
        Tap(MillionaireButton);
        var form = Alert<HintMillionaireCongratulationsAlertView>();
        var keyboard = Singleton<NativeKeyboardManager>.Instance;
        // The first step is shown before any input, and the name field is checked on the next
        // state.
        form.NextState();
        Assert.True(GameObject.Find("m_nameNativeInputField") != null);
        keyboard.TextUpdated("Ann");
        form.NextState();
        keyboard.TextUpdated("ann@example.com");
        form.NextState();
        keyboard.TextUpdated("Hello");
        form.Send();
        Engine.Run(0.5f);
        Assert.True(Sent("game/syreza/events", "100MUserData,Ann|ann@example.com,Hello"));
        // After the entry is sent, the button shows "COME BACK TOMORROW".
        Assert.Equal("COME BACK TOMORROW", Text(MillionaireButton, "m_descriptionText"));

        var end = Alert<HintMillionaireEndAlertView>();
        Assert.Equal("THANK YOU!", Text(end, "titleText"));
        end.Cancel();
        Engine.Run(0.5f);
        Tap(MillionaireButton);
        // Once the entry is taken, a tap only repeats that message.
        Assert.Equal("COME BACK TOMORROW", Text(Alert<MessageChoiceAlertView>(), "titleText"));
        Assert.Empty(Engine.Exceptions);
    }

    // ---- J20 Themes ----

    [Fact]
    public void ChristmasSnowFallsOnTheMenusButNotOnTheBoard()
    {
        Server.SetSetting("ActiveTheme", "\"Christmas\"");
        StartGame();
        Assert.Equal(ThemeLayoutType.Christmas, ThemeManager.currentLayoutType);
        ParticleSystem snow = GameObject.Find("SnowParticles").GetComponent<ParticleSystem>();
        ParticleSystem sceneSnow = GameObject.Find("Snow").GetComponent<ParticleSystem>();

        Assert.True(sceneSnow.enableEmission);
        WBGameController.Open(LevelManager.Instance, 0, 0);
        Engine.Step();
        // On the board both snow effects stop, and popping back to the menu starts them again.
        Assert.False(snow.isPlaying);
        Assert.False(sceneSnow.enableEmission);
        NavigationManager.Instance.Pop();
        Engine.Step();
        Assert.True(snow.isPlaying);
        Assert.True(sceneSnow.enableEmission);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AThemeChangedOnTheServerSwapsTheDecorationAndTheCrossPromoOpensTheStore()
    {
        Server.SetSetting("ActiveTheme", "\"Easter\"");
        StartGame();
        // The Easter egg is placed on the play button.
        Assert.Equal("PlayButton", GameObject.Find("easterEgg").transform.parent.name);

        Server.SetSetting("ActiveTheme", "\"Valentine\"");
        Spitfire.Common.ReadClientSettings();
        // A theme changed on the server is applied while running, without a restart.
        Assert.True(Engine.RunUntil(() => ThemeManager.currentLayoutType == ThemeLayoutType.Valentine, 1f));
        Assert.Null(GameObject.Find("easterEgg"));
        Assert.Equal("ScreenSpaceViews", GameObject.Find("HeartParticles").transform.parent.name);

        Server.SetSetting("ActiveTheme", "\"None\"");
        Spitfire.Common.ReadClientSettings();
        Assert.True(Engine.RunUntil(() => ThemeManager.currentLayoutType == ThemeLayoutType.None, 1f));
        // The theme "None" stops the hearts but leaves their object in the scene.
        Assert.False(GameObject.Find("HeartParticles").GetComponent<ParticleSystem>().isPlaying);

        Assert.True(GameObject.Find("CrossPromoButton") != null);
        Object.FindObjectOfType<WordBrainThemesCrossPromoController>().OpenWBTCrossPromo();
        Engine.Run(0.2f);
        Assert.True(Sent("game/syreza/events", "X-PromoButton_WBT,accept,install"));
        Assert.Empty(Engine.Exceptions);
    }
}
