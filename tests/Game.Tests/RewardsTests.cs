using System;
using System.Linq;
using Fenlera;
using GameServer;
using ObvoTec;
using Syreza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Hints: using them, granting them, shaking for them, free ones for a video; ads between levels.
/// </summary>
public class RewardsTests : GameStart, IDisposable
{
    public RewardsTests()
    {
        // ObvoTec keeps its setup in statics; each test starts on it as a fresh process would.
        AdSupport.Clear();
    }

    void IDisposable.Dispose()
    {
        MoPubStandIn.Reset();
        AdSupport.Clear();
        Dispose();
    }

    private static int Hints
    {
        get { return UserProperties.Instance.playerProgress.hints; }
    }

    private static bool Sent(string path, string text)
    {
        // This is a substring match on the request body. Callers put a value in quotes, as
        // "\"pack\"", when the bare word could also sit inside a longer one.
        return Server.Received.Any(request => request.Path == "game/syreza/" + path && request.Json.Contains(text));
    }

    private static bool SnackbarShows(string message)
    {
        return Object.FindObjectsOfType<Snackbar>().Any(snackbar => snackbar.GetMessage() == message);
    }

    private static string Upper(string key)
    {
        return Localization.Instance.GetUpperCaseString(key);
    }

    /// <summary>
    /// A returning player, so the first level does not open by itself.
    /// </summary>
    private void StartReturningPlayer()
    {
        StartGame();
        Assert.Equal("MainMenu", CurrentView);
        UserProperties.Instance.playerProgress.currentLevelInPack = 1;
    }

    private static void TapHint()
    {
        Object.FindObjectOfType<HintAmountController>().GetComponent<Button>().onClick.Invoke();
    }

    private static int[] HintsOnWords()
    {
        // These are the hint counts for the first two words of the level the tests open first.
        // Index 0 is GO and index 1 is UP.
        ParsedUsedHints used = UserProperties.Instance.playerProgress.ParsedUsedHintsOnLevel(0, 0, 2);
        return new[] { used.GetHintsForWordIndex(0), used.GetHintsForWordIndex(1) };
    }

