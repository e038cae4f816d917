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
            // Days before the first full Monday-started week count as the last week of the
            // previous year.
            return cal.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
        }

		public static int GetPackIdForWeeklyChallenge(){
            // Example: week 10 of 2017 gives 10000 + 10 + 200 = 10210.
            return 10000 + CurrentWeekNumber() + (100 * (DateTime.Now.Year-2015));
		}

		public static int GetRandomSeedCurrentChallenge(){
			return DateTime.Now.Year;
		}

		public static List<LevelData> GetCurrentWeeklyChallenge(){
			List<LevelData> boards = new List<LevelData> ();

			UnityEngine.Object[] challenges = Resources.LoadAll("WeeklyChallenges",typeof(Challenge));

			if( challenges.Length > 0 ){
				// Challenges rotate by week, in the order LoadAll returns them. An empty folder
				// returns an empty list.
				int weekNumber = CurrentWeekNumber()%challenges.Length;

				Challenge c = (Challenge)challenges[weekNumber];	
				boards = c.GenerateBoards();
			}
			return boards;
		}
	}
}
