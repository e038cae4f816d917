/*
 * Condition "TutorialWelcomeShown" that is true when the welcome tutorial flag equals the given
 * boolean; the operator is ignored.
 */
using Fenlera;
using UnityEngine;

[ConditionIdentifierStubAttribute("TutorialWelcomeShown")]
public class TutorialWelcomeShownCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        return (UserProperties.Instance.TutorialWelcomeShown == System.Convert.ToBoolean(value));
    }

    #endregion
}
