/*
 * Condition "TutorialHelpButtonShown" that is true when the help-button tutorial flag equals the
 * given boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("TutorialHelpButtonShown")]
public class TutorialHelpButtonCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialHelpButtonShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
