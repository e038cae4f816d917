/*
 * Condition "LegacyTutorialShown" that is true when the in-game tutorial flag equals the given
 * boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("LegacyTutorialShown")]
public class LegacyTutorialShownCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialDuringGameShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
