/*
 * A string asset whose stored value is a localization key. Get returns the translation,
 * upper-cased unless Caps is off.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Localization/Localized String", fileName = "NewLocalizedStringVariable")]
public class LocalizedStringValue : StringValue
{
    [SerializeField]
    private bool _caps = true;

    protected bool Caps
    {
        get { return _caps; }
    }

    public override string Get()
    {
        return _caps ? Localization.Instance.GetUpperCaseString(Value) : Localization.Instance.GetString(Value);
    }

    /// <summary>
    /// Replaces the key, so the next Get returns a different translation.
    /// </summary>
    public void SetKey(string key)
    {
        Value = key;
    }
}
