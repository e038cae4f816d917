/*
 * Condition "HasActiveCampaign" that is true when campaign activity equals the given boolean; the
 * operator is ignored.
 */
using Syreza;
using Fenlera;

[ConditionIdentifierStubAttribute("HasActiveCampaign")]
public class HasActiveCampaignCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        var target = System.Convert.ToBoolean(value);
        return CampaignManager.Instance.HasActiveCampaign() == target;
    }

    #endregion
}
