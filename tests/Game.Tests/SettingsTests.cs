using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Linq;
using Fenlera;
using GameServer;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test runs against a freshly started game through GameStart, so state changed here has to
/// survive Restart to count as saved.
/// </summary>
public class SettingsTests : GameStart
{
    public SettingsTests()
    {
        // A new player, who has seen no tutorial part.
        PlayerPrefs.DeleteKey("UserProperties");
    }

    private static T Part<T>(string name) where T : Component
    {
        // GameObject.Find sees only active objects, so a part that is hidden makes this throw.
        return GameObject.Find(name).GetComponent<T>();
    }

    private static void Press(string name)
    {
        Part<Button>(name).onClick.Invoke();
    }

    private static void OpenSettings()
    {
        NavigationManager.Instance.Push(GameScenes.SettingsScreen);
        // One frame lets the pushed screen build its buttons before a test looks them up.
        Engine.Step();
    }


    [Fact]
    public void SettingsSwitchSoundAddHintsAndResetProgressAndKeepThemAfterARestart()
    {
        StartGame();
        UserProperties.Instance.playerProgress.currentLevelInPack = 2;
        UserProperties.Instance.playerProgress.hints = 3;
        OpenSettings();
        var sound = Part<Toggle>("SoundToggle");
        Assert.True(sound.isOn);

        // The toggle is flipped through its pointer handler, as a tap would, and not by setting
        // isOn, so the sound setting takes its click path.
        sound.OnPointerClick(null);
        Press("RefillHintsButton");
        Press("ResetProgressButton");
        Assert.Equal(0f, AudioListener.volume);
        // 3 hints set above plus the 100 the refill adds make 103.
        Assert.Equal(103, UserProperties.Instance.playerProgress.hints);
        // Progress was set to level 2 above, so the reset is what turns the player new again.
        Assert.True(UserProperties.Instance.IsNewPlayer);
        // On the Facebook canvas mail support opens nothing; rating opens the store page.
        string log = Logged(() => { Press("MailSupportButton"); Press("RateButton"); });
        // Only OpenURL lines are compared, so other log output from the two presses does not
        // matter.
        Assert.Equal(new[] { "[Log] Application.OpenURL: market://details?id=se.meldenix.wordbrain" },
            log.Split('\n').Select(line => line.Trim()).Where(line => line.Contains("OpenURL")));
        Assert.Equal("Settings", CurrentView);

        // The sound, hint and progress values are checked again after Restart to show they were
        // saved and not just held in memory.
        Restart();
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(103, UserProperties.Instance.playerProgress.hints);
        Assert.True(UserProperties.Instance.IsNewPlayer);
        OpenSettings();
        Assert.False(Part<Toggle>("SoundToggle").isOn);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFlagPickedInSettingsSwitchesTheLanguageAndFliesToTheSettingsFlag()
    {
        StartGame();
        OpenSettings();
        Press("LanguageButton");
        var languageView = Part<CanvasGroup>("LanguageView");
        Assert.Equal("LanguageView", CurrentView);
        // The language view is fully faded in and takes input, while the settings view below it
        // stops taking input.
        Assert.True(languageView.alpha == 1f && languageView.blocksRaycasts);
        Assert.False(Part<CanvasGroup>("SettingsView").interactable);
        // The flags fade in over time; up to 1 s is allowed for all of them to reach full alpha.
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<FlagItem>().All(item => item.GetComponent<CanvasGroup>().alpha == 1f), 1f));
        // Every language offered ships a strings file with every key the English one has.
        Func<LanguageType, string[]> keys = type => XDocument.Parse(Resources.Load<TextAsset>("lang/" + type + "/strings").text)
            .Root.Elements().Select(element => (string)element.Attribute("name")).OrderBy(key => key).ToArray();
        // Keys are sorted before comparing, so the order of entries in a file does not matter, but
        // a missing or extra key does.
        Assert.All(Object.FindObjectsOfType<LanguageFlag>(), offered => Assert.Equal(keys(LanguageType.en), keys(offered.language)));

