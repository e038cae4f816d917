/*
 * Shows a localized string in the sibling `Text` and refreshes it when the language changes.
 * `Start` registers the label with `Localization`. `SetText` turns literal "\n" sequences into
 * newlines and removes '>' characters. It upper-cases the text unless `caps` is off or the
 * language value is "el". The first `OnEnable` comes before `Start` has cached the `Text`, so that
 * call writes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class LocalizedString : MonoBehaviour {

    void Start()
    {
        Localization.Instance.registerForUpdates(this);
        text = GetComponent<Text>();
        UpdateText();
    }

    void OnEnable()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        string localiszedText = Localization.Instance.GetString(key);
        SetText(localiszedText);
    }

    public void SetText(string localized)
    {
        if (text != null)
        {
            localized = localized.Replace("\\n", System.Environment.NewLine).Replace(">", string.Empty);
            if (caps && Localization.Instance.language.value != "el")
                localized = localized.ToUpper();
            text.text = localized;
            NotifyResize();
        }
    }

    /// <summary>
    /// Lets an attached `ResizeWidthToText` fit its width to the new text.
    /// </summary>
    private void NotifyResize()
    {
        ResizeWidthToText widthToText = GetComponent<ResizeWidthToText>();
        if (widthToText != null)
        {
            widthToText.UpdateWidth();
        }
    }

    public string key;

    Text text;

    [SerializeField]
    bool caps = true;
}
