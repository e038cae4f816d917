using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Fenlera;
using GameServer;
using JalveLix;
using Newtonsoft.Json.Linq;
using Syreza;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : GameStart
{
    private static WBGameController Game
    {
        get { return Object.FindObjectOfType<WBGameController>(); }
    }

    private static AlertViewManagerNew Alerts
    {
        get { return AlertViewManagerNew.Instance; }
    }

    private static string Label(Component view, string field)
    {
        return view.transform.Find(field).GetComponent<Text>().text;
    }

    private static string[] GuiEvents()
    {
        // These are the bodies of GUI event posts. Tests match their fields by comma-delimited
        // text.
        return Server.Received.Where(request => request.Path == "game/syreza/events").Select(request => request.Json).ToArray();
    }


    private void StartOnFirstLevel()
    {
        StartGame();
        // Four tiles means the first level's board is fully laid out.
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 4, 5f));
    }

    private static void SolveFirstLevel()
    {
        // The two swipes find the first level's two words. The run between them lets the first
        // find play out.
        Swipe(Tile(0, 0), Tile(1, 0));
        Engine.Run(1f);
        Swipe(Tile(0, 1), Tile(1, 1));
    }

    /// <summary>
    /// A player the server's popup settings pick (by tag) for the notification opt-in.
    /// </summary>
    private void StartAsPlayerToAskForNotifications()
    {
        StartGame();
        // Tags are set after the first start, so the game restarts in order to start with them.
        Server.SetTags(Spitfire.UserMethods.Player.userId, "ask_notifications");
        Restart();
    }

    // ---- J29 Notifications ----

    [Fact]
    public void AfterALevelThePlayerIsAskedForNotificationsAndConfirmingRegistersThePushToken()
    {
        StartAsPlayerToAskForNotifications();
        Assert.True(Engine.RunUntil(() => CurrentView == "Board" && Object.FindObjectsOfType<TileController>().Length == 4, 5f));
        SolveFirstLevel();
        // The opt-in is asked after the level ends, not at start.
        Assert.True(Engine.RunUntil(() => Alerts.IsShowingAlert, 1f));
        var alert = (MessageChoiceAlertView)Alerts.CurrentAlert;
        Assert.Equal(Localization.Instance.GetUpperCaseString("notification_enable_alert_title"), Label(alert, "titleText"));

        alert.Confirm();
        Assert.True(UserProperties.Instance.HasEnabledNotifications);
        // The push service answers with the device's token.
        Engine.Run(0.5f);
        Assert.Contains(Server.Received, request => request.Path == "user/pushToken" && request.Json.Contains(Object.FindObjectOfType<FirebaseMessaging>().Token));
        Assert.Contains(GuiEvents(), json => json.Contains(",1,NotificationOptonPopup,"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADeclinedOptInIsOfferedAgainOnlyAfterItsRetryTime()
    {
        StartAsPlayerToAskForNotifications();
        NotificationController notifications = MasterCommander.Instance.NotificationController;
        notifications.AskUserToEnableNotifications();
        ((ChoiceAlertViewNew)Alerts.CurrentAlert).Cancel();
        // The step lets the cancel finish.
        Engine.Step();
        Assert.False(Alerts.IsShowingAlert);

        notifications.AskUserToEnableNotifications();
        // The opt-in was declined just now, so its retry time has not passed and nothing shows.
        Assert.False(Alerts.IsShowingAlert);

        // A day after it was declined.
        PlayerPrefs.SetString("AskToEnableNotificationsRetry", DateTime.Now.AddDays(-1).ToString());
        notifications.AskUserToEnableNotifications();
        Assert.True(Alerts.IsShowingAlert);
        // Showing the prompt again does not by itself opt the player in.
        Assert.False(UserProperties.Instance.HasEnabledNotifications);
    }

    [Fact]
    public void ADeclinedOptInWaitsItsRetryTimeThoughTheDevicesLocaleChanges()
    {
        StartAsPlayerToAskForNotifications();
        NotificationController notifications = MasterCommander.Instance.NotificationController;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The decline is saved while the culture is en-GB, which writes day, month and a
            // Gregorian year.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            notifications.AskUserToEnableNotifications();
            ((ChoiceAlertViewNew)Alerts.CurrentAlert).Cancel();
            Engine.Step();

            // The same day and month, but the year counts in the Buddhist era.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            // Read under th-TH, the same text names a year 543 years off in the Buddhist calendar.
            // The test holds that the wait still applies.
            notifications.AskUserToEnableNotifications();
            Assert.False(Alerts.IsShowingAlert);
        }
        finally
        {
            // CurrentCulture belongs to the thread, so it is restored for the tests that follow.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void WithoutARetryConfigTheOptInIsOfferedEachTime()
    {
        // Sent as JSON text, which takes the place of the shipped setting and its retry time.
        Server.SetSetting("AskToEnableNotifications", Newtonsoft.Json.JsonConvert.ToString("{ \"Popup\": { \"Enabled\": true } }"));
        StartGame();
        NotificationController notifications = MasterCommander.Instance.NotificationController;
        notifications.AskUserToEnableNotifications();
        Assert.True(Alerts.IsShowingAlert);
        ((ChoiceAlertViewNew)Alerts.CurrentAlert).Cancel();
        Engine.Step();

        // With no retry time in the setting, a cancel leaves no wait before the next ask.
        notifications.AskUserToEnableNotifications();
        Assert.True(Alerts.IsShowingAlert);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnlyAPushTokenThatDiffersFromTheSavedOneIsSent()
    {
        StartGame();
        var firebase = Object.FindObjectOfType<FirebaseMessaging>();
        firebase.TokenReceived("first");
        // The repeated "first" is dropped, while "second" differs and goes out.
        firebase.TokenReceived("first");
        firebase.TokenReceived("second");
        Engine.Run(0.5f);

        // The requests are compared in order, so a resent "first" would show up as an extra entry.
        Assert.Equal(new[] { "first", "second" }, Server.Received.Where(request => request.Path == "user/pushToken")
            .Select(request => JObject.Parse(request.Json).Value<string>("newToken")));
    }

    [Fact]
    public void AnOptedInPlayersPushTokenIsSentAtSignInOnlyOnceOverStarts()
    {
        StartGame();
        UserProperties.Instance.HasEnabledNotifications = true;
        // The flag is saved so the opt-in survives both restarts.
        UserProperties.Instance.Save();
        Restart();
        Engine.Run(0.5f);
        Restart();
        Engine.Run(0.5f);

        // There is one request over two starts because the second start finds that token already
        // sent.
        Assert.Single(Server.Received, request => request.Path == "user/pushToken");
    }

    [Fact]
    public void LeavingTheGameSchedulesTheChallengeReminderAfterQuietHoursForAnOptedInPlayer()
    {
        StartGame();
        // A player who has not opted in gets nothing scheduled on leaving.
        Assert.DoesNotContain("[Notifications]", Logged(() => Engine.Pause(true)));
        // The game is resumed so that the next pause is a fresh leave.
        Engine.Pause(false);

        UserProperties.Instance.HasEnabledNotifications = true;
        // Quiet hours from 22:00 to 11:00, over the reminder's 10:00.
        Spitfire.Common.ClientProperties["doNotDisturbEndHours"] = 11;
        string log = Logged(() => Engine.Pause(true));

        Assert.Contains("Scheduled \"Daily challenge\"", log);
        // The reminder moves to the end of quiet hours, which is tomorrow at 11:00, printed as
        // DateTime.ToString gives it.
        Assert.Contains("for " + DateTime.Today.AddDays(1).AddHours(11), log);
    }

    // ---- J30 Help center, terms, data ----

    [Fact]
    public void HelpAndTermsButtonsOpenTheirViewsAndOnlyTheOpenerForwardsItsEvents()
    {
        StartGame();
        GameObject header = GameObject.FindGameObjectWithTag("Header");
        GameObject stats = GameObject.Find("Stats");
        // These start as true so the asserts fail if the open event never fires.
        bool headerShown = true, statsShown = true;
        EventHandler<SelnoDexEventArgs> whileOpen = (sender, args) =>
        {
            if (args.Type == SelnoDexEventType.SelnoDexOpen) { headerShown = header.activeSelf; statsShown = stats.activeSelf; }
        };
        SelnoDex.OnInteraction += whileOpen;
        try
        {
            GameObject.Find("HelpCenterButton").GetComponent<Button>().onClick.Invoke();
            Assert.False(headerShown);
            Assert.False(statsShown);
        }
        finally
        {
            // OnInteraction is static, so the handler is removed even when an assert throws.
            SelnoDex.OnInteraction -= whileOpen;
        }
        // Closing the help view shows the header and stats again.
        Assert.True(header.activeSelf);
        Assert.True(stats.activeSelf);

        GameObject.Find("DataManagementButton").GetComponent<Button>().onClick.Invoke();
        GameObject.Find("HelpArticleButton").GetComponent<Button>().onClick.Invoke();
        SelnoDex.TermsOfService.HasBeenAccepted = true;
        try
        {
            GameObject.Find("TermsOfServiceButton").GetComponent<Button>().onClick.Invoke();
        }
        finally
        {
            // The flag is static, so it is put back even if the tap throws.
            SelnoDex.TermsOfService.HasBeenAccepted = false;
        }
        Engine.Run(0.5f);

        string[] events = GuiEvents();
        Assert.Equal(2, events.Count(json => json.Contains(",2,help_center,")));
        Assert.Equal(2, events.Count(json => json.Contains(",2,data_management,")));
        // The article button's own events are not forwarded. Only the opener's events reach the
        // server.
        Assert.DoesNotContain(events, json => json.Contains("article"));
        Assert.Contains(events, json => json.Contains(",2,terms_browser_page_from_button,open,"));
        Assert.Equal("DATA MANAGEMENT", Label(GameObject.Find("DataManagementButton").transform, "_buttonText"));
    }

    [Fact]
    public void TheHelpCentersWebClientRefusesACertificateWithAnUntrustedRoot()
    {
        using (RSA key = RSA.Create(2048))
        using (X509Certificate2 certificate = new CertificateRequest("CN=help.example.com", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
        using (var chain = new X509Chain())
        {
            Assert.False(chain.Build(certificate));
            // The callback is private, so it is found by reflection. The first argument, the
            // sender, is null.
            MethodInfo callback = typeof(VelleTro).GetMethod("CertificateValidationCallback", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.False((bool)callback.Invoke(new VelleTro(), new object[] { null, certificate, chain, SslPolicyErrors.RemoteCertificateChainErrors }));
        }
    }

    // ---- J31 Analytics ----

    [Fact]
    public void TheLoadTimeAndAFinishedLevelAreReportedAndTheFirstLoadAsAFreshInstall()
    {
        NewProcess();
        StartOnFirstLevel();
        // The log is cleared after the load so that only entries from the level remain.
        Fabric.Answers.Answers.Logged.Clear();
        SolveFirstLevel();
        Engine.Run(0.5f);

        Assert.Contains(Fabric.Answers.Answers.Logged, logged => logged.Method == "LogLevelEnd" && logged.Name == "Pack 0" && (bool?)logged.Attributes["success"] == true);
        Assert.Contains(Server.Received, request => request.Path == "events/custom" && request.Json.Contains("\"FreshInstallGameLoadTime\""));

        NewProcess();
        Restart();
        Engine.Run(0.5f);
        // The quotes keep this from matching inside "\"FreshInstallGameLoadTime\"", so this checks
        // the plain name.
        Assert.Contains(Server.Received, request => request.Path == "events/custom" && request.Json.Contains("\"GameLoadTime\""));
    }

    /// <summary>
    /// The load-time tracker's statics start over, as in a new process.
    /// </summary>
    private static void NewProcess()
    {
        // Restart leaves statics as they are, so the flag is cleared by reflection and the next
        // load counts as a first one.
        typeof(LoadTimeTracker).GetField("_loadComplete", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // ---- J32 Debug console ----

    private static void OpenConsole()
    {
        Object.FindObjectOfType<WBConsoleWindow>().ShowConsoleWindow(true);
        Press("CONSOLE");
    }

    private static void Press(string label)
    {
        // Labels must match the button text exactly, newlines included. A step lets the frame act
        // on the press.
        GUI.Press(label);
        Engine.Step();
    }

    [Fact]
    public void TheConsoleGivesHintsSolvesTheLevelSchedulesANotificationAndShares()
    {
        StartOnFirstLevel();
        int hints = UserProperties.Instance.playerProgress.hints;
        OpenConsole();
        Press("+10 HINTS");
        Press("SOLVE LEVEL");
        string log = Logged(() => Press("(30s)\nLOCAL\nNOTIFICATION"));
        Press("Share");
        // Level 1's board has nine tiles, so waiting for them shows the solve moved the game on.
        Assert.True(Engine.RunUntil(() => Game.CurrentLevelId == 1 && Object.FindObjectsOfType<TileController>().Length == 9, 4f));

        Assert.Equal(hints + 10, UserProperties.Instance.playerProgress.hints);
        // The console's grant is deposited with CONSOLE as its source.
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/depositHints" && request.Json.Contains("CONSOLE"));
        Assert.Contains("I came from the console!", log);
        Assert.Contains(Server.Received, request => request.Path == "share/createLink");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheConsoleOffersTheDateCheckOnlyWithLevelsUnlockedAndMinimizedShowsNoButtons()
    {
        StartGame();
        OpenConsole();
        try
        {
            Press("DateTime Check\nENABLED");
            // In Production the press leaves the bypass off.
            Assert.False(Syreza.Environment.GetBypassServerDateValidation());

            Press("UNLOCK\nALL\nLEVELS");
            // Unlocking all levels also switches to Development, where the same press turns the
            // date check off.
            Assert.Equal(EnvironmentType.Development, Syreza.Environment.Instance.Type);
            Press("DateTime Check\nENABLED");
            Assert.True(Syreza.Environment.GetBypassServerDateValidation());
            Press("LOCK\nALL\nLEVELS");
            Assert.Equal(EnvironmentType.Production, Syreza.Environment.Instance.Type);
        }
        finally
        {
            // Environment is static, so it is put back to Production even if an assert fails.
            Syreza.Environment.Instance.Type = EnvironmentType.Production;
        }

        Press("MINIMIZE");
        // Once minimized, the console draws no buttons, so this press deposits nothing.
        Press("+10 HINTS");
        Engine.Run(0.5f);
        Assert.DoesNotContain(Server.Received, request => request.Path == "game/syreza/depositHints");
    }

    // ---- J33 Alerts, snackbars, shade ----

    private static T AlertPrefab<T>() where T : AlertViewNew
    {
        var prefab = new GameObject("TestAlert");
        // The object is made inactive before the component is added, so Unity holds back the
        // template's Awake.
        prefab.SetActive(false);
        return prefab.AddComponent<T>();
    }

    [Fact]
    public void AlertsShowOneAtATimeAndEachButtonRunsItsCall()
    {
        StartGame();
        string calls = "";
        Alerts.Show(AlertPrefab<MessageChoiceAlertView>(), new MessageChoiceAlertData
        {
            titleText = "FIRST", OnConfirm = () => calls += "confirm ", OnCancel = () => calls += "cancel ", OnHidden = () => calls += "hidden ",
        });
        Alerts.Show(AlertPrefab<TwoChoiceAlertView>(), new TwoChoiceAlertData
        {
            titleText = "SECOND", SecondConfirmButtonText = "MORE", OnSecondConfirm = () => calls += "second ", OnHidden = () => calls += "hidden2",
        });
        Assert.Equal("FIRST", Label(Alerts.CurrentAlert, "titleText"));
        // Only one alert is active under the Alerts root while the second waits.
        Assert.Single(GameObject.Find("Alerts").transform.Cast<Transform>(), alert => alert.gameObject.activeSelf);

        ((ChoiceAlertViewNew)Alerts.CurrentAlert).Confirm();
        var second = (TwoChoiceAlertView)Alerts.CurrentAlert;
        Assert.Equal("SECOND", Label(second, "titleText"));
        // No text for the first button hides it; the second button shows its own.
        Assert.False(second.transform.Find("_primaryItem").gameObject.activeSelf);
        Assert.Equal("MORE", Label(second, "secondConfirmButtonText"));

        second.SecondaryConfirm();
        // Unity destroys objects at the end of the frame, so a step comes before the calls and
        // children are checked.
        Engine.Step();
        // Each alert's own call runs before its OnHidden, and the second alert shows only after
        // the first has hidden.
        Assert.Equal("confirm hidden second hidden2", calls);
        Assert.False(Alerts.IsShowingAlert);
        Assert.Equal(0, GameObject.Find("Alerts").transform.childCount);
    }

    [Fact]
    public void ATapOnTheShadeClosesTheAlertFirstAndThenTheModal()
    {
        StartOnFirstLevel();
        // The pack's last level, solved: the pack-completed screen opens over the board.
        WBGameController.Open(LevelManager.Instance, 0, 2);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TileController>().Length == 9, 2f));
        Game.LevelCompleted();
        Assert.True(Engine.RunUntil(() => CurrentView == "PackComplete", 3f));
        Alerts.Show(AlertPrefab<MessageChoiceAlertView>(), new MessageChoiceAlertData { titleText = "ALERT" });
        GameObject shade = GameObject.Find("Shade");

        // The first tap goes to the alert on top, and the modal beneath stays.
        shade.GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.4f);
        Assert.False(Alerts.IsShowingAlert);
        Assert.Equal("PackComplete", CurrentView);
        // The shade stays because the modal is still open.
        Assert.True(shade.activeSelf);

        shade.GetComponent<Button>().onClick.Invoke();
        // The second tap closes the modal at once, and the shade fades after.
        Assert.Equal("Board", CurrentView);
        Assert.True(Engine.RunUntil(() => !shade.activeSelf, 0.4f));
    }

    [Fact]
    public void SnackbarsHoldThreeSecondsInTurnAndARepeatedMessageIsDropped()
    {
        StartGame();
        Transform snackbars = GameObject.Find("Snackbars").transform;
        Func<int> queued = () => snackbars.Cast<Transform>().Count(child => child.GetComponent<Snackbar>() != null);
        SnackbarHelper.ShowNewHintsEarned(5);
        // A message already queued is dropped, so only two wait.
        SnackbarHelper.ShowNewHintsEarned(5);
        SnackbarHelper.ShowGenericError();
        Assert.Equal(2, queued());
        Snackbar first = Object.FindObjectsOfType<Snackbar>().Single();
        Assert.Equal(string.Format(Localization.Instance.GetUpperCaseString("hint_purchase_toast"), 5), first.GetMessage());

        // At 2.9 seconds the first is still shown, and it gives way by 3.1.
        Engine.Run(2.9f);
        Assert.Same(first, Object.FindObjectsOfType<Snackbar>().Single());
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<Snackbar>().Single() != first, 0.2f));
        // Instantiated objects take the prefab's name with a suffix, hence StartsWith.
        Assert.StartsWith("snackbarErrorPrefab", Object.FindObjectsOfType<Snackbar>().Single().name);
        Assert.Equal(1, queued());
    }

    [Fact]
    public void TheOldAlertManagerShowsTheNextAlertWhenTheFirstCloses()
    {
        StartGame();
        // Escape opens the quit alert, and two steps let it appear.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Engine.Step();
        // Asked for while the quit alert shows, the video alert waits behind it.
        AdManager.Instance.ShowRewardedVideoAlert();
        Assert.NotNull(GameObject.Find("QuitAlertView"));
        Assert.Null(GameObject.Find("RewardedVideoAlert"));

        GameObject.Find("QuitAlertView").GetComponent<ChoiceAlertView>().Cancel();
        // Cancel closes the quit alert without quitting, and the queued alert shows next.
        Assert.False(Engine.QuitRequested);
        Assert.Null(GameObject.Find("QuitAlertView"));
        Assert.NotNull(GameObject.Find("RewardedVideoAlert"));
    }
}