    [Fact]
    public void AHintGoesToTheLeastHintedWordStillToFindAndWithNoneLeftTheStoreOpens()
    {
        StartReturningPlayer();
        WBGameController.Open(LevelManager.Instance, 0, 0);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Length == 4, 2f));
        // The count is set once the board is up, so the test has exactly three hints to spend.
        UserProperties.Instance.playerProgress.hints = 3;

        // A tie goes to the first word; GO found, UP takes the hint although both had one.
        TapHint();
        Assert.Equal(new[] { 1, 0 }, HintsOnWords());
        // UP now has fewer hints than GO, so this one goes to UP, leaving 1 and 1.
        TapHint();
        Swipe(Tile(0, 0), Tile(1, 0));
        Engine.Run(1f);
        TapHint();
        Assert.Equal(new[] { 1, 2 }, HintsOnWords());
        // Using three hints out of three leaves the counter at 0.
        Assert.Equal("0", Object.FindObjectOfType<HintAmountController>().GetComponentInChildren<Text>().text);

        // With none left, a tap opens the store rather than using a hint.
        TapHint();
        Engine.Run(0.5f);
        Assert.Equal("Store", CurrentView);
        Assert.True(Sent("events", "store_level"));
        // Only the three hints that were used reach the server. The tap that opened the store
        // sends none.
        Assert.Equal(3, Server.Received.Count(request => request.Path == "game/syreza/useHint"));
        // The store came up over the level, which is as it was when the player comes back.
        GameObject.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Board", CurrentView);
        // GO's two tiles are found and UP's two are not, so the store changed nothing on the
        // board.
        Assert.Equal(2, Object.FindObjectsOfType<TileController>().Count(t => !t.found));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CompletingAPackGrantsItsHintsThroughTheHintHelper()
    {
        StartReturningPlayer();
        SetBoard(0, 2, "GO", 2, 1, "GO");
        WBGameController.Open(LevelManager.Instance, 0, 2);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Length == 2, 2f));
        int hints = Hints;

        // The board has two tiles, so this one swipe solves the pack's last level and the pack
        // completes.
        Swipe(Tile(0, 0), Tile(1, 0));
        Assert.True(Engine.RunUntil(() => CurrentView == "PackComplete", 4f));
        // The pack grants five hints, the same number the toast shows.
        Assert.True(Engine.RunUntil(() => Hints == hints + 5, 1f));
        Assert.True(Sent("depositHints", "\"pack\""));
        Assert.True(SnackbarShows(string.Format(Upper("hint_purchase_toast"), 5)));
    }

    private static string AlertBody()
    {
        return AlertViewManagerNew.Instance.CurrentAlert.transform.Find("bodyText").GetComponent<Text>().text;
    }

    /// <summary>
    /// The device swings hard one way and the other and comes to rest.
    /// </summary>
    private static void Shake()
    {
        foreach (float x in new[] { 3f, -3f, 0f })
        {
            // y stays at -1, which is gravity on an upright device, so only x swings: right, then
            // left, then at rest.
            Input.acceleration = new Vector3(x, -1f, 0f);
            // Each reading lasts one frame.
            Engine.Step();
        }
        Engine.Run(1f);
    }

    [Fact]
    public void TheFirstShakeGrantsTenHintsAndTheNextOneEndsShakingForGood()
    {
        StartGame();
        Assert.True(Engine.RunUntil(() => CurrentView == "Board", 5f));
        int hints = Hints;

        Shake();
        Assert.Equal(Upper("you_seem_angry_1"), AlertBody());
        // A shake while the alert shows does nothing.
        Shake();
        // The ten hints come from the first shake, even though its alert is still open.
        Assert.True(Engine.RunUntil(() => Hints == hints + 10, 1f));
        // The counter's text catches up one frame after the hint count.
        Engine.Step();
        Assert.Equal((hints + 10).ToString(), Object.FindObjectOfType<HintAmountController>().GetComponentInChildren<Text>().text);
        // There is only one deposit because the shake during the alert granted nothing.
        Assert.Single(Server.Received, request => request.Path == "game/syreza/depositHints" && request.Json.Contains("\"shake\""));
        ((ChoiceAlertViewNew)AlertViewManagerNew.Instance.CurrentAlert).Confirm();
        Assert.False(AlertViewManagerNew.Instance.IsShowingAlert);

        // After the first shake, a shake shows one of the other three messages and grants nothing.
        Shake();
        Assert.Contains(AlertBody(), new[] { 2, 3, 4 }.Select(n => Upper("you_seem_angry_" + n)));
        ((ChoiceAlertViewNew)AlertViewManagerNew.Instance.CurrentAlert).Confirm();
        // Once that alert is confirmed, shaking shows nothing at all.
        Shake();
        Assert.False(AlertViewManagerNew.Instance.IsShowingAlert);
        Assert.Equal(hints + 10, Hints);
    }

    private static Transform VideoButton
    {
        get { return GameObject.Find("RewardedVideoButton").transform; }
    }

    private static void TapVideoButton()
    {
        VideoButton.Find("m_button").GetComponent<Button>().onClick.Invoke();
    }

    private static bool VideoButtonShows
    {
        get { return VideoButton.Find("m_button").gameObject.activeSelf; }
    }

    private static string Countdown
    {
        get { return VideoButton.Find("m_countdownText").GetComponent<Text>().text; }
    }

    private static void WatchVideo()
    {
        TapVideoButton();
        GameObject.Find("RewardedVideoAlert").GetComponent<ChoiceAlertView>().Confirm();
    }

    [Fact]
    public void TheFreeHintVideoGrantsTheRewardTheNetworkGivesAndCountsDownToTheNext()
    {
        MoPubStandIn.AdsFill = true;
        MoPubStandIn.RewardAmount = 3;
        StartReturningPlayer();
        Assert.True(Engine.RunUntil(() => VideoButtonShows, 1f));
        Assert.NotNull(GameObject.Find("Tooltip"));
        int hints = Hints;

        WatchVideo();
        Assert.Equal(new[] { "rewarded-hints" }, MoPubStandIn.Shown);
        // The grant follows the amount the network reports, which is 3 here.
        Assert.True(Engine.RunUntil(() => Hints == hints + 3, 1f));
        Assert.True(Sent("depositHints", "rewardedVideo"));
        Engine.Run(1.1f);
        // A thirty-minute wait starts at the reward, so after 1.1 seconds it reads about 29:58.
        Assert.Matches(@"^29:5\d$", Countdown);

        // A tap during the countdown only shows a snackbar and shows no second video.
        TapVideoButton();
        Engine.Step();
        Assert.True(SnackbarShows(Upper("free_hint_available_soon")));
        Assert.Single(MoPubStandIn.Shown);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The counts ObvoTec keeps for an interval, as an earlier session left them.
    /// </summary>
    private static void SavedAdInterval(string id, int impressionsToday, DateTime countedOn, DateTime lastImpression)
    {
        // Dates are written with DateTime.ToString(), in the current culture's format. The tick
        // counts start at zero.
        PlayerPrefs.SetString("adinterval_" + id, Newtonsoft.Json.JsonConvert.SerializeObject(new
        {
            tickCount = 0, sessionTickCount = 0, totalTickCount = 0, todayImpressionCount = impressionsToday,
            lastImpressionDateString = lastImpression.ToString(), todayImpressionCountDateString = countedOn.ToString()
        }));
    }

    [Fact]
    public void TheVideoButtonWaitsOutItsCountdownShowsWhereTheConfigSaysAndStopsAtTheDailyCap()
    {
        MoPubStandIn.AdsFill = true;
        // Two of today's three videos seen, the last one 28 minutes ago.
        SavedAdInterval("rewarded", 2, DateTime.Now, DateTime.Now.AddMinutes(-28));
        StartReturningPlayer();
        // The last video was 28 minutes into a 30-minute wait, so about two minutes remain and the
        // countdown reads 01:59 and down.
        Assert.True(Engine.RunUntil(() => Countdown.StartsWith("01:"), 2f));
        // The button hides while the puzzle view is up and comes back on going back.
        Object.FindObjectOfType<MainController>().FetchPuzzle();
        Assert.False(VideoButtonShows);
        NavigationManager.Instance.Pop();
        Assert.True(VideoButtonShows);

        // Up to 125 seconds is enough to cover the two minutes left.
        Assert.True(Engine.RunUntil(() => Countdown == "", 125f, 1f));
        WatchVideo();
        // Only this session's video is recorded. The earlier two came from the saved counts.
        Assert.Single(MoPubStandIn.Shown);
        // This was the third video of the day, which hits the cap, so the button stays hidden.
        Assert.False(VideoButtonShows);
    }

    private static void PlayLevel(int pack, int level)
    {
        NavigationManager.Instance.Pop();
        WBGameController.Open(LevelManager.Instance, pack, level);
        Engine.Run(0.1f);
    }

    [Fact]
    public void AnInterstitialShowsBetweenLevelsOnlyOnceItsTicksAndMinutesHavePassed()
    {
        MoPubStandIn.AdsFill = true;
        StartReturningPlayer();
        // Small boards: every second level start, three minutes apart. The first start only loads one.
        PlayLevel(0, 1);
        PlayLevel(0, 1);
        Assert.Empty(MoPubStandIn.Shown);
        PlayLevel(0, 1);
        Assert.Equal(new[] { "interstitial-small" }, MoPubStandIn.Shown);
        // The ticks come round again, but well under three minutes have passed, so nothing shows.
        PlayLevel(0, 1);
        PlayLevel(0, 1);
        Assert.Single(MoPubStandIn.Shown);
    }

    [Fact]
    public void InterstitialsStopAtTheDailyCapThatANewDayResets()
    {
        MoPubStandIn.AdsFill = true;
        // Large boards: at most two a day; yesterday's two do not count today.
        SavedAdInterval("large-boards", 2, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-1));
        StartReturningPlayer();
        for (int start = 0; start < 4; start++)
        {
            PlayLevel(1, 0);
        }
        // Yesterday's two are reset, so two can show today and the cap holds back the other
        // starts.
        Assert.Equal(new[] { "interstitial-large", "interstitial-large" }, MoPubStandIn.Shown);
    }
}
