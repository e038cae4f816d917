using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Fenlera;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests : GameStart
{
    [Fact]
    public void BootsBehindTheSplashSignsInAndShowsTheMainMenu()
    {
        StartGame();

        Assert.True(SystemLoader.Instance.IsInitialised());
        Assert.Null(GameObject.Find("SplashView"));
        Assert.Equal("MainMenu", NavigationManager.Instance.CurrentView.name);
        // The server time must agree with local time to within a minute.
        Assert.True(Math.Abs((Syreza.MasterCommanderBase.Instance.ServerLocalTime - DateTime.Now).TotalMinutes) < 1);
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/readDynamicLevelDatabase");
    }

    [Fact]
    public void ANarrowScreenGetsACanvasOfTheDefaultWidthAndTheScreensAspect()
    {
        // The canvas resizer needs a main camera in the scene.
        new GameObject("Main Camera", typeof(Camera));
        int width = Screen.width, height = Screen.height;
        // A 480×800 portrait screen is narrower than the default width allows.
        Screen.SetResolution(480, 800, true);
        try
        {
            var canvas = (RectTransform)new GameObject("Canvas", typeof(WorldSpaceCanvasResizer)).transform;
            Engine.Step();
            Assert.Equal(640f, canvas.sizeDelta.x);
            // The canvas keeps width 640 and takes the screen's aspect: 640 × 800 / 480 ≈ 1066.67,
            // checked to 2 decimals.
            Assert.Equal(640f * 800 / 480, canvas.sizeDelta.y, 2);
        }
        finally
        {
            // The resolution is restored in finally, so a failed assertion does not leave later
            // tests on 480×800.
            Screen.SetResolution(width, height, true);
        }
    }

    [Fact]
    public void APagedViewCountsItsPagesDownItsHeightAndASlowDragPastTheLastSnapsBackToIt()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(CameraController));
        var scroll = new GameObject("Pages", typeof(ScrollRect)).GetComponent<ScrollRect>();
        scroll.content = (RectTransform)new GameObject("Content").transform;
        // A 300-high content with 100-high pages gives pages 0 to 2, with page 2 at y = -200.
        scroll.content.sizeDelta = new Vector2(100f, 300f);
        scroll.horizontal = false;
        var view = scroll.gameObject.AddComponent<PagingScrollView>();
        view.pageSize = new Vector2(100f, 100f);
        // A handler is attached so the page-change event has a listener while paging.
        view.PageChanged += page => { };
        Engine.Step();
        view.GoToPage(2);
        Assert.Equal(2, view.currentPage);

        // 60 px in 0.4 s is slower than a swipe; the content is left 60 past the last page.
        view.PointerDown(null);
        // The wait gives real time between pointer down and up, so the drag is measured as slow.
        Thread.Sleep(400);
        Input.SetMouse(new Vector3(0f, -60f), false);
        scroll.content.localPosition = new Vector3(0f, -260f);
        view.PointerUp(null);
        Engine.Run(0.5f);
        Assert.Equal(2, view.currentPage);
        // A slow drag past the end snaps back to page 2 at -200 and does not move to another page.
        Assert.Equal(-200f, scroll.content.localPosition.y);
    }

    [Fact]
    public void AScreenshotSplashLoadedAfterTheFirstFrameShowsForHalfASecond()
    {
        var splashController = new GameObject("SplashController").AddComponent<SplashControllerBase>();
        splashController.splash = new GameObject("Splash").AddComponent<Image>();
        Engine.Step();
        // With no saved screenshot, the splash is hidden after the first frame.
        Assert.False(splashController.splash.gameObject.activeInHierarchy);

        // An empty file under this name is enough to make the splash load a screenshot.
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "splashScreenshot"), new byte[0]);
        splashController.StartCoroutine(splashController.LoadSplash(null));
        Assert.True(splashController.splash.gameObject.activeInHierarchy);
        Assert.NotNull(splashController.splash.sprite);
        Engine.Run(0.6f);
        // After 0.5 s the splash is destroyed; Unity's == null is true for a destroyed object.
        Assert.True(splashController.splash == null);
    }

    private class FakeSystem : MonoBehaviour, ILoadableSystem
    {
        /// <summary>
        /// The list is static and shared by every test, so the test that uses it clears it first.
        /// </summary>
        public static readonly List<string> Loaded = new List<string>();
        public ILoadableSystem[] dependencies = new ILoadableSystem[0];
        private bool m_loaded;

        public bool IsLoaded() { return m_loaded; }
        public void StartLoad() { Loaded.Add(name); m_loaded = true; }
        public ILoadableSystem[] GetDependencies() { return dependencies; }
    }

    [Fact]
    public void SystemLoaderStartsASystemOnlyAfterItsDependencies()
    {
        FakeSystem.Loaded.Clear();
        var last = new GameObject("last").AddComponent<FakeSystem>();
        var first = new GameObject("first").AddComponent<FakeSystem>();
        var middle = new GameObject("middle").AddComponent<FakeSystem>();
        last.dependencies = new ILoadableSystem[] { middle, first };
        middle.dependencies = new ILoadableSystem[] { first };
        // Systems register in reverse of their dependency order, so only the dependencies can make
        // first load first.
        foreach (var system in new[] { last, middle, first })
        {
            SystemLoader.Instance.RegisterLoadable(system, system.name);
        }
        // Registering alone loads nothing.
        Assert.False(SystemLoader.Instance.IsInitialised());

        SystemLoader.Instance.LoadSystems();
        Assert.True(Engine.RunUntil(() => SystemLoader.Instance.IsInitialised(), 1f));

        Assert.Equal(new[] { "first", "middle", "last" }, FakeSystem.Loaded);
    }

    [Fact]
    public void SignInSetsTheSessionReplaysQueuedEventsAndReadsStateAndSettings()
    {
        StartGame();
        Engine.Run(0.5f);

        var signIn = Server.Received.FindIndex(request => request.Path.StartsWith("user/"));
        var appStart = Server.Received.FindIndex(request => request.Path == "game/syreza/events");
        var state = Server.Received.FindIndex(request => request.Path == "game/syreza/state");
        // App start events and the state read both go out only after sign-in.
        Assert.True(signIn >= 0 && appStart > signIn && state > signIn);
        // The state request carries the signed-in user's id.
        Assert.True(Server.Received[state].UserId > 0);
        Assert.True(Spitfire.Common.HasProperty("DCIsEnabled"));
        // The sync indicator showed for the sign-in and hid on the state reply.
        Assert.False(GameObject.Find("ServerSyncIndicator").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ResumeSendsAppStartAndALanguageChangeReadsItsDynamicLevels()
    {
        StartGame();
        Engine.Run(0.5f);
        // Requests from start are cleared, so only those after resume and the language change are
        // counted.
        Server.Received.Clear();

        // A pause then resume sends app start again.
        Engine.Pause(true);
        Engine.Pause(false);
        Localization.Instance.SetLanguage("de");
        Engine.Run(0.5f);

        Assert.Contains(Server.Received, request => request.Path == "game/syreza/events");
        // Settings were read at sign-in, less than an hour ago.
        Assert.DoesNotContain(Server.Received, request => request.Path == "common/settings");
        // A language change reads the dynamic levels again, for the new language.
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/readDynamicLevelDatabase" && request.Json.Contains("\"de\""));
    }

    [Fact]
    public void ASecondStartFindsTheSavedPropertiesAndTheSameUser()
    {
        StartGame();
        long userId = Spitfire.UserMethods.Player.userId;
        UserProperties.Instance.settings.language = "de";
        UserProperties.Instance.playerProgress.currentPack = 2;
        UserProperties.Instance.Save();

        Restart();

        Assert.Equal("de", Localization.Instance.language.value);
        Assert.Equal(2, UserProperties.Instance.playerProgress.GetCurrentPack());
        // The second start signs in as the same user and does not make a new one.
        Assert.Equal(userId, Spitfire.UserMethods.Player.userId);
    }

    [Fact]
    public void AttendanceCountsDaysInARowAndReportsABrokenStreak()
    {
        UserBehaviour.UpdateUserAttendance();
        UserBehaviour.UpdateUserAttendance();
        // Two launches on the same day start no streak.
        Assert.False(PlayerPrefs.HasKey("playerprefs_DaysInARow"));

        PlayerPrefs.SetString("playerprefs_LastLaunchDate", DateTime.Today.AddDays(-1).ToShortDateString());
        UserBehaviour.UpdateUserAttendance();
        // A launch the day after the last one counts 1 day in a row.
        Assert.Equal(1, PlayerPrefs.GetInt("playerprefs_DaysInARow", 0));

        Fabric.Answers.Answers.Logged.Clear();
        PlayerPrefs.SetString("playerprefs_LastLaunchDate", DateTime.Today.AddDays(-3).ToShortDateString());
        UserBehaviour.UpdateUserAttendance();
        // A gap of three days sets the streak to 0 and reports it as Day_Streak.
        Assert.Equal(0, PlayerPrefs.GetInt("playerprefs_DaysInARow", -1));
        Assert.Contains(Fabric.Answers.Answers.Logged, logged => logged.Name == "Day_Streak");
    }

    [Fact]
    public void TheMainMenuOpensEachScreenAndBackAsksToQuit()
    {
        StartGame();
        var menu = Object.FindObjectOfType<MainController>();
        foreach (var button in new (System.Action press, string screen)[] {
            (menu.FetchPuzzle, "FetchPuzzle"), (menu.CreatePuzzle, "CreatePuzzle"),
            (menu.ShowInstructions, "Tutorial"), (menu.ShowStore, "Store") })
        {
            button.press();
            Engine.Step();
            Assert.Equal(button.screen, CurrentView);
            // Each screen is popped to come back to the main menu before the next button is
            // pressed.
            NavigationManager.Instance.Pop();
            Engine.Step();
        }
        Engine.Run(0.5f);
        // Opening the store sends a store_main event.
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/events" && request.Json.Contains("store_main"));
        Assert.True(UserProperties.Instance.TutorialHintsShown);

        // Escape on the main menu brings up a quit prompt; confirming it asks the engine to quit.
        Input.PressKey(KeyCode.Escape);
        Engine.Step();
        Engine.Step();
        Object.FindObjectOfType<Fenlera.ChoiceAlertView>().Confirm();
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Exceptions);
    }
}
