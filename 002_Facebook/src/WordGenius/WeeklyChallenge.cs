/*
 * Chooses this week's challenge, and the pack id for it, from the local clock and the current
 * culture's calendar.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace WordGenius
{
	public class WeeklyChallenge {

        public static int CurrentWeekNumber()
        {
            DateTimeFormatInfo dfi = DateTimeFormatInfo.CurrentInfo;
            Calendar cal = dfi.Calendar;
            // Weeks start on Monday and week 1 is the first full one, so days before it count as
            // the previous year's last week, 52 or 53.
            return cal.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
        }

		public static int GetPackIdForWeeklyChallenge(){
            int weekNumber = CurrentWeekNumber();
            // Early January days still in the previous year's last week keep that year.
            int year = (weekNumber >= 52 && DateTime.Now.Month == 1) ? DateTime.Now.Year - 1 : DateTime.Now.Year;
            // With the year two past 2015, week 10 gives 10000 + 10 + 200 = 10210.
            return 10000 + weekNumber + (100 * (year-2015));
		}

		public static int GetRandomSeedCurrentChallenge(){
			return DateTime.Now.Year;
		}

		public static List<LevelData> GetCurrentWeeklyChallenge(){
			List<LevelData> boards = new List<LevelData> ();

			UnityEngine.Object[] challenges = Resources.LoadAll("WeeklyChallenges",typeof(Challenge));

			if( challenges.Length > 0 ){
				// Cycles through the assets by week number: with three assets, week 10 picks index
				// 1. With no assets, an empty list is returned.
				int challengeIndex = CurrentWeekNumber()%challenges.Length;

				Challenge challenge = (Challenge)challenges[challengeIndex];	
				boards = challenge.GenerateBoards();
			}
			return boards;
		}
	}
}
