/*
 * Drives the campaign entry button and its alerts from ChallengeManager's state. A load start sets
 * the button to Loading or Disabled, depending on connectivity. A completed load, or the main view
 * about to show, works out the button state from local data, the collection and start dates,
 * completion and the stamp count. Click handlers log analytics events and then open the play,
 * form, come-back or countdown alert, or run the animation that turns stamps into hints. The
 * static campaign identifier and the event keys built from it are shared with other classes and
 * rewritten on every completed load.
 */
using UnityEngine;
using DG.Tweening;
using Fenlera;
using System;
using Syreza;
using Spitfire;

public class CampaignManager : Singleton<CampaignManager>
{
    #region Editor defined
    [SerializeField] private ThemeModel m_defaultTheme;
    [SerializeField] private AlertViewNew m_campaignGenericAlertPrefab;
    [SerializeField] private AlertViewNew m_campaignComeBackAlertPrefab;
    [SerializeField] private AlertViewNew m_campaignCountdownAlertPrefab;
    /// <summary>
    /// When set, the countdown and come-back clicks, and the daily-completed flow, show the form
    /// alert first unless it was submitted today.
    /// </summary>
    [SerializeField] private bool m_showFormAlert;
    [SerializeField] private AlertViewNew m_campaignFormAlertPrefab;
    [SerializeField] private CampaignMainButton m_campaignMainButton;
    /// <summary>
    /// Its show and hide events drive the main button, and its transform parents the collect
    /// animation.
    /// </summary>
    [SerializeField] private WBViewController m_mainViewController;
    /// <summary>
    /// Spawned on each collect click and sent toward m_collectAnimationTarget's position.
    /// </summary>
    [SerializeField] private CampaignCollectAnimation m_collectAnimationPrefab;
    [SerializeField] private Transform m_collectAnimationTarget;
    #endregion

    // Cache
    public static string CampaignIdentifier;
    /// <summary>
    /// Stays null until the first completed load, so CampaignTheme() falls back to m_defaultTheme
    /// until then.
    /// </summary>
    private ThemeModel m_campaignTheme;

    #region VelronoKeys
    /// <summary>
    /// CampaignIdentifier is still null when these initialise, and C# concatenation treats null as
    /// empty, so until a load completes the keys are just the suffixes, such as "_MainButton".
    /// </summary>
    public static string MainButtonEvent = CampaignIdentifier + "_MainButton";
    public static string IntroAlertEvent = CampaignIdentifier + "_IntroAlert";
    public static string FormEvent = CampaignIdentifier + "_FormAlert";
    public static string ComeBackAlertEvent = CampaignIdentifier + "_ComeBackAlert";
    #endregion

    #region Unity methods
    private void Awake () {
        if(m_showFormAlert) {
        }
    }

    private void Start () {
        m_mainViewController.OnWillShow += OnViewWillShow;
        m_mainViewController.OnWillHide += OnViewWillHide;
        AddLoadStartListeners();
        AddLoadCompleteListerners();
    }
    #endregion

    /// <summary>
    /// Removing the handler before adding it keeps a single subscription, even though this is
    /// called again from several places.
    /// </summary>
    private void AddLoadStartListeners() {
        ChallengeManager.Instance.OnChallengeDataLoadStarted -= OnChallengeLoadStarted;
        ChallengeManager.Instance.OnChallengeDataLoadStarted += OnChallengeLoadStarted;
    }

    /// <summary>
    /// Called from Start and again on every load start, so the -= guard stops
    /// OnChallengeLoadCompleted from running several times per load.
    /// </summary>
    private void AddLoadCompleteListerners() {
        ChallengeManager.Instance.OnChallengeDataLoadCompleted -= OnChallengeLoadCompleted;
        ChallengeManager.Instance.OnChallengeDataLoadCompleted += OnChallengeLoadCompleted;
    }

    #region Private Events
    private void OnViewWillShow () {
        TryShowMainButton();
    }

    private void OnViewWillHide () {
        // Hide() is only called when the button is actually active in the scene.
        if(m_campaignMainButton.gameObject.activeInHierarchy) {
            m_campaignMainButton.Hide();
        }
    }

    private void OnChallengeLoadStarted () {
        // Add load completed listener so we know when loading finishes
        AddLoadCompleteListerners();
        // If it has internet, set the button to be in "loading" mode
        if (ConnectivityHelper.HasInternetConnection) {
            m_campaignMainButton.SetState(CampaignMainButton.State.Loading);
            
        } else {
            // Disable Campaign button
            m_campaignMainButton.SetState(CampaignMainButton.State.Disabled);
        }
    }

