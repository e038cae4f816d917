/*
 * Counts how many days in a row the app is launched, keeping a short-date string and a counter in
 * PlayerPrefs. UpdateUserAttendance compares today with the saved date. A launch on the same day
 * does nothing. A launch on the next day extends the streak and fires an Adjust achievement when
 * the count reaches 5. Any other gap reports the old streak and starts again at 0.
 */
using System;
using UnityEngine;

public class UserBehaviour {

    private static string lastLaunchDateKey = "playerprefs_LastLaunchDate";
    private static string subsequentLoginDaysKey = "playerprefs_DaysInARow";
    

    // TRACKING
    public static void UpdateUserAttendance()
    {
        // On first launch, or when the saved date cannot be read, this saves today and returns it,
        // so the call ends at the same-day check below.
        DateTime lastSavedLoginDate = GetLastLaunchDate();

        bool alreadyCheckedInToday = System.DateTime.Today == lastSavedLoginDate;
        // If the saved date was the day before, the gap is exactly one day and the streak grows. A
        // gap of two days or more resets it.
        bool checkedInYesterday = DateTime.Today - lastSavedLoginDate == TimeSpan.FromDays(1);


        // If logging in again same day - early return.
        if (alreadyCheckedInToday)
        {
            return;
        }

        // User logged in on subsequent day.
        if (checkedInYesterday)
        {
            // Save new date and increment DaysInARow.
            SetLastLaunchDate(System.DateTime.Today);
            IncrementSubsequentLoginDaysCount();

            // The counter is 0 on a streak's first day, so it reaches 5 on the sixth day in a row.
            // The event fires once per streak.
            if (GetSubsequentLoginDaysCount() == 5)
            {
                TrackingUtils.AdjustFB_MobileAchievementUnlocked();
            }
        }
        else
        {
            // Track ending streak.
            int lastDaysInARow = GetSubsequentLoginDaysCount();
            // The streak is reported before the reset, so the logged count belongs to the streak
            // that just ended.
            SherlockTracking.Track_UserStreak(lastDaysInARow);

            // Save new date and reset DaysInARow.
            SetLastLaunchDate(System.DateTime.Today);
            ResetSubsequenLoginDaysCount();
        }
    }

    private static DateTime GetLastLaunchDate()
    {
        string savedDateString = PlayerPrefs.GetString(lastLaunchDateKey, string.Empty);
        if (string.IsNullOrEmpty(savedDateString))
        {
            // If missing variable - save todays date and return todays date.
            SetLastLaunchDate(System.DateTime.Today);
            return System.DateTime.Today;
        }

        DateTime lastSavedLoginDate;
        bool parseSuccess = System.DateTime.TryParse(savedDateString, out lastSavedLoginDate);
        if (!parseSuccess)
        {
            SetLastLaunchDate(System.DateTime.Today);
            return System.DateTime.Today;
        }

        return lastSavedLoginDate;
    }
    private static void SetLastLaunchDate(System.DateTime date)
    {
        // Written with the current culture's short date format and read back by TryParse. A string
        // that fails to parse is replaced with today.
        PlayerPrefs.SetString(lastLaunchDateKey, date.Date.ToShortDateString());
    }
    static int GetSubsequentLoginDaysCount()
    {
        return PlayerPrefs.GetInt(subsequentLoginDaysKey, 0);
    }
    private static void IncrementSubsequentLoginDaysCount()
    {
        var nextDay = GetSubsequentLoginDaysCount() + 1;
        PlayerPrefs.SetInt(subsequentLoginDaysKey, nextDay);
    }
    private static void ResetSubsequenLoginDaysCount()
    {
        PlayerPrefs.SetInt(subsequentLoginDaysKey, 0);
    }
}
