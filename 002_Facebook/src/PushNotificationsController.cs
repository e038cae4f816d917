/*
 * Keeps the user's push-notification answer in PlayerPrefs, together with when the question was
 * asked, so the time since asking can be measured.
 */
using UnityEngine;
using System;
using Spitfire;


public class PushNotificationsController
{
	public static void RegisterforPushNotifications(MasterCommander masterCommander)
	{
	}

	private static void RegisterForPush(MasterCommander masterCommander)
	{
	}

	/// <summary>
	/// Saves the current local time as a DateTime binary number in string form, which
	/// DaysSinceQuestionAsked parses back.
	/// </summary>
	private static void SaveUsersPushPreferences(int pushPermission) {
		PlayerPrefs.SetInt("pushPermission", pushPermission);
		PlayerPrefs.SetString("pushPermissionQuestionDate", DateTime.Now.ToBinary().ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only a stored 1 counts as permission; a missing key reads as 0 and gives false.
	/// </summary>
	private static bool UsersPushPreference() {
		return PlayerPrefs.GetInt("pushPermission", 0) == 1;
	}

	private static int DaysSinceQuestionAsked() {
		// With nothing saved, "0" decodes to the earliest representable DateTime, so the day count
		// comes out very large.
		long savedBinaryDate = Convert.ToInt64(PlayerPrefs.GetString("pushPermissionQuestionDate", "0"));
		DateTime oldDate = DateTime.FromBinary(savedBinaryDate);
		DateTime currentDate = DateTime.Now;
		
		return (currentDate-oldDate).Days;
	}
}
