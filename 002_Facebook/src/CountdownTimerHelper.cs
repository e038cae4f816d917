using System;
using UniRx;
using UnityEngine;

public class CountdownTimerHelper {

	public static IObservable<long> TimerFromDateTime(DateTime dueTime) {
		Debug.Log("[Countdown] Scheduling timer for " + dueTime);
		// Compare to now.
		var totalSeconds = (int)(dueTime - DateTime.Now).TotalSeconds;
		// First tick comes after one second and yields totalSeconds, then counts down to zero,
		// e.g. 5 gives 5,4,3,2,1,0 over six seconds. With a negative total, Take gets zero and the
		// sequence emits nothing.
		return Observable.Timer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1))
			.Select(x => totalSeconds - x)
			.Take(Math.Max(0, totalSeconds + 1));
	}
}
