using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A form field typed on the device's own keyboard (see NativeKeyboardManager), which hands it the
/// text as typed and the press of its send key.
/// </summary>
public class NativeInputField : MonoBehaviour, INativeInputField
{
    [SerializeField]
    private InputField m_inputField;

    [SerializeField, Tooltip("Shown while the text has not passed the form's check.")]
    private GameObject m_invalidMark;

    [SerializeField]
    private UnityEvent m_onSend;

    public string text
    {
        get { return m_inputField.text; }
        set { m_inputField.text = value; }
    }

    public void SetAsValid(bool valid)
    {
        m_invalidMark.SetActive(!valid);
    }

    public void TextUpdated(string newText)
    {
        text = newText;
    }

    public void Send()
    {
        m_onSend.Invoke();
    }
}
