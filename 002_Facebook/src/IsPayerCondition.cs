/*
 * True when the payer flag equals the given boolean; the operator text is ignored.
 */
using System;
using Fenlera;

[ConditionIdentifierStub("IsPayer")]
public class IsPayerCondition : IConditionEvaluator
{
	public bool Evaluate(string operatr, object val)
	{
		var target = Convert.ToBoolean(val);
		return Singleton<UserProperties>.Instance.IsPayer == target;
	}
}
