using System;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// How long the game has been on this device: the first launch is stored in PlayerPrefs when
    /// this component first wakes.
    /// </summary>
    public class ApplicationStatistics : Singleton<ApplicationStatistics>
    {
        private const string FirstLaunchDateKey = "ApplicationStatistics_FirstLaunchDate";

        public DateTime FirstLaunchDate
        {
            get { return new DateTime(long.Parse(PlayerPrefs.GetString(FirstLaunchDateKey))); }
        }

        private void Awake()
        {
            if (!PlayerPrefs.HasKey(FirstLaunchDateKey))
            {
                PlayerPrefs.SetString(FirstLaunchDateKey, DateTime.Now.Ticks.ToString());
                PlayerPrefs.Save();
            }
        }
    }
}
