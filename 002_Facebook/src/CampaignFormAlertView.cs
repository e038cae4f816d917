using Syreza;
using Fenlera;
using Spitfire;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Three-step contact form (name, e-mail, message) that keeps the last sent entries per campaign.
/// </summary>
public class CampaignFormAlertView : ChoiceAlertViewNew
{
    /// <summary>
    /// Keys start with the campaign identifier, so each campaign keeps its own saved entries and
    /// submit day.
    /// </summary>
    private static string USER_NAME_KEY { get { return CampaignManager.CampaignIdentifier + "userName"; } }
    private static string USER_EMAIL_KEY { get { return CampaignManager.CampaignIdentifier + "userEmail"; } }
    private static string USER_MESSAGE_KEY { get { return CampaignManager.CampaignIdentifier + "userMessage"; } }
    private static string LAST_SUBMITTED_FORM_KEY { get { return CampaignManager.CampaignIdentifier + "lastSubmittedForm"; } }

    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text bodyText;
    [SerializeField]
    private Transform m_previousButton;
    [SerializeField]
    private Transform m_nextButton;
    [SerializeField]
    private Transform m_sendButton;
    [SerializeField]
    private NativeInputField m_nameNativeInputField;
    [SerializeField]
    private NativeInputField m_emailNativeInputField;
    [SerializeField]
    private NativeInputField m_messageNativeInputField;
    [SerializeField]
    private FormState currentState = FormState.Name;

    public override void Init(AlertViewData data)
    {
        base.Init(data);
        if (data is MessageChoiceAlertData)
        {
            MessageChoiceAlertData choiceData = data as MessageChoiceAlertData;
            this.titleText.text = choiceData.titleText;
            this.bodyText.text = choiceData.bodyText;
        }

        // The state is set before prefilling, so the keyboard opens on the step's field before its
        // saved text is put in.
        SetState(currentState);
        PrefillWithSavedUserData();
    }

    /// <summary>
    /// Each way of closing hides the native keyboard first, so it does not stay on screen after the
    /// alert goes.
    /// </summary>
    public override void Cancel()
    {
        Singleton<NativeKeyboardManager>.Instance.HideKeyboard();
        base.Cancel();
    }

    public override void Dismiss()
    {
        Singleton<NativeKeyboardManager>.Instance.HideKeyboard();
        base.Dismiss();
    }

    public override void Confirm()
    {
        Singleton<NativeKeyboardManager>.Instance.HideKeyboard();
        base.Confirm();
    }

    public void NextState()
    {
        // Moving forward needs the current step to pass validation; going back is never checked.
        bool isValid = ValidateState(this.currentState);

        if (isValid)
        {
            // Relies on the enum order Name, Email, Message; reordering it changes the step
            // sequence.
            SetState(this.currentState + 1);
        }
    }

    public void PreviousState()
    {
        SetState(this.currentState - 1);
    }

    public void Send()
    {
        // Only the message is checked here; name and e-mail were checked when leaving their steps.
        bool isValid = ValidateState(FormState.Message);

        if (isValid)
        {
            string dimensions = m_nameNativeInputField.text + "|" + m_emailNativeInputField.text;
            VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, 
                CampaignManager.FormEvent,
                dimensions,
                m_messageNativeInputField.text);

            SaveUserData();

            Confirm();
        }
    }

    private void SaveUserData()
    {
        // Keeps the year and the day of the year as one number, e.g. 2024065 for 5 March 2024, so
        // the same day of a later year does not match.
        PlayerPrefs.SetInt(LAST_SUBMITTED_FORM_KEY, DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear);
        PlayerPrefs.SetString(USER_NAME_KEY, m_nameNativeInputField.text);
        PlayerPrefs.SetString(USER_EMAIL_KEY, m_emailNativeInputField.text);
        PlayerPrefs.SetString(USER_MESSAGE_KEY, m_messageNativeInputField.text);
    }

    private void PrefillWithSavedUserData()
    {
        m_nameNativeInputField.text = PlayerPrefs.GetString(USER_NAME_KEY, string.Empty);
        m_emailNativeInputField.text = PlayerPrefs.GetString(USER_EMAIL_KEY, string.Empty);
        m_messageNativeInputField.text = PlayerPrefs.GetString(USER_MESSAGE_KEY, string.Empty);
    }

    public static bool HasSubmittedFormToday()
    {
        // -1 is never a saved date, so with no saved submit this is false.
        return PlayerPrefs.GetInt(LAST_SUBMITTED_FORM_KEY, -1) == DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear;
    }

    /// <summary>
    /// True after the first submit of this campaign, whatever the day.
    /// </summary>
    public static bool HasSubmittedFormAtLeastOnce()
    {
        return PlayerPrefs.HasKey(LAST_SUBMITTED_FORM_KEY);
    }

    private void SetState(FormState state)
    {
        currentState = state;

        // Exactly one field row is active: the one matching the state.
        m_nameNativeInputField.transform.parent.gameObject.CustomActivate(state == FormState.Name);
        m_emailNativeInputField.transform.parent.gameObject.CustomActivate(state == FormState.Email);
        m_messageNativeInputField.transform.parent.gameObject.CustomActivate(state == FormState.Message);

        switch (state)
        {
            case FormState.Name:
                m_previousButton.gameObject.CustomActivate(false);
                m_nextButton.gameObject.CustomActivate(true);
                m_sendButton.gameObject.CustomActivate(false);
                Singleton<NativeKeyboardManager>.Instance.ShowKeyboard(m_nameNativeInputField);
                break;
            case FormState.Email:
                m_previousButton.gameObject.CustomActivate(true);
                m_nextButton.gameObject.CustomActivate(true);
                m_sendButton.gameObject.CustomActivate(false);
                Singleton<NativeKeyboardManager>.Instance.ShowKeyboard(m_emailNativeInputField);
                break;
            case FormState.Message:
                m_previousButton.gameObject.CustomActivate(true);
                m_nextButton.gameObject.CustomActivate(false);
                m_sendButton.gameObject.CustomActivate(true);
                Singleton<NativeKeyboardManager>.Instance.ShowKeyboard(m_messageNativeInputField);
                break;
        }
    }

    private bool ValidateState(FormState state)
    {
        bool successfulValidation = false;

        switch (state)
        {
            case FormState.Name:
                successfulValidation = !m_nameNativeInputField.text.IsNullOrEmpty();
                // Marks the field valid or invalid, so a failed step shows its error on that
                // field.
                m_nameNativeInputField.SetAsValid(successfulValidation);
                break;
            case FormState.Email:
                successfulValidation = !m_emailNativeInputField.text.IsNullOrEmpty() && Regex.IsMatch(m_emailNativeInputField.text, @"^([a-zA-Z0-9_'+*$%\^&!\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9:]{2,4})+$");
                m_emailNativeInputField.SetAsValid(successfulValidation);
                break;
            case FormState.Message:
                successfulValidation = !m_messageNativeInputField.text.IsNullOrEmpty();
                m_messageNativeInputField.SetAsValid(successfulValidation);
                break;
        }

        return successfulValidation;
    }

    private enum FormState
    {
        Name,
        Email,
        Message,
    }
}
