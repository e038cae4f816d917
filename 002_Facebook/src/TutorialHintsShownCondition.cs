/*
 * Condition "TutorialHintsShown" that is true when the hints tutorial flag equals the given
 * boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("TutorialHintsShown")]
public class TutorialHintsShownCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialHintsShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
