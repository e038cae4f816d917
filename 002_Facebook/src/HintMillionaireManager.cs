/*
 * Drives a daily challenge button and four alerts. Start subscribes to ChallengeManager's
 * load-started and load-completed events: a load start sets the button to Loading or Disabled
 * depending on connectivity, and a load completion picks Disabled, ComeTomorrow or Timer. A click
 * opens the play alert when the current challenge is unfinished, the congratulations alert when it
 * is finished but no form was submitted today, and otherwise the come-tomorrow alert. Confirming
 * the congratulations alert refreshes the button and chains into the end alert. Alert shows, hides
 * and handled button presses are logged under five analytics event names.
 */
using Syreza;
using Fenlera;
using Spitfire;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class HintMillionaireManager : Singleton<HintMillionaireManager>
{
    // Constants
    public const string HINT_MILLIONAIRE_CONFIG_KEY = "HintMillionaire";

    // Inspector Variables
    [SerializeField]
    AlertViewNew m_hintMillionairePlayAlertPrefab;

    /// <summary>
    /// The four alert prefabs are assigned in the Inspector, and each one is shown only by its own
    /// Show method together with its own text.
    /// </summary>
    [SerializeField]
    AlertViewNew m_hintMillionaireComeTomorrowAlertPrefab;

    [SerializeField]
    AlertViewNew m_hintMillionaireCongratulationsAlertPrefab;

    [SerializeField]
    AlertViewNew m_hintMillionaireEndAlertPrefab;

    /// <summary>
    /// Must be assigned in the Inspector, because every load listener and every state refresh calls
    /// SetState on it.
    /// </summary>
    [SerializeField]
    HintMillionaireButton m_hintMillionaireButton;

    /// <summary>
    /// Main covers the play alert, Submit the congratulations alert, Follow the end alert and
    /// DayComplete the come-tomorrow alert; Button covers the click itself.
    /// </summary>
    readonly string ButtonEventName = "100MButton";
    readonly string MainEventName = "100MMain";
    readonly string SubmitEventName = "100MSubmit";
    readonly string FollowEventName = "100MFollow";
    readonly string DayCompleteEventName = "100MDayComplete";

    #region Unity Methods
    void Awake()
    {

    }

    void Start()
    {
        AddLoadStartListeners();
        AddLoadCompleteListerners();
    }
    #endregion

    #region Listeners
    void AddLoadStartListeners()
    {
        // Removing before adding leaves exactly one subscription however often this runs, so the
        // handler never fires twice for one event.
        ChallengeManager.Instance.OnChallengeDataLoadStarted -= OnChallengeLoadStarted;
        ChallengeManager.Instance.OnChallengeDataLoadStarted += OnChallengeLoadStarted;
    }

    void AddLoadCompleteListerners()
    {
        // Also called on every load start, so the remove-then-add matters here: without it, each
        // reload would add one more completion handler.
        ChallengeManager.Instance.OnChallengeDataLoadCompleted -= OnChallengeLoadCompleted;
        ChallengeManager.Instance.OnChallengeDataLoadCompleted += OnChallengeLoadCompleted;
    }

    void OnChallengeLoadStarted()
    {
        // Re-registers the completion handler before each load finishes, so the result of the load
        // is always picked up.
        AddLoadCompleteListerners();

        if(ConnectivityHelper.HasInternetConnection)
        {
            m_hintMillionaireButton.SetState(HintMillionaireButton.State.Loading);
        }
        else
        {
            m_hintMillionaireButton.SetState(HintMillionaireButton.State.Disabled);
        }
    }

    void OnChallengeLoadCompleted()
    {
        TryShowHintMillionaireButton();
    }
    #endregion

    #region HintMillionaire Button
    void TryShowHintMillionaireButton()
    {
        // A disabled challenge always gives Disabled, whatever the completion or submission state
        // is.
        if (!ChallengeManager.Instance.IsChallengeEnabled)
        {
            m_hintMillionaireButton.SetState(HintMillionaireButton.State.Disabled);
            return;
        }

        UpdateButtonState();
    }

    void UpdateButtonState()
    {
        // ComeTomorrow needs both conditions. If the challenge is completed but no form was
        // submitted today, or the challenge is not completed, the button shows Timer.
        if (ChallengeManager.Instance.HasCompletedCurrentChallenge() && HasSubmittedFormToday())
        {
            m_hintMillionaireButton.SetState(HintMillionaireButton.State.ComeTomorrow);
        }
        else
        {
            m_hintMillionaireButton.SetState(HintMillionaireButton.State.Timer);
        }
    }

    /// <summary>
    /// Both submission checks delegate to static methods on
    /// HintMillionaireCongratulationsAlertView.
    /// </summary>
    bool HasSubmittedFormToday()
    {
        return HintMillionaireCongratulationsAlertView.HasSubmittedFormToday();
    }

    bool HasSubmittedFormAtLeastOnce()
    {
        return HintMillionaireCongratulationsAlertView.HasSubmittedFormAtLeastOnce();
    }

    public void OnHintMillionaireButtonClick()
    {
        // Logged before any branch, so each press is counted whichever alert follows.
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, ButtonEventName, string.Empty, string.Empty);

        // The same two tests as UpdateButtonState: unfinished leads to the play alert; finished
        // and submitted today leads to come-tomorrow; finished but not submitted today leads to
        // congratulations.
        if (ChallengeManager.Instance.HasCompletedCurrentChallenge())
        {
            if (HasSubmittedFormToday())
            {
                ShowComeTomorrowAlert();
            }
            else
            {
                // A click passes no extra callbacks; the alert's own handlers still log the press
                // and refresh the button.
                ShowCongratulationsAlert(null, null);
            }
        }
        else
        {
            ShowPlayAlert();
        }
    }
    #endregion

    #region Play Alert
    public void ShowPlayAlert()
    {
        Localization localization = MasterCommanderBase.Instance.Localization;
        // Only the body goes through Regex.Unescape before upper-casing, so escape sequences such
        // as \n stored in the localized text become real characters; the title and the button use
        // GetUpperCaseString directly.
        MessageChoiceAlertData data = new MessageChoiceAlertData()
        {
            OnConfirm = PlayHintMillionaireGame,
            OnCancel = DontPlayHintMillionaireGame,
            OnHidden = PlayAlertHidden,
            titleText = localization.GetUpperCaseString("hint_millionaire_play_alert_title"),
            bodyText = Regex.Unescape(localization.GetString("hint_millionaire_play_alert_body")).ToUpper(),
            confirmButtonText = localization.GetUpperCaseString("play_game")
        };

        AlertViewManagerNew.Instance.Show(m_hintMillionairePlayAlertPrefab, data);

        VelronoEvents.LogEvent(VelronoEventType.GuiShown, MainEventName, string.Empty, string.Empty);
    }

    void PlayHintMillionaireGame()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainEventName, "PlayButton", string.Empty);

        // Hands ChallengeManager.Instance to LevelDataSource.Open after logging the play press.
        LevelDataSource.Open(ChallengeManager.Instance);
    }

    void DontPlayHintMillionaireGame()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainEventName, "CloseButton", string.Empty);

    }

    void PlayAlertHidden()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, MainEventName, string.Empty, string.Empty);
    }
    #endregion

    #region Congratulations Alert
    public void ShowCongratulationsAlert(Action onConfirm, Action onCancel)
    {
        Localization localization = MasterCommanderBase.Instance.Localization;
        // Either caller callback may be null; each one runs inside the alert's handler, after the
        // log entry and before the button refresh.
        MessageChoiceAlertData data = new MessageChoiceAlertData()
        {
            OnConfirm = () =>
            {
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SubmitEventName, "SubmitButton", string.Empty);

                // The caller's callback runs before UpdateButtonState, so any state it changes is
                // already visible to the refresh.
                if (onConfirm != null)
                {
                    onConfirm();
                }

                UpdateButtonState();
                // Only confirming chains into the end alert; cancelling just refreshes the button.
                ShowEndAlert();
            },
            OnCancel = () =>
            {
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, SubmitEventName, "CloseButton", string.Empty);

                if (onCancel != null)
                {
                    onCancel();
                }

                UpdateButtonState();
            },
            OnHidden = CongratulationsAlertHidden,
            titleText = localization.GetUpperCaseString("hint_millionaire_congratulations_alert_title"),
            bodyText = Regex.Unescape(localization.GetString("hint_millionaire_congratulations_alert_body")).ToUpper(),
            confirmButtonText = localization.GetUpperCaseString("done")
        };

        AlertViewManagerNew.Instance.Show(m_hintMillionaireCongratulationsAlertPrefab, data);

        VelronoEvents.LogEvent(VelronoEventType.GuiShown, SubmitEventName, string.Empty, string.Empty);
    }

    void CongratulationsAlertHidden()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, SubmitEventName, string.Empty, string.Empty);
    }
    #endregion

    #region Come Tomorrow Alert
    public void ShowComeTomorrowAlert()
    {
        Localization localization = MasterCommanderBase.Instance.Localization;
        // The okay, close and hide handlers only log under DayCompleteEventName; this alert
        // changes no state.
        MessageChoiceAlertData data = new MessageChoiceAlertData()
        {
            OnConfirm = ComeTomorrowOkayClick,
            OnCancel = ComeTomorrowCloseClick,
            OnHidden = ComeTomorrowHidden,
            titleText = localization.GetUpperCaseString("hint_millionaire_come_tomorrow_alert_title"),
            bodyText = Regex.Unescape(localization.GetString("hint_millionaire_come_tomorrow_alert_body")).ToUpper(),
            confirmButtonText = localization.GetUpperCaseString("done")
        };

        AlertViewManagerNew.Instance.Show(m_hintMillionaireComeTomorrowAlertPrefab, data);

        VelronoEvents.LogEvent(VelronoEventType.GuiShown, DayCompleteEventName, string.Empty, string.Empty);
    }

    void ComeTomorrowOkayClick()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, DayCompleteEventName, "OkayButton", string.Empty);
    }

    void ComeTomorrowCloseClick()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, DayCompleteEventName, "CloseButton", string.Empty);
    }

    void ComeTomorrowHidden()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, DayCompleteEventName, string.Empty, string.Empty);
    }
    #endregion

    #region End Alert
    public void ShowEndAlert()
    {
        Localization localization = MasterCommanderBase.Instance.Localization;
        MessageChoiceAlertData data = new MessageChoiceAlertData()
        {
            OnConfirm = null,
            OnCancel = EndAlertCloseClick,
            OnHidden = EndAlertHidden,
            titleText = localization.GetUpperCaseString("hint_millionaire_end_alert_title"),
            bodyText = Regex.Unescape(localization.GetString("hint_millionaire_end_alert_body")).ToUpper(),
            confirmButtonText = localization.GetUpperCaseString("done")
        };

        AlertViewManagerNew.Instance.Show(m_hintMillionaireEndAlertPrefab, data);

        VelronoEvents.LogEvent(VelronoEventType.GuiShown, FollowEventName, string.Empty, string.Empty);
    }

    void EndAlertCloseClick()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, FollowEventName, "CloseButton", string.Empty);
    }

    void EndAlertHidden()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, FollowEventName, string.Empty, string.Empty);
    }
    #endregion
}
