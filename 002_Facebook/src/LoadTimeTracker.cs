/*
 * Measures load time from static initialisation to the first SetGameLoadAsComplete call, leaving
 * out time spent paused before that call. It logs the result as either a fresh-install or a
 * regular load-time event.
 */
using System;
using UnityEngine;

public class LoadTimeTracker : MonoBehaviour
{

	static DateTime _appStartTime = DateTime.Now;
	static DateTime _originalAppStartTime = DateTime.Now;

	static DateTime _appPausedTime;
	static TimeSpan _timeToLoad;
	static bool _loadComplete;
	static bool _appWasPaused;


	const string FreshInstallLoadTimeKey = "FreshInstallLoadTimeKey";

	public static TimeSpan TimeToLoad
	{
		get
		{
			return _timeToLoad;
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if(_loadComplete) return;

		if(pauseStatus)
		{
			_appPausedTime = DateTime.Now;
			_appWasPaused = true;
		}
		else if(_appWasPaused)
		{
			TimeSpan timeSpentPaused = DateTime.Now - _appPausedTime;
			// Moving the start forward by the pause length removes it from the measurement: 5 s
			// paused makes the logged load 5 s shorter.
			_appStartTime = _appStartTime.Add(timeSpentPaused);
		}

	}

	public static TimeSpan SetGameLoadAsComplete()
	{
		// Later calls return the first measurement and log nothing further.
		if(_loadComplete)
		{
			return _timeToLoad;
		}

		_loadComplete = true;

		_timeToLoad = DateTime.Now - _appStartTime;

		TorroVel.TrackVars trackVarsTimeToLoad =  TorroVel.TrackVars.Create().Add("value", _timeToLoad.TotalSeconds);

		//have we played before?
		if(PlayerPrefs.HasKey(FreshInstallLoadTimeKey) || PlayerPrefs.GetInt(FreshInstallLoadTimeKey, 0) == 1)
		{
			// The saved key marks that a load has been logged before; the else branch sets it on
			// the first run.
			VelronoEvents.LogCustomEvent("GameLoadTime", trackVarsTimeToLoad);
		}
		else //first time
		{
			PlayerPrefs.SetInt(FreshInstallLoadTimeKey, 1);
			VelronoEvents.LogCustomEvent("FreshInstallGameLoadTime", trackVarsTimeToLoad);
		}
		
		return _timeToLoad;
	}
	
}
