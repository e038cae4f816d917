/*
 * Holds the fullscreen ad placements of one format, built from a configuration, and decides from
 * saved interval counters whether a placement may be shown. Initialize creates one placement
 * object per named placement entry and lets it subscribe to ad events. It also creates an
 * AdInterval per named interval entry, and placements refer to their interval by id. Callers then
 * load, check readiness, ask IsTimeForPlacement and show by placement name, and showing records an
 * impression on the placement's interval. Derived managers add the ad network setup and map ad
 * unit ids from events back to placement names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvoTec
{
    public class FullscreenAdManager<T> where T : IFullscreenPlacement, new()
    {
        private bool m_initialized;
        private IDictionary<string, T> m_placements = new Dictionary<string, T>();
        /// <summary>
        /// Interval settings and their counters use the same keys and are filled together, so a
        /// configuration found here always has a matching AdInterval.
        /// </summary>
        private IDictionary<string, AdIntervalConfiguration> m_intervalConfigurations = new Dictionary<string, AdIntervalConfiguration>();
        private IDictionary<string, AdInterval> m_intervals = new Dictionary<string, AdInterval>();

        public FullscreenAdManager()
        {
        }

        protected bool IsInitialized { get { return m_initialized; } }
        protected bool HasPlacements { get { return m_placements.Count > 0; } }
        /// <summary>
        /// Each ad unit id appears once, in the order first met while walking the placements;
        /// several placements may point at the same ad unit.
        /// </summary>
        protected List<string> DistinctAdUnitIds
        {
            get
            {
                var distinctAdUnitIds = new List<string>();
                foreach (var placement in m_placements.Values)
                {
                    if (!distinctAdUnitIds.Contains(placement.AdUnitId))
                    {
                        distinctAdUnitIds.Add(placement.AdUnitId);
                    }
                }
                return distinctAdUnitIds;
            }
        }
        public string[] Placements { get { return m_placements.Keys.ToArray(); } }

        public virtual void Initialize(AdFormatConfiguration configuration)
        {
            if (m_initialized)
            {
                AdSupport.Log("Already initialized!");
                return;
            }
            // Set before the checks below, so a configuration without placements still counts as
            // initialized and any later call only logs.
            m_initialized = true;

            if (!configuration.HasPlacements)
            {
                AdSupport.Log("No placements in configuration for type " + typeof(T).Name);
                return;
            }

            foreach (var placementConfiguration in configuration.placements)
            {
                // Entries without a name are skipped and get no event listeners.
                if (!string.IsNullOrEmpty(placementConfiguration.name))
                {
                    var placement = new T();
                    placement.Initialize(placementConfiguration);
                    placement.SetupEventListeners();
                    // A later placement with the same name replaces the earlier one; its listeners
                    // are removed here, since Terminate only walks the stored placements.
                    T replaced;
                    if (m_placements.TryGetValue(placement.Name, out replaced))
                    {
                        replaced.RemoveEventListeners();
                    }
                    m_placements[placement.Name] = placement;
                }
            }

            if (configuration.HasIntervals)
            {
                foreach (var intervalConfiguration in configuration.intervals)
                {
                    if (!string.IsNullOrEmpty(intervalConfiguration.id))
                    {
                        // A repeated id replaces the earlier settings and reloads its counters
                        // from PlayerPrefs.
                        m_intervalConfigurations[intervalConfiguration.id] = intervalConfiguration;
                        m_intervals[intervalConfiguration.id] = AdInterval.Create(intervalConfiguration.id);
                    }
                }
            }
        }

        public virtual void Terminate()
        {
            foreach (string placementName in m_placements.Keys)
            {
                m_placements[placementName].RemoveEventListeners();
            }
        }

        public void Load(string placement)
        {
            T placementInfo = GetPlacement(placement);
            if (placementInfo != null)
            {
                // A placement that already holds an ad is not asked to load again.
                if (placementInfo.IsReady)
                {
                    AdSupport.Log("Ad already loaded for placement " + placement + " <" + placementInfo.AdUnitId + ">");
                }
                else
                {
                    AdSupport.Log("Attempting to load ad for placement " + placement + " <" + placementInfo.AdUnitId + ">");
                    placementInfo.Load();
                }
            }
        }

        public void Show(string placement)
        {
            var placementInfo = GetPlacement(placement);
            if (placementInfo != null)
            {
                AdSupport.Log("Attempting to show ad for placement " + placement + " <" + placementInfo.AdUnitId + ">");

                // The impression is counted before the ad is asked to show, whether or not showing
                // then succeeds; placements without an interval skip this step.
                AdInterval interval = GetAdInterval(placementInfo.IntervalId);
                if (interval != null)
                {
                    interval.Shown();
                }

                placementInfo.Show();
            }
        }

        public bool IsReady(string placement)
        {
            var placementInfo = GetPlacement(placement);
            return placementInfo == null ? false : placementInfo.IsReady;
        }

        /// <summary>
        /// The saved counters of the placement's interval; null without such a placement or interval.
        /// </summary>
        public AdInterval GetPlacementInterval(string placement)
        {
            var placementInfo = GetPlacement(placement);
            return placementInfo == null ? null : GetAdInterval(placementInfo.IntervalId);
        }

        /// <summary>
        /// Returns true only if every configured delay has passed and today's cap is not reached.
        /// An unknown placement gives false, and a placement without interval settings gives true.
        /// By default each call also counts as one tick, even when the answer is false.
        /// </summary>
        public bool IsTimeForPlacement(string placement, bool tick = true)
        {
            AdSupport.Log("Check if time to show placement " + placement);
            var placementInfo = GetPlacement(placement);
            if (placementInfo == null)
            {
                AdSupport.Log("No ad placement found for placement " + placement);
                return false;
            }

            AdIntervalConfiguration intervalConfiguration = GetAdIntervalConfiguration(placementInfo.IntervalId);
            if (intervalConfiguration == null)
            {
                AdSupport.Log("No interval configuration found for placement " + placement + " <" + placementInfo.AdUnitId + ">");
                return true;
            }

            // Every check runs even after one fails, so each limit that blocks gets its own log
            // line.
            bool isTimeForPlaement = true;
            var adInterval = GetAdInterval(intervalConfiguration.id);
            var timeSpanSinceLastImpression = DateTime.Now - adInterval.LastImpressionDate;
            // Counts are compared before this call's tick. With tickDelay 3, the checks that see
            // 0, 1 and 2 ticks after an impression fail, and the fourth call passes.
            if (intervalConfiguration.tickDelay > adInterval.TickCount)
            {
                AdSupport.Log("tickDelay: " + intervalConfiguration.tickDelay + " TickCount: " + adInterval.TickCount);
                isTimeForPlaement = false;
            }
            if (intervalConfiguration.sessionTickDelay > adInterval.SessionTickCount)
            {
                AdSupport.Log("sessionTickDelay: " + intervalConfiguration.sessionTickDelay + " SessionTickCount: " + adInterval.SessionTickCount);
                isTimeForPlaement = false;
            }
            if (intervalConfiguration.totalTickDelay > adInterval.TotalTickCount)
            {
                AdSupport.Log("totalTickDelay: " + intervalConfiguration.totalTickDelay + " TotalTickCount: " + adInterval.TotalTickCount);
                isTimeForPlaement = false;
            }
            // timeDelay is in minutes: with the last ad 10 minutes ago and timeDelay 15, 15 > 10
            // holds and the placement is held back.
            if (intervalConfiguration.timeDelay > timeSpanSinceLastImpression.TotalMinutes)
            {
                AdSupport.Log("timeDelay: " + intervalConfiguration.timeDelay + " timeSpanSinceLastImpression: " + timeSpanSinceLastImpression.TotalMinutes);
                isTimeForPlaement = false;
            }
            // A maxImpressions of 0 means no daily cap; with a cap of 2, the check fails once two
            // ads were counted today.
            if (intervalConfiguration.maxImpressions > 0 && intervalConfiguration.maxImpressions <= adInterval.TodayImpressionCount)
            {
                AdSupport.Log("maxImpressions: " + intervalConfiguration.maxImpressions + " TodayImpressionCount: " + adInterval.TodayImpressionCount);
                isTimeForPlaement = false;
            }

            // The tick comes after the checks, so it only affects later calls; pass false to ask
            // without counting.
            if (tick)
            {
                adInterval.Tick();
            }

            AdSupport.Log("Check if time to show placement " + placement + " <" + placementInfo.AdUnitId + ">  returning " + isTimeForPlaement);
            return isTimeForPlaement;
        }

        protected T GetPlacement(string placement)
        {
            // For a reference placement type this stays null, which callers test as not found; a
            // null or empty name never reaches the dictionary.
            T result = default(T);
            if (!string.IsNullOrEmpty(placement))
            {
                m_placements.TryGetValue(placement, out result);
            }
            return result;
        }

        /// <summary>
        /// Reverse lookup for ad events that carry only an ad unit id. When several placements
        /// share the id, the first one found wins, and null means no placement uses it.
        /// </summary>
        protected string GetPlacementName(string adUnitId)
        {
            foreach (var placement in m_placements.Values)
            {
                if (placement.AdUnitId == adUnitId)
                {
                    return placement.Name;
                }
            }
            return null;
        }

        protected AdIntervalConfiguration GetAdIntervalConfiguration(string intervalId)
        {
            AdIntervalConfiguration result = null;
            if (!string.IsNullOrEmpty(intervalId))
            {
                m_intervalConfigurations.TryGetValue(intervalId, out result);
            }
            return result;
        }

        protected AdInterval GetAdInterval(string intervalId)
        {
            AdInterval result = null;
            if (!string.IsNullOrEmpty(intervalId))
            {
                m_intervals.TryGetValue(intervalId, out result);
            }
            return result;
        }
    }
}
