using System.Text.RegularExpressions;
using Syreza;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class HintMillionaireCongratulationsAlertView : ChoiceAlertViewNew
{
    /// <summary>
    /// The order matters: NextState and PreviousState step through these values with + 1 and - 1.
    /// </summary>
    private enum FormState
    {
        Name,
        Email,
        Message,
    }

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

    private static readonly string USER_NAME_KEY = "HintMillionaire" + "userName";

    private static readonly string USER_EMAIL_KEY = "HintMillionaire" + "userEmail";

    private static readonly string USER_MESSAGE_KEY = "HintMillionaire" + "userMessage";

    private static readonly string LAST_SUBMITTED_FORM_KEY = "HintMillionaire" + "lastSubmittedForm";

    public override void Init(AlertViewData data)
    {
        base.Init(data);

        var alertData = data as MessageChoiceAlertData;
        if (alertData != null)
        {
            titleText.text = alertData.titleText;
            bodyText.text = alertData.bodyText;
        }

        // The state runs before prefilling, so the keyboard opens on the name field before the
        // saved text is put into it.
        SetState(currentState);

        PrefillWithSavedUserData();
    }

    public override void Cancel()
    {
        // The native keyboard is not part of the alert, so every way of closing the alert hides it
        // first.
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

    /// <summary>
    /// No bounds check here; the Next button is hidden on Message, which is the only thing that
    /// keeps this from stepping past the last state.
    /// </summary>
    public void NextState()
    {
        if (ValidateState(currentState))
            SetState(currentState + 1);
    }

    public void PreviousState()
    {
        // No bounds check here; the Previous button is hidden on Name, which keeps this from going
        // below the first state.
        SetState(currentState - 1);
    }

    public void Send()
    {
        // Only the message is checked here. Name and e-mail were checked when leaving their own
        // steps, but they can be edited again by stepping back.
        if (ValidateState(FormState.Message))
        {
            // Name and e-mail are joined with "|", so a "|" typed in the name makes the split
            // ambiguous.
            var eventValue = m_nameNativeInputField.text + "|" + m_emailNativeInputField.text;

            VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, "100MUserData", eventValue, m_messageNativeInputField.text);

            SaveUserData();

            Confirm();
        }
    }

    private void SaveUserData()
    {
        // The year and the day of the year are stored as one number, e.g. 2024060 for 29 February
        // 2024, so the same day number in a later year does not count as today.
        PlayerPrefs.SetInt(LAST_SUBMITTED_FORM_KEY, System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear);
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
        // The -1 default never equals a stored date, so a form that was never sent returns false.
        return PlayerPrefs.GetInt(LAST_SUBMITTED_FORM_KEY, -1) == System.DateTime.Now.Year * 1000 + System.DateTime.Now.DayOfYear;
    }

    public static bool HasSubmittedFormAtLeastOnce()
    {
        return PlayerPrefs.HasKey(LAST_SUBMITTED_FORM_KEY);
    }

    private void SetState(FormState state)
    {
        currentState = state;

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
        var valid = false;

        switch (state)
        {
            case FormState.Name:
                valid = !m_nameNativeInputField.text.IsNullOrEmpty();
                m_nameNativeInputField.SetAsValid(valid);
                break;
            case FormState.Email:
                // The e-mail also has to match this pattern: a local part, an @, at least one
                // dotted domain label, and an ending of letters, digits or colons.
                valid = !m_emailNativeInputField.text.IsNullOrEmpty() && Regex.IsMatch(m_emailNativeInputField.text, @"^([a-zA-Z0-9_'+*$%\^&!\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9:]{2,4})+$");
                m_emailNativeInputField.SetAsValid(valid);
                break;
            case FormState.Message:
                valid = !m_messageNativeInputField.text.IsNullOrEmpty();
                m_messageNativeInputField.SetAsValid(valid);
                break;
        }

        return valid;
    }
}
