/*
 * Condition "TutorialBrokenBoardShown" that is true when the broken-board tutorial flag equals the
 * given boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("TutorialBrokenBoardShown")]
public class TutorialBrokenBoardShownCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialBrokenBoardShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
