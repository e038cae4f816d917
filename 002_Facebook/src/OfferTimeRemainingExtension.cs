/*
 * Formats a remaining TimeSpan as a localized, upper-case "ends in" countdown, with a line break
 * or a space between the prefix and the number.
 */
using System;
using UnityEngine;
using Fenlera;

public static class OfferTimeRemainingExtension
{
    public static string ToFormatedTimeRemaining(this TimeSpan remaining, bool useBreakLine = false)
    {
        var localization = Singleton<Localization>.Instance;
        var timeString = string.Empty;
        // More than 24 hours shows whole days only, e.g. 26h30m is 1.10 days, so 1 with the
        // singular key; exactly 24 hours falls through to the hours branch.
        if (remaining.TotalHours > 24)
        {
            int days = Mathf.FloorToInt((float)remaining.TotalDays);
            timeString = string.Format(
                "{0}{1}{2:0} {3}",
                localization.GetUpperCaseString("ends_in"), useBreakLine ? "\n" : " ", days,
                localization.GetUpperCaseString(days > 1 ? "full_days" : "full_day"));
        }
        else if (remaining.TotalHours >= 1)
        {
            // Uses TotalHours so spans up to 24 hours show in full, e.g. 3h05m gives 3 and a
            // two-digit 05 for minutes.
            timeString = string.Format(
                "{0}{1}{2:0} {3} {4:00} {5}",
                localization.GetUpperCaseString("ends_in"), useBreakLine ? "\n" : " ", (int)remaining.TotalHours,
                localization.GetUpperCaseString("hour_abbreviation"),
                remaining.Minutes, localization.GetUpperCaseString("minute_abbreviation"));
        }
        else
        {
            // Under an hour: 0 minutes shows seconds only as "07"; 1 minute shows "1" plus "07"
            // seconds; 2 or more show minutes alone, e.g. 12m40s gives "12" with seconds dropped.
            timeString = string.Format(
                remaining.Minutes == 0 ? "{0}{1}{2:00} {3}" : (remaining.Minutes == 1 ? "{0}{1}{4:0} {5} {2:00} {3}" : "{0}{1}{4:00} {5}"),
                localization.GetUpperCaseString("ends_in"), useBreakLine? "\n": " ", remaining.Seconds, localization.GetUpperCaseString("second_abbreviation"),
                remaining.Minutes, localization.GetUpperCaseString("minute_abbreviation"));
        }

        return timeString;
    }
}
