/*
 * True when the notifications flag equals the given boolean; the operator is ignored.
 */
using System;
using Fenlera;

[ConditionIdentifierStub("IsNotificationsEnabled")]
public class IsNotificationsEnabledCondition : IConditionEvaluator
{
	public bool Evaluate(string operatr, object val)
	{
		var target = Convert.ToBoolean(val);
		return Singleton<UserProperties>.Instance.HasEnabledNotifications == target;
	}
}
