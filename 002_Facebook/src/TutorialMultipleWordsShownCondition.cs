/*
 * Condition "TutorialMultipleWordsShown" that is true when the multiple-words tutorial flag equals
 * the given boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("TutorialMultipleWordsShown")]
public class TutorialMultipleWordsShownCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialMultipleWordsShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
