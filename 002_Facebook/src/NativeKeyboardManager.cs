using UnityEngine;

/// <summary>
/// The device's own keyboard: shown for one field at a time, it passes what is typed and the send
/// key to that field.
/// </summary>
public class NativeKeyboardManager : MonoBehaviour
{
    private INativeInputField m_field;

    public void ShowKeyboard(INativeInputField field)
    {
        m_field = field;
    }

    public void HideKeyboard()
    {
        m_field = null;
    }

    /// <summary>
    /// Sent by the keyboard each time its text changes.
    /// </summary>
    public void TextUpdated(string newText)
    {
        if (m_field != null)
            m_field.TextUpdated(newText);
    }

    /// <summary>
    /// Sent by the keyboard when its send key is pressed.
    /// </summary>
    public void Send()
    {
        if (m_field != null)
            m_field.Send();
    }
}
