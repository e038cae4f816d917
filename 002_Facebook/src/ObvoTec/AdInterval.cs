/*
 * Tracks, for one interval id, how many ad checks have passed since the last shown ad, in this
 * session and in total, plus how many ads were shown today and when the last one was. The counters
 * live in a nested data object stored as JSON in PlayerPrefs under "adinterval_" plus the id.
 * Create sets the id and loads saved data. Tick and Shown change the counters and save at once,
 * and each read of today's count first rolls the day over if needed.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace ObvoTec
{
    public class AdInterval
    {
        private string m_intervalId;
        /// <summary>
        /// Starts with the data class defaults, so an instance with an empty id still works, but on
        /// counters that are never loaded or saved.
        /// </summary>
        private AdIntervalData m_intervalData = new AdIntervalData();
        public AdInterval()
        {
        }

        public static AdInterval Create(string intervalId)
        {
            var interval = new AdInterval();
            interval.m_intervalId = intervalId;
            interval.Load(intervalId);
            return interval;
        }

        public uint TickCount { get { return m_intervalData.tickCount; } }
        public uint SessionTickCount { get { return m_intervalData.sessionTickCount; } }
        public uint TotalTickCount { get { return m_intervalData.totalTickCount; } }
        public uint TodayImpressionCount { get { UpdateDailyImpressionCount(); return m_intervalData.todayImpressionCount; } }
        /// <summary>
        /// Parses the text written by Shown; before any impression it holds DateTime.MinValue, so
        /// the span measured from it is huge.
        /// </summary>
        public DateTime LastImpressionDate { get { return DateTime.Parse(m_intervalData.lastImpressionDateString); } }

        public void Tick()
        {
            m_intervalData.tickCount += 1;
            m_intervalData.sessionTickCount += 1;
            m_intervalData.totalTickCount += 1;
            UpdateDailyImpressionCount();
            Save(m_intervalId);
        }

        public void Shown()
        {
            // Only the since-last-impression counter restarts; the session and total counts keep
            // growing.
            m_intervalData.tickCount = 0;
            m_intervalData.todayImpressionCount += 1;
            m_intervalData.lastImpressionDateString = DateTime.Now.ToString();
            UpdateDailyImpressionCount();
            Save(m_intervalId);
        }

        private void Save(string intervalId)
        {
            if (string.IsNullOrEmpty(intervalId))
            {
                return;
            }

            var key = "adinterval_" + intervalId;
            var jsonString = JsonConvert.SerializeObject(m_intervalData);
            PlayerPrefs.SetString(key, jsonString);
            AdSupport.Log("Saved interval data with key: " + key + " and json: " + jsonString);
        }

        private void Load(string intervalId)
        {
            if (string.IsNullOrEmpty(intervalId))
            {
                return;
            }

            var key = "adinterval_" + intervalId;
            var jsonString = PlayerPrefs.GetString(key);
            if (string.IsNullOrEmpty(jsonString))
            {
                m_intervalData = new AdIntervalData();
                return;
            }

            m_intervalData = JsonConvert.DeserializeObject<AdIntervalData>(jsonString);
            AdSupport.Log("Loaded interval data with key: " + key + " and json: " + jsonString);
            UpdateDailyImpressionCount();
            // The session count restarts on each load, but that zero reaches PlayerPrefs only with
            // the next Tick or Shown.
            m_intervalData.sessionTickCount = 0;
        }

        private void UpdateDailyImpressionCount()
        {
            // Only the date part is compared: a stamp from yesterday 23:50 with a count of 3 is
            // replaced by now and 0 on the first check today, and the MinValue default is reset
            // the same way on first use.
            if(DateTime.Parse(m_intervalData.todayImpressionCountDateString).Date != DateTime.Now.Date)
            {
                AdSupport.Log("Reset today impression counter for interval " + m_intervalId);
                m_intervalData.todayImpressionCountDateString = DateTime.Now.ToString();
                m_intervalData.todayImpressionCount = 0;
            }
        }

        [Serializable]
        private class AdIntervalData
        {
            public uint tickCount;
            public uint sessionTickCount;
            public uint totalTickCount;
            public uint todayImpressionCount;
            public string lastImpressionDateString;
            public string todayImpressionCountDateString;

            public AdIntervalData()
            {
                lastImpressionDateString = DateTime.MinValue.ToString();
                todayImpressionCountDateString = DateTime.MinValue.ToString();
            }
        }
    }
}
