/*
 * Condition "IsOrganic" that is true when the user's organic-install flag equals the given
 * boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;
using Syreza;

[ConditionIdentifierStubAttribute("IsOrganic")]
public class IsOrganicCondition : IConditionEvaluator
{
    #region ICondition implementation

    public bool Evaluate(string operatr, object value)
    {
        return UserProperties.Instance.IsOrganicInstall == System.Convert.ToBoolean(value);
    }
    #endregion
}
