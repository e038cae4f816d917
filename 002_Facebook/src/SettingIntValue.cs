/*
 * An int asset that returns the named stored property, converted to int, when one exists, and
 * falls back to its own value otherwise.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Setting/Int", fileName = "NewSettingIntVariable")]
public class SettingIntValue : IntValue
{
    [SerializeField]
    private string _settingName;

    public override int Get()
    {
        int settingSaved;
        if (Spitfire.Common.HasProperty(_settingName))
        {
            // A null property becomes 0, while a value that cannot be converted throws.
            settingSaved = System.Convert.ToInt32(Spitfire.Common.GetProperty(_settingName));
        }
        else
        {
            settingSaved = Value;
        }

        return settingSaved;
    }
}