    private void OnChallengeLoadCompleted ()
    {
        // The identifier must be set before the event keys below are rebuilt from it, and before
        // TryShowMainButton, which reads ChallengeManager data.
        CampaignIdentifier = ChallengeManager.Instance.GetCampaignName();
        m_campaignTheme = CampaignAssetLoader.GetTheme();

        MainButtonEvent = CampaignIdentifier + "_MainButton";
        IntroAlertEvent = CampaignIdentifier + "_IntroAlert";
        FormEvent = CampaignIdentifier + "_FormAlert";
        ComeBackAlertEvent = CampaignIdentifier + "_ComeBackAlert";
        
        TryShowMainButton();
    }
    #endregion

    #region Public methods
    public bool HasActiveCampaign()
    {
        return ChallengeManager.Instance.HasChallenge();
    }
    #endregion

    #region Private methods
    private void TryShowMainButton () {
        // A disabled challenge overrides every other state, including Collect.
        if(!ChallengeManager.Instance.IsChallengeEnabled) {
            m_campaignMainButton.SetState(CampaignMainButton.State.Disabled);
            return;
        }

        UpdateButtonState();
    }

    /// <summary>
    /// The checks run in a fixed order: no local data, then collection day reached, then before the
    /// start date, then already completed, then Timer. A collection date that has arrived wins over
    /// a countdown. For example, with 3 stamps on collection day the state is Collect, and with 0
    /// stamps it is CollectDisabled.
    /// </summary>
    private void UpdateButtonState () {
        if( !ChallengeManager.Instance.HasLocalData() ) {
            m_campaignMainButton.SetState(CampaignMainButton.State.Disabled);
            return;
        }

        if(IsTimeToCollect()) {
            if(HasReward()) {
                m_campaignMainButton.SetState(CampaignMainButton.State.Collect);
            }
            else {
                m_campaignMainButton.SetState(CampaignMainButton.State.CollectDisabled);
            }
        }
        else {
            if(IsCountdownTime()) {
                m_campaignMainButton.SetState(CampaignMainButton.State.Countdown);
            }
            else if(ChallengeManager.Instance.HasCompletedCurrentChallenge()) {
                m_campaignMainButton.SetState(CampaignMainButton.State.ComeBack);
            }
            else {
                m_campaignMainButton.SetState(CampaignMainButton.State.Timer);
            }
        }
    }

    public bool IsCountdownTime() {
        DateTime startDate = ChallengeManager.Instance.GetStartDate();
        // Under the bypass flag the device's day is used and is never null, so only the date
        // comparison decides. Otherwise a null server day yields false.
        var currentDay = Syreza.Environment.GetBypassServerDateValidation() ? DateTime.Today.DayOfYear : ChallengeManager.Instance.GetDayOfYear();
        // That day is today's, so today is compared with the start date; a null day means no
        // countdown.
        return currentDay != null && ( currentDay != null && DateTime.Today < startDate.Date);
    }

    private bool IsTimeToCollect() {
        DateTime collectDate = ChallengeManager.Instance.GetCollectionDate();
        var currentDay = ChallengeManager.Instance.GetDayOfYear();
        // A null day from the server means collection is not yet allowed; otherwise that day is
        // today's, so today is compared with the collection date.
        return currentDay != null && (DateTime.Today >= collectDate.Date);
    }

    /// <summary>
    /// Unlike the private overload, this compares full DateTime values including the time of day,
    /// and it does not check the server day.
    /// </summary>
    public bool IsTimeToCollect(DateTime dateToCheck) {
        DateTime collectDate = ChallengeManager.Instance.GetCollectionDate();
        return dateToCheck >= collectDate;
    }

    private bool HasReward() {
        return ChallengeManager.Instance.CurrentStamps() > 0;
    }

    public bool HasSharedToday() {
        var currentDay = GetCurrentDayOfTheYear();
        if(currentDay != null) {
            // The key is the campaign identifier, then the year, then the day of year appended as
            // text, so each campaign and calendar day gets its own flag.
            return PlayerPrefs.HasKey(CampaignIdentifier + DateTime.Now.Year + currentDay);
        }
        // Unable to get device or server date, return true so player can't share
        return true;
    }

    public void SetSharedToday() {
        var currentDay = GetCurrentDayOfTheYear();
        if(currentDay != null) {
            // Nothing is stored when the day is unknown, and in that case HasSharedToday already
            // reports true.
            PlayerPrefs.SetInt(CampaignIdentifier + DateTime.Now.Year + currentDay, 1);
        }
    }

    private bool HasSubmittedFormToday() {
        return CampaignFormAlertView.HasSubmittedFormToday();
    }

    private bool HasSubmittedFormAtLeastOnce() {
        return CampaignFormAlertView.HasSubmittedFormAtLeastOnce();
    }

