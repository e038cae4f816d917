/*
 * A localized string asset that uses its own key when the linked int is 1. Otherwise it uses a
 * plural key, whose text receives the int as {0}.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Localization/Singular Plural Localized String", fileName = "NewSingularPluralLocalizedStringVariable")]
public class SingularPluralLocalizedStringValue : LocalizedStringValue
{
    [SerializeField]
    private string _pluralStringKey;

    [SerializeField]
    private IntValue _intModifier;
    
    public override string Get()
    {
        // Uses the implicit int conversion. Singular text is returned unformatted.
        if(_intModifier == 1)
        {
            return base.Get();
        }

        var value = Caps ? Localization.Instance.GetUpperCaseString(_pluralStringKey) : Localization.Instance.GetString(_pluralStringKey);

        // A count of 3 with "{0} hints" gives "3 hints"; 0 also takes this path.
        return string.Format(value, _intModifier.Get());
    }
}