        Press("deFlag");
        Image flag = Part<Image>("Flag");
        Assert.Equal("de", UserProperties.Instance.settings.language);
        // The language is saved at once, but the settings flag keeps the old sprite until the
        // flying flag lands.
        Assert.Equal("en", flag.sprite.name);
        // TempFlag is the copy that flies, and it is gone once it has landed.
        Assert.True(Engine.RunUntil(() => GameObject.Find("TempFlag") == null, 3f));
        Assert.Equal("Settings", CurrentView);
        Assert.Equal("de", flag.sprite.name);
        Assert.True(Part<CanvasGroup>("SettingsView").interactable);

        NavigationManager.Instance.Pop();
        Object.FindObjectOfType<MainController>().ShowInstructions();
        // The tutorial reads the German strings, which are shown in upper case.
        Assert.StartsWith("FINDE DIE VERSTECKTEN WÖRTER", Part<Text>("tutorial_welcome").text);
        Object.FindObjectOfType<TutorialController>().Next();
        Assert.StartsWith("DIESES RÄTSEL VERSTECKT", Part<Text>("tutorial_multiple_words").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFlagItemChosenFliesToTheSettingsFlagAndSetsItsLanguageWhenItLands()
    {
        StartGame();
        Localization.Instance.SetLanguage("de");
        OpenSettings();
        Press("LanguageButton");
        Engine.Step();
        var item = Part<FlagItem>("enItem");
        Transform home = item.transform.parent;

        // Calling LanguageSelected directly skips the press, so only the flight and landing are
        // tested.
        Object.FindObjectOfType<SettingsController>().LanguageSelected("en", item);
        Assert.Equal("Settings", CurrentView);
        Assert.True(Part<CanvasGroup>("SettingsView").interactable);
        // While it flies, the chosen item is moved under the settings flag's parent.
        Assert.Same(Part<Image>("Flag").transform.parent, item.transform.parent);
        // The language does not change until the item lands.
        Assert.Equal("de", Localization.Instance.language.value);

        Assert.True(Engine.RunUntil(() => Localization.Instance.language.value == "en", 1f));
        // After landing, the item goes back under the parent it started in.
        Assert.Same(home, item.transform.parent);
        Assert.Equal("en", Part<Image>("Flag").sprite.name);
        NavigationManager.Instance.Pop();
        Object.FindObjectOfType<MainController>().ShowInstructions();
        Assert.StartsWith("FIND THE HIDDEN WORDS", Part<Text>("tutorial_welcome").text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALanguageWithoutStringsKeepsTheTextItHadAndReportsTheMissingFile()
    {
        StartGame();
        // Greek ships no strings, and its labels are never upper-cased.
        Localization.Instance.SetLanguage("el");
        // One frame is allowed for the failed load to be reported.
        Engine.Step();
        Assert.Equal("el", UserProperties.Instance.settings.language);
        // The failed load is sent to the server as an event naming the missing file.
        Assert.Contains(Server.Received, request => request.Path == "game/syreza/events" && request.Json.Contains("localisation_null_textasset_lang/el/strings"));
        Object.FindObjectOfType<MainController>().ShowInstructions();
        // The welcome text stays the English text in its stored case, not the upper-case form.
        Assert.StartsWith("Find the hidden words", Part<Text>("tutorial_welcome").text);
    }

    private static string Page()
    {
        // Single throws unless exactly one localized text is on screen, which is what shows one
        // page at a time.
        return Object.FindObjectsOfType<LocalizedString>().Single().key;
    }

    [Fact]
    public void TheWholeTutorialShowsEveryPartAPageAtATimeAndMarksThemAllShown()
    {
        StartGame();
        Object.FindObjectOfType<MainController>().ShowInstructions();
        var pages = new System.Collections.Generic.List<string>();
        while (CurrentView == "Tutorial")
        {
            pages.Add(Page());
            Object.FindObjectOfType<TutorialController>().Next();
        }
        Assert.Equal(new[] { "tutorial_welcome", "tutorial_multiple_words", "tutorial_hints", "tutorial_help_button", "tutorial_board_broken" }, pages);
        Assert.Equal("MainMenu", CurrentView);

        // The shown flags are checked after Restart, so they must have been saved.
        Restart();
        UserProperties shown = UserProperties.Instance;
        Assert.True(shown.TutorialWelcomeShown && shown.TutorialMultipleWordsShown && shown.TutorialHintsShown
            && shown.TutorialHelpButtonShown && shown.TutorialBrokenBoardShown);
    }

    [Fact]
    public void BoardsOpenTheWelcomeAndMultipleWordsPartsOnceEachAndNeverOverAnotherPart()
    {
        StartGame();
        // The first board opens the tutorial by itself, within 5 s.
        Assert.True(Engine.RunUntil(() => CurrentView == "Tutorial", 5f));
        // The first board hides two words too, but the welcome part is on top.
        Assert.Equal("tutorial_welcome", Page());
        // The multiple-words part is not marked shown when it was held back behind the welcome
        // part.
        Assert.False(UserProperties.Instance.TutorialMultipleWordsShown);
        Object.FindObjectOfType<TutorialController>().Next();
        Assert.Equal("Board", CurrentView);

        // Leaving the first board and opening this one shows the multiple-words part that was held
        // back.
        NavigationManager.Instance.Pop();
        WBGameController.Open(LevelManager.Instance, 0, 1);
        Assert.True(Engine.RunUntil(() => CurrentView == "Tutorial", 2f));
        Assert.Equal("tutorial_multiple_words", Page());

        // Two pops close the tutorial and then the board.
        NavigationManager.Instance.Pop();
        NavigationManager.Instance.Pop();
        // Reopening the first board brings up no part, because both parts have been shown.
        WBGameController.Open(LevelManager.Instance, 0, 0);
        Engine.Run(1.5f);
        Assert.Equal("Board", CurrentView);
    }

    private static bool Enabled(string json)
    {
        return JsonConvert.DeserializeObject<EnableConfig>(json).IsEnabledAndHasMetConditions;
    }

    [Fact]
    public void AConfigNeedsAllItsConditionsOrOneWholeGroupAndUnknownConditionsFail()
    {
        StartGame();
        // With 5 hints, fewHints holds (5 < 10). A new player is no payer, and this build runs on
        // facebook, so onWeb holds.
        UserProperties.Instance.playerProgress.hints = 5;
        const string fewHints = "{ 'Identifier': 'HintBalance', 'Operator': '<', 'Value': 10 }";
        const string payer = "{ 'Identifier': 'IsPayer', 'Value': true }";
        const string onWeb = "{ 'Identifier': 'PlatformIs', 'Value': 'facebook' }";

        Assert.True(Enabled("{ 'Enabled': true }"));
        // A disabled config stays off even when all its conditions hold.
        Assert.False(Enabled("{ 'Enabled': false, 'Conditions': [" + fewHints + "] }"));
        Assert.True(Enabled("{ 'Enabled': true, 'Conditions': [" + fewHints + ", " + onWeb + "] }"));
        // One failing plain condition turns the whole config off.
        Assert.False(Enabled("{ 'Enabled': true, 'Conditions': [" + fewHints + ", " + payer + "] }"));
        // A group list passes when any one group has all its conditions met.
        Assert.True(Enabled("{ 'Enabled': true, 'ConditionGroup': [{ 'Conditions': [" + payer + "] }, { 'Conditions': [" + fewHints + "] }] }"));
        // The second group fails on payer, so no group is whole.
        Assert.False(Enabled("{ 'Enabled': true, 'ConditionGroup': [{ 'Conditions': [" + payer + "] }, { 'Conditions': [" + fewHints + ", " + payer + "] }] }"));
        // Plain conditions, when given, are the only ones read.
        Assert.False(Enabled("{ 'Enabled': true, 'Conditions': [" + payer + "], 'ConditionGroup': [{ 'Conditions': [" + fewHints + "] }] }"));
        // An identifier no condition answers to counts as false, not as passed.
        Assert.False(Enabled("{ 'Enabled': true, 'Conditions': [{ 'Identifier': 'NoSuchCondition', 'Value': true }] }"));
        // An operator that is not known fails the condition too.
        Assert.False(Enabled("{ 'Enabled': true, 'Conditions': [{ 'Identifier': 'HintBalance', 'Operator': '~', 'Value': 10 }] }"));
    }

    [Fact]
    public void ConditionsAreFoundThoughAGameAssemblyHasATypeThatFailsToLoad()
    {
        // A plugin's type whose base type is in a library the build left out.
        var missing = new PersistedAssemblyBuilder(new AssemblyName("MissingPlugin"), typeof(object).Assembly);
        TypeBuilder pluginBase = missing.DefineDynamicModule("MissingPlugin").DefineType("PluginBase", TypeAttributes.Public);
        pluginBase.CreateType();
        // missing is never saved or loaded, so nothing can resolve PluginView's base type.
        var plugin = new PersistedAssemblyBuilder(new AssemblyName("Assembly-CSharp-firstpass"), typeof(object).Assembly);
        plugin.DefineDynamicModule("Assembly-CSharp-firstpass").DefineType("PluginView", TypeAttributes.Public, pluginBase).CreateType();
        var image = new MemoryStream();
        plugin.Save(image);
        // Loading the image succeeds, but asking it for its types fails on PluginView.
        Assembly.Load(image.ToArray());
        // The registry scans on its next lookup, as in a new process.
        typeof(ConditionRegistry).GetField("s_initialised", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

        StartGame();
        Assert.True(Enabled("{ 'Enabled': true, 'Conditions': [{ 'Identifier': 'PlatformIs', 'Value': 'facebook' }] }"));
    }

    private static T Asset<T>(params (string field, object value)[] fields) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        foreach (var (field, value) in fields)
        {
            GameScenes.Wire(asset, field, value);
        }
        return asset;
    }

    [Fact]
    public void SettingValuesPreferTheServersSettingsAndAConditionalTextFollowsItsConditions()
    {
        StartGame();
        // The server's settings arrive after start; the test waits up to 1 s for them.
        Assert.True(Engine.RunUntil(() => Spitfire.Common.HasProperty("DCMinPack"), 1f));
        // The server's DCMinPack of 2 wins over the asset's own 7.
        Assert.Equal(2, Asset<SettingIntValue>(("_settingName", "DCMinPack"), ("_value", 7)).Get());
        // A setting the server lacks falls back to the asset's value.
        Assert.Equal(7, Asset<SettingIntValue>(("_settingName", "NoSuchSetting"), ("_value", 7)).Get());
        // DCIsEnabled reads true from the server, though this asset sets no value of its own.
        Assert.True(Asset<SettingBoolValue>(("_settingName", "DCIsEnabled")).Get());

        var text = Asset<ConditionalStringVariable>(
            ("_satisfiedString", Asset<LocalizedStringValue>(("_value", "tutorial_hints"))),
            ("_unsatisfiedString", Asset<StringValue>(("_value", "-"))),
            ("_conditions", new System.Collections.Generic.List<Condition> {
                Asset<Condition>(("m_identifier", "HintBalance"), ("m_operator", ">"), ("m_value", "0")) }));
        var label = new GameObject("Label", typeof(Text));
        // The label stays inactive while it is wired, so the text is first worked out on enable,
        // with 0 hints.
        label.SetActive(false);
        GameScenes.Wire(label.AddComponent<TextSetter>(), "_value", text);
        UserProperties.Instance.playerProgress.hints = 0;
        label.SetActive(true);
        Assert.Equal("-", label.GetComponent<Text>().text);

        UserProperties.Instance.playerProgress.hints = 1;
        // The text is only worked out again on enable, so the label is turned off and on after
        // hints change.
        label.SetActive(false);
        label.SetActive(true);
        // With 1 hint the condition hint > 0 holds, and the localized key is shown in upper case.
        Assert.Equal("STUCK? A HINT REVEALS THE NEXT LETTER OF A WORD.", label.GetComponent<Text>().text);
    }
}
