/*
 * Condition "GrossSpendUSD" that compares the user's gross spend in USD against a number converted
 * to double. =, ==, >, >=, < and <= are supported, with = comparing doubles exactly; other
 * operators warn and return false.
 */
using Fenlera;
using UnityEngine;
using System;

[ConditionIdentifierStubAttribute("GrossSpendUSD")]
public class GrossSpendUsdCondition: IConditionEvaluator
{
    #region ICondition implementation

    public bool Evaluate(string operatr, object val)
    {

        double target = Convert.ToDouble(val);
		
		switch (operatr ?? string.Empty)
		{
		case "=":
		case "==":
			return UserProperties.Instance.GrossSpendUsd == target;
		case ">":
			return UserProperties.Instance.GrossSpendUsd > target;
		case ">=":
			return UserProperties.Instance.GrossSpendUsd >= target;
		case "<":
			return UserProperties.Instance.GrossSpendUsd < target;
		case "<=":
			return UserProperties.Instance.GrossSpendUsd <= target;
		default:
			Debug.LogWarning("[GrossSpendUsd] Invalid operator: " + operatr);
			return false;
		}
    }

    #endregion
}
