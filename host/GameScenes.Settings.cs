using System.Reflection;
using Fenlera;
using Syreza;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The settings screen with its language view, and the tutorial parts that open during play
    /// when their conditions hold.
    /// </summary>
    /// <summary>
    /// Nothing in the game opens the settings screen yet; it is pushed as any screen is.
    /// </summary>
    public static WBViewController SettingsScreen { get; private set; }

    static void BuildSettings()
    {
        SettingsScreen = Screen("Settings", WBViewController.ScreenName.Settings, true, view =>
        {
            var settings = view.gameObject.AddComponent<SettingsController>();
            var panel = Build<CanvasGroup>("SettingsView", null, view.transform);
            settings.settingsView = panel.gameObject;
            settings.soundToggle = Build<Toggle>("SoundToggle", null, panel.transform);
            settings.soundToggle.onValueChanged.AddListener(on => settings.soundOn = on);
            var flag = Build<LanguageController>("Flag", controller => Wire(controller, "flag", controller.gameObject.AddComponent<Image>()), panel.transform);
            settings.flag = flag.gameObject;
            Tap("ResetProgressButton", panel.transform, settings.ResetProgress);
            Tap("RefillHintsButton", panel.transform, settings.RefillHints);
            Tap("MailSupportButton", panel.transform, settings.OpenMailSupportDialog);
            Tap("RateButton", panel.transform, settings.OpenRatePage);
            Tap("LanguageButton", panel.transform, settings.OpenLanguageView);

            settings.languageView = Build<WBViewController>("LanguageView", language =>
            {
                Wire(language, "m_screen", WBViewController.ScreenName.Language);
                Wire(language, "m_isModal", true);
                var controller = language.gameObject.AddComponent<SettingsLanguageController>();
                Wire(controller, "canvasGroup", language.GetComponent<CanvasGroup>());
                controller.flagDestinationTransform = flag.transform;
                foreach (LanguageType type in new[] { LanguageType.en, LanguageType.de })
                {
                    var choice = Build<LanguageFlag>(type + "Flag", languageFlag =>
                    {
                        languageFlag.language = type;
                        languageFlag.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("flags/" + type);
                        languageFlag.gameObject.AddComponent<Button>().onClick.AddListener(() => controller.SetLanguage(languageFlag));
                    }, language.transform);
                    Build<FlagItem>(type + "Item", item =>
                    {
                        item.value = type.ToString();
                        Wire(item, "languageController", flag);
                    }, language.transform, typeof(CanvasGroup), typeof(Image));
                }
            }, view.transform, typeof(CanvasGroup), typeof(Animation)).gameObject;
        });

        // The board's events open a tutorial part when its conditions hold, as the event assets'
        // listeners do.
        var board = Object.FindObjectOfType<BoardController>();
        var opener = ScriptableObject.CreateInstance<TutorialOpener>();
        OnEvent(board, "_onFirstLevelFirstPackLoaded", opener.OpenWelcomeTutorial, Condition("TutorialWelcomeShown", null, "false"));
        OnEvent(board, "_onMultipleWordBoardLoaded", opener.OpenMultipleWordsTutorial,
            Condition("TutorialMultipleWordsShown", null, "false"), Condition("CurrentView", "=", "Board"));
    }

    private static void Tap(string name, Transform parent, UnityEngine.Events.UnityAction action)
    {
        Build<Button>(name, button => button.onClick.AddListener(action), parent);
    }

    private static Condition Condition(string identifier, string operatr, string value)
    {
        var condition = ScriptableObject.CreateInstance<Condition>();
        Wire(condition, "m_identifier", identifier);
        Wire(condition, "m_operator", operatr);
        Wire(condition, "m_value", value);
        return condition;
    }

    private static void OnEvent(BoardController board, string field, System.Action open, params Condition[] conditions)
    {
        var gameEvent = (GameEvent)typeof(BoardController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
        gameEvent.OnRaised.AddListener(() =>
        {
            if (conditions.HaveBeenSatisfied()) open();
        });
    }
}
