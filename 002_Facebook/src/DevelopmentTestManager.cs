/*
 * Holds inspector flags for test builds. Each accessor returns its flag and logs a warning
 * whenever the flag is on, and `release` has no accessor.
 */
using UnityEngine;
using Fenlera;
using Spitfire;

public class DevelopmentTestManager : Singleton<DevelopmentTestManager>
{
	public bool release = false;
	public bool freeTestHintsInProduction = false;
	public bool disableServerConnection = false;
	public bool resetWeeklyChallangeProgress = false;

	public bool DisableServerConnection() { return WarnIfActive(disableServerConnection, "disabled server connection"); }
	public bool FreeTestHintsInProduction() { return WarnIfActive(freeTestHintsInProduction, "free hints in production"); }
	public bool ResetWeeklyChallengeProgress() { return WarnIfActive(resetWeeklyChallangeProgress, "reset weekly challenge progression"); }

	/// <summary>
	/// The warning is logged on every call while the flag is on, so a flag queried often repeats
	/// it.
	/// </summary>
	private bool WarnIfActive(bool active, string message)
	{
		if(active)
		{
			Debug.LogWarning("DevelopmentTestManager: '" + message + "' is enabled");
		}
		
		return active;
	}
}
