/*
 * Handles one interstitial placement: it takes its name, ad unit id and interval id from a
 * placement configuration, then loads and shows ads for its ad unit. Every instance subscribes to
 * the global MoPubManager interstitial events and reacts only to those for its own ad unit. It
 * records the loaded flag in a static table keyed by ad unit id. Placements that share an ad unit
 * therefore share readiness, so a load or show by one is seen by the others.
 */
using System;
using System.Collections.Generic;

namespace ObvoTec
{
    public class InterstitialPlacement : IFullscreenPlacement
    {
        /// <summary>
        /// Shared by all instances and keyed by ad unit id; entries are only ever set to true or
        /// false, never removed.
        /// </summary>
        private static IDictionary<string, bool> m_adUnitLoaded = new Dictionary<string, bool>();
        private string m_name;
        private string m_adUnitId;
        private string m_intervalId;

        public InterstitialPlacement()
        {
        }

        public string Name { get { return m_name; } }
        public string AdUnitId { get { return m_adUnitId; } }
        public string IntervalId { get { return m_intervalId; } }

        public void Initialize(AdPlacementConfiguration configuraiton)
        {
            m_name = configuraiton.name;
            m_adUnitId = configuraiton.adUnitId;
            m_intervalId = configuraiton.intervalId;
        }

        public void SetupEventListeners()
        {
            AdSupport.Log("SetupEventListeners for interstitial with adUnitId: " + m_adUnitId);
            // Every instance hears every interstitial event, and the handlers below filter by ad
            // unit id; RemoveEventListeners undoes exactly these subscriptions.
            MoPubManager.onInterstitialLoadedEvent += OnInterstitialLoaded;
            MoPubManager.onInterstitialFailedEvent += OnInterstitialFailed;
            MoPubManager.onInterstitialShownEvent += OnInterstitialShown;
            MoPubManager.onInterstitialClickedEvent += OnInterstitialClicked;
            MoPubManager.onInterstitialDismissedEvent += OnInterstitialDismissed;
            MoPubManager.onInterstitialExpiredEvent += OnInterstitialExpired;
        }

        public void RemoveEventListeners()
        {
            AdSupport.Log("RemoveEventListeners for interstitial with adUnitId: " + m_adUnitId);
            MoPubManager.onInterstitialLoadedEvent -= OnInterstitialLoaded;
            MoPubManager.onInterstitialFailedEvent -= OnInterstitialFailed;
            MoPubManager.onInterstitialShownEvent -= OnInterstitialShown;
            MoPubManager.onInterstitialClickedEvent -= OnInterstitialClicked;
            MoPubManager.onInterstitialDismissedEvent -= OnInterstitialDismissed;
            MoPubManager.onInterstitialExpiredEvent -= OnInterstitialExpired;
        }

        public void Load()
        {
            // With an empty ad unit id, Load and Show do nothing.
            if (!string.IsNullOrEmpty(m_adUnitId))
            {
                AdSupport.Log("Attempting to load ad with id " + m_adUnitId);
                MoPub.requestInterstitialAd(m_adUnitId, string.Empty);
            }
        }

        public void Show()
        {
            if (!string.IsNullOrEmpty(m_adUnitId))
            {
                AdSupport.Log("Attempting to show ad with id " + m_adUnitId);
                MoPub.showInterstitialAd(m_adUnitId);
            }
        }

        public bool IsReady
        {
            get
            {
                bool isReady = false;
                // An unknown or empty ad unit id reads as not ready.
                if (!string.IsNullOrEmpty(m_adUnitId))
                {
                    m_adUnitLoaded.TryGetValue(m_adUnitId, out isReady);
                }
                return isReady;
            }
            set
            {
                if (!string.IsNullOrEmpty(m_adUnitId))
                {
                    m_adUnitLoaded[m_adUnitId] = value;
                }
            }
        }
        
        private bool shouldHandleEventWithAdUnitId(string adUnitId)
        {
            // Plain string equality, so two placements with the same ad unit id both handle the
            // event.
            return m_adUnitId == adUnitId;
        }

        private void OnInterstitialLoaded(string adUnitId)
        {
            if (shouldHandleEventWithAdUnitId(adUnitId))
            {
                AdSupport.Log("Loaded ad with id " + m_adUnitId);
                IsReady = true;
            }
        }

        private void OnInterstitialFailed(string errorMsg)
        {
            // Failure callbacks carry only a message, so the ad unit is matched by searching the
            // message for this placement's id. An empty id is excluded because every message
            // contains the empty string.
            if (!string.IsNullOrEmpty(m_adUnitId) && errorMsg.Contains(m_adUnitId))
            {
                AdSupport.Log("Interstitial failed: " + errorMsg);
                IsReady = false;
            }
        }

        private void OnInterstitialShown(string adUnitId)
        {
            if (shouldHandleEventWithAdUnitId(adUnitId))
            {
                // Shown, dismissed and expired events all clear the flag, so IsReady stays false
                // until the next loaded event for this ad unit.
                IsReady = false;
            }
        }

        private void OnInterstitialClicked(string adUnitId)
        {
        }

        private void OnInterstitialDismissed(string adUnitId)
        {
            if (shouldHandleEventWithAdUnitId(adUnitId))
            {
                IsReady = false;
            }
        }

        private void OnInterstitialExpired(string adUnitId)
        {
            if (shouldHandleEventWithAdUnitId(adUnitId))
            {
                IsReady = false;
            }
        }
    }
}
