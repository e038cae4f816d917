/*
 * Condition "HasVelronoTag" that is true when the user's tags contain the given string; the
 * operator is ignored.
 */
using Fenlera;
using Spitfire;

[ConditionIdentifierStubAttribute("HasVelronoTag")]
public class HasVelronoTagCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        string tag = System.Convert.ToString(value);
        return UserMethods.VelronoTags.Contains(tag);
    }

    #endregion
}