    public ThemeModel CampaignTheme() {
        // The default theme is used when there is no challenge or no campaign theme has been
        // loaded yet.
        return HasActiveCampaign() && m_campaignTheme != null ? m_campaignTheme : m_defaultTheme;
    }

    public ThemeModel DefaultTheme() {
        return m_defaultTheme;
    }
    #endregion

    #region Button Events

    public void CountdownClick () {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainButtonEvent, "CountdownButton", "click");

        // The form alert appears only when it is enabled and has not been submitted today. With
        // the flag off, or with today's form already sent, the countdown alert shows instead.
        if (m_showFormAlert && HasSubmittedFormToday() || !m_showFormAlert) {
            ShowCountdownAlert();
        } else {
            ShowFormAlert(null, null);
        }
    }

    public void ComeBackClick () {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainButtonEvent, "ComeBackButton", "click");

        if (m_showFormAlert && HasSubmittedFormToday() || !m_showFormAlert) {
            ShowComeBackAlert();
        } else {
            ShowFormAlert(null, null);
        }
    }

    public void PlayGameClick() {
        // Under the bypass flag this check always passes. Otherwise the server's and the device's
        // day of year must match, or only a generic error snackbar appears.
        if(!IsServerDateSyncedWithDeviceDate()) {
            SnackbarHelper.ShowGenericError();
            return;
        }
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainButtonEvent, "PlayButton", "click");
        ShowPlayAlert();
    }

    public void CollectClick()
    {
        if(!IsServerDateSyncedWithDeviceDate()) {
            SnackbarHelper.ShowGenericError();
            return;
        }

        ChallengeManager cm = ChallengeManager.Instance;
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, MainButtonEvent, "ConvertStampsButton", cm.CurrentStamps().ToString() );
        
        // For example, 5 stamps with a modifier of 0.5 gives 2.5, which rounds up to 3 hints.
        int hintAmountToGive = Mathf.CeilToInt(cm.CurrentStamps() * cm.GetCollectableToHintModifier()) ;
        // Both counts are captured now, so the deferred callback converts exactly what was shown
        // at click time.
        int numberOfStamps = cm.CurrentStamps();
        
        GameObject animGO = SpawningHelper.InstantiateUnderWithPrefabTransforms(m_collectAnimationPrefab.gameObject, m_mainViewController.transform);
        CampaignCollectAnimation cca = animGO.GetComponent<CampaignCollectAnimation>();
        cca.transform.SetAsLastSibling();
        // Conversion, the snackbar and the stamp reset run only when the animation finishes its
        // callback, after the button has already been set to Disabled below.
        cca.Animate(m_collectAnimationTarget.position, () => {
            Spitfire.WordBrainMethods.ConvertStamps(numberOfStamps, hintAmountToGive, Localization.Instance.language.value);
            SnackbarHelper.ShowNewHintsEarned(hintAmountToGive);
            ChallengeManager.Instance.ResetStamps();
        });
        m_campaignMainButton.SetState(CampaignMainButton.State.Disabled);
    }

    #endregion

    #region Private methods

    private bool IsServerDateSyncedWithDeviceDate() {
        bool syncedWithDeviceTime = !Syreza.Environment.GetBypassServerDateValidation();
        if(syncedWithDeviceTime) {
            return MasterCommander.Instance.ServerLocalTime.DayOfYear == DateTime.Now.DayOfYear;
        }
        return true;
    }

    private void ShowPlayAlert() {
        MessageChoiceAlertData data = new MessageChoiceAlertData {
            OnConfirm = PlayCampaignGame,
            OnCancel = IntroAlertDismissed,
            OnHidden = IntroAlertHidden,
            titleText = CampaignAssetLoader.GetLocalisedCampaignString("campaign_intro_alert_title"),
            bodyText = CampaignAssetLoader.GetLocalisedCampaignString("campaign_intro_alert_body"),
            confirmButtonText = Localization.Instance.GetUpperCaseString("start_playing")
        };
        AlertViewManagerNew.Instance.Show(m_campaignGenericAlertPrefab, data);
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, IntroAlertEvent, string.Empty, string.Empty);
    }

    private void PlayCampaignGame() {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, IntroAlertEvent, "PlayButton", "click");
        LevelDataSource.Open(ChallengeManager.Instance);
    }

    private void IntroAlertDismissed () {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, IntroAlertEvent, "CloseButton", "click");
    }

    private void IntroAlertHidden () {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, IntroAlertEvent, string.Empty, string.Empty);
    }

    public int GetShareReward() {
        return ChallengeManager.Instance.GetShareReward();
    }

    public int? GetRank(int collectableCount) {
        return ChallengeManager.Instance.GetRank(collectableCount);
    }
    #endregion

    #region Alert methods

    public void ShowFormAlert (Action onConfirm, Action onCancel) {
        // Shared by the three closures, so OnHidden can tell whether a button already chained into
        // the come-back alert.
        bool answered = false;
        MessageChoiceAlertData data = new MessageChoiceAlertData {
            OnConfirm = () => {
                answered = true;
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, FormEvent, "SubmitButton", string.Empty );
                UpdateButtonState();
                // The caller's confirm callback is handed on to the come-back alert and runs when
                // that alert closes, not here.
                ShowComeBackAlert(onConfirm);
            },
            OnCancel = () => {
                answered = true;
                VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, FormEvent, "CloseButton", string.Empty );
                UpdateButtonState();
                ShowComeBackAlert(onCancel);
            },
            OnHidden = () => {
                UpdateButtonState();
                FormAlertHidden();
                // The alert fires OnHidden after a button's callback too, so only a form closed
                // without an answer shows the come-back alert here.
                if (!answered) ShowComeBackAlert(onCancel);
            },
            titleText = GetLocalizedString("campaign_form_alert_title"),
            bodyText = GetLocalizedString("campaign_form_alert_body"),
            confirmButtonText = GetLocalizedString("done")

        };
        AlertViewManagerNew.Instance.Show(m_campaignFormAlertPrefab, data);
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, FormEvent, string.Empty, string.Empty);
    }

    private void FormAlertHidden() {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, FormEvent, string.Empty, string.Empty);
    }

    public void ShowComeBackAlert(Action onClose = null) {
        // Each callback runs the caller's onClose first, then refreshes the button, then logs the
        // matching analytics event.
        CampaignComeBackData data = new CampaignComeBackData  {
            OnConfirm = () => {
                if(onClose != null) onClose();
                UpdateButtonState();
                ComeBackOkayClick();
            },
            OnCancel = () => {
                if(onClose != null) onClose();
                UpdateButtonState();
                ComeBackCloseClick();
            },
            OnHidden = () => {
                if(onClose != null) onClose();
                UpdateButtonState();
                ComeBackHidden();
            },
            titleText = GetLocalizedString("campaign_come_back_alert_title"),
            
            bodyText = GetLocalizedString("campaign_come_back_alert_body"),
            FollowText = GetLocalizedString("campaign_come_back_alert_body_follow"),
            ShareText = string.Format(GetLocalizedString("campaign_come_back_alert_body_share"), Singleton<CampaignManager>.Instance.GetShareReward()),
            confirmButtonText = Localization.Instance.GetString("done"),
            ShareButtonText = Localization.Instance.GetUpperCaseString("share"),
        };
        AlertViewManagerNew.Instance.Show(m_campaignComeBackAlertPrefab, data);
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, ComeBackAlertEvent, string.Empty, string.Empty);
    }

    public void ShowCountdownAlert(Action onClose = null) {
        AlertViewData data = new CampaignComeBackData {
            titleText = GetLocalizedString("campaign_countdown_alert_title"),
            
            bodyText = GetLocalizedString("campaign_countdown_alert_body"),
            confirmButtonText = Localization.Instance.GetString("ok").ToUpper(),
        };
        AlertViewManagerNew.Instance.Show(m_campaignCountdownAlertPrefab, data);
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, ComeBackAlertEvent, string.Empty, string.Empty);
    }

    private void ComeBackOkayClick () {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, ComeBackAlertEvent, "OkayButton", string.Empty);
    }

    private void ComeBackCloseClick () {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, ComeBackAlertEvent, "CloseButton", string.Empty);
    }

    private void ComeBackHidden () {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, ComeBackAlertEvent, string.Empty, string.Empty);
    }

    /// <summary>
    /// With the form enabled, the caller's confirm and cancel callbacks travel through the form
    /// into the come-back alert. Without it, only onCancel is passed on.
    /// </summary>
    public void ShowDailyChallengeCompletedAlert(Action onConfirm, Action onCancel) {
        if (m_showFormAlert) {
            ShowFormAlert(onConfirm, onCancel);
        } else {
            ShowComeBackAlert(onCancel);
        }
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// Campaign strings come back upper-cased unless upperCase is false.
    /// </summary>
    public string GetLocalizedString(string key, bool upperCase = true) {
        return CampaignAssetLoader.GetLocalisedCampaignString(key, upperCase);
    }

    /// <summary>
    /// Returns null only when the server's day is unavailable. The bypass path always has a value.
    /// </summary>
    private int? GetCurrentDayOfTheYear() {
        if(Syreza.Environment.GetBypassServerDateValidation()) {
            return DateTime.Today.DayOfYear;
        } else {
            return ChallengeManager.Instance.GetDayOfYear();
        }
    }
    #endregion
}
