/*
 * Checks the player's hint count against an integer target, using a comparison operator given as
 * text.
 */
using System;
using Fenlera;
using UnityEngine;

[ConditionIdentifierStub("HintBalance")]
public class HintBalanceCondition : IConditionEvaluator
{
	public bool Evaluate(string operatr, object val)
	{
		// The target is converted before the operator is checked, so a non-numeric value throws.
		// For example, ">=" with "3" is true once the player has 3 hints.
		var target = Convert.ToInt32(val);
		// A null operator becomes empty and falls to default, which logs a warning and returns
		// false.
		switch (operatr ?? string.Empty)
		{
			case "=":
			case "==":
				return Singleton<UserProperties>.Instance.playerProgress.hints == target;
			case ">":
				return Singleton<UserProperties>.Instance.playerProgress.hints > target;
			case ">=":
				return Singleton<UserProperties>.Instance.playerProgress.hints >= target;
			case "<":
				return Singleton<UserProperties>.Instance.playerProgress.hints < target;
			case "<=":
				return Singleton<UserProperties>.Instance.playerProgress.hints <= target;
			default:
				Debug.LogWarning($"[HintBalanceEvaluator] Invalid operator: {operatr}");
				return false;
		}
	}
}
