using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Localization/Formatted Localized String", fileName = "NewFormattedLocalizedStringVariable")]
public class FormattedLocalizedStringValue : LocalizedStringValue
{
    [SerializeField]
    private Variable[] _formatters;

    private void Awake()
    {
    }

    /// <summary>
    /// Avoid output representation and use the actual value from the variables, otherwise
    /// we get smallcaps for floats when the values param function is used.
    /// </summary>
    public override string Get()
    {
        var value = base.Get();
        
        // Each formatter fills a placeholder in order ({0}, {1}, …); a placeholder above the last
        // index makes string.Format throw.
        return string.Format(value, _formatters.Select(formatter => formatter.ToString()).ToArray());
    }
}
