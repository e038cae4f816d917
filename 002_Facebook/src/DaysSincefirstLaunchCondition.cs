/*
 * Evaluates a condition that compares the whole days elapsed since the first launch, from
 * ApplicationStatistics, with a configured number using the given comparison operator.
 */
using Fenlera;
using System;
using UnityEngine;

[ConditionIdentifierStub("DaysSinceFirstLaunch")]
public class DaysSincefirstLaunchCondition : IConditionEvaluator {

	public bool Evaluate(string operatr, object val) {
		var daysStandard = Convert.ToInt32(val);

		var appStats = Singleton<ApplicationStatistics>.Instance;
		// The cast truncates toward zero, so 1 day 23 hours counts as 1.
		var numDaysSinceFirstLaunch = (int)(DateTime.Now - appStats.FirstLaunchDate).TotalDays;

		// A null or unlisted operator reaches the default case and yields false with a warning.
		switch (operatr ?? string.Empty) {
			case "=":
			case "==":
				return numDaysSinceFirstLaunch == daysStandard;
			case ">":
				return numDaysSinceFirstLaunch > daysStandard;
			case ">=":
				return numDaysSinceFirstLaunch >= daysStandard;
			case "<":
				return numDaysSinceFirstLaunch < daysStandard;
			case "<=":
				return numDaysSinceFirstLaunch <= daysStandard;
			default:
				Debug.LogWarning("[DaysPlayedEvaluator] Invalid operator: " + operatr);
				return false;
		}
	}
}
