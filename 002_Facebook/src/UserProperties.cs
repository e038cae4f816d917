using Fenlera;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The player's settings and flags, kept as one JSON entry in PlayerPrefs. Loaded first by the
/// SystemLoader, since other systems read it.
/// </summary>
public class UserProperties : UserPropertiesBase<UserProperties>, ILoadableSystem
{
    private const string PrefsKey = "UserProperties";

    private bool m_loaded;

    public Settings settings { get; private set; }
    public PlayerProgress playerProgress { get; private set; }
    public bool HasEnabledNotifications { get; set; }
    public bool IsPayer { get; set; }
    public double GrossSpendUsd { get; set; }
    public bool IsOrganicInstall { get; set; }
    public bool TutorialDuringGameShown { get; set; }
    public bool TutorialWelcomeShown { get; set; }
    public bool TutorialMultipleWordsShown { get; set; }
    public bool TutorialHintsShown { get; set; }
    public bool TutorialHelpButtonShown { get; set; }
    public bool TutorialBrokenBoardShown { get; set; }

    private void Awake()
    {
        settings = new Settings();
        playerProgress = new PlayerProgress();
        SystemLoader.Instance.RegisterLoadable(this, "UserProperties");
    }

    public bool IsLoaded()
    {
        return m_loaded;
    }

    public void StartLoad()
    {
        JSONNode node = JSON.Parse(PlayerPrefs.GetString(PrefsKey, "{}"));
        settings = node["settings"].Count > 0 ? new Settings(node["settings"]) : new Settings();
        playerProgress = new PlayerProgress(node["progress"]);
        HasEnabledNotifications = node["notifications"].AsBool;
        IsPayer = node["payer"].AsBool;
        GrossSpendUsd = node["grossSpendUsd"].AsDouble;
        // Players are organic until an attribution says otherwise.
        IsOrganicInstall = !node["nonOrganic"].AsBool;
        TutorialDuringGameShown = node["tutorialDuringGame"].AsBool;
        TutorialWelcomeShown = node["tutorialWelcome"].AsBool;
        TutorialMultipleWordsShown = node["tutorialMultipleWords"].AsBool;
        TutorialHintsShown = node["tutorialHints"].AsBool;
        TutorialHelpButtonShown = node["tutorialHelpButton"].AsBool;
        TutorialBrokenBoardShown = node["tutorialBrokenBoard"].AsBool;
        m_loaded = true;
    }

    /// <summary>
    /// A player who has not finished the first level yet.
    /// </summary>
    public bool IsNewPlayer
    {
        get { return playerProgress.currentPack == 0 && playerProgress.currentLevelInPack == 0; }
    }

    /// <summary>
    /// Back to the first level of the first pack, with no hints used on any level. The hint
    /// balance is kept: it is the player's currency, not progress.
    /// </summary>
    public void ResetProgress()
    {
        int hints = playerProgress.hints;
        playerProgress = new PlayerProgress();
        playerProgress.hints = hints;
    }

    public ILoadableSystem[] GetDependencies()
    {
        return new ILoadableSystem[0];
    }

    public void Save()
    {
        var node = new JSONClass();
        node["settings"] = settings.JSON();
        node["progress"] = playerProgress.JSON();
        node["notifications"].AsBool = HasEnabledNotifications;
        node["payer"].AsBool = IsPayer;
        node["grossSpendUsd"].AsDouble = GrossSpendUsd;
        node["nonOrganic"].AsBool = !IsOrganicInstall;
        node["tutorialDuringGame"].AsBool = TutorialDuringGameShown;
        node["tutorialWelcome"].AsBool = TutorialWelcomeShown;
        node["tutorialMultipleWords"].AsBool = TutorialMultipleWordsShown;
        node["tutorialHints"].AsBool = TutorialHintsShown;
        node["tutorialHelpButton"].AsBool = TutorialHelpButtonShown;
        node["tutorialBrokenBoard"].AsBool = TutorialBrokenBoardShown;
        PlayerPrefs.SetString(PrefsKey, node.ToString());
        PlayerPrefs.Save();
    }
}
