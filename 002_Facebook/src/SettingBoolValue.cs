/*
 * A bool asset that returns the stored client property with its setting name when one exists, and
 * the asset's own value otherwise.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Setting/Bool", fileName = "NewSettingBoolVariable")]
public class SettingBoolValue : BoolValue
{
    [SerializeField]
    private string _settingName;

    public override bool Get()
    {
        bool settingSaved;
        if (Spitfire.Common.HasProperty(_settingName))
        {
            settingSaved = Spitfire.Common.GetClientProperty(_settingName, false);
        }
        else
        {
            settingSaved = Value;
        }

        return settingSaved;
    }
}
