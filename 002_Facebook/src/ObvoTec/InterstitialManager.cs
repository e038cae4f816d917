/*
 * Interstitial form of the fullscreen manager: on top of the base setup it loads the ad plugins
 * for each distinct ad unit and subscribes to the MoPubManager interstitial events. Each event's
 * ad unit id is mapped back to a placement name and passed on through this class's own events.
 * Their subscriber lists are static, so every instance shares them. The class also offers array
 * forms of Load and Show, which work through placement names in the order given.
 */
using System;

namespace ObvoTec
{
    public class InterstitialManager : FullscreenAdManager<InterstitialPlacement>
    {
        public InterstitialManager()
        {
        }

        /// <summary>
        /// These are static backing events: subscribing through any instance adds to the same list,
        /// and the handlers of each initialized instance raise it.
        /// </summary>
        private static event Action<string> m_OnLoaded;
        private static event Action m_OnFailed;
        private static event Action<string> m_OnShown;
        private static event Action<string> m_OnClicked;
        private static event Action<string> m_OnDismissed;
        private static event Action<string> m_OnExpired;

        public event Action<string> OnLoaded { add { m_OnLoaded += value; } remove { m_OnLoaded -= value; } }
        public event Action OnFailed { add { m_OnFailed += value; } remove { m_OnFailed -= value; } }
        public event Action<string> OnShown { add { m_OnShown += value; } remove { m_OnShown -= value; } }
        public event Action<string> OnClicked { add { m_OnClicked += value; } remove { m_OnClicked -= value; } }
        public event Action<string> OnDismissed { add { m_OnDismissed += value; } remove { m_OnDismissed -= value; } }
        public event Action<string> OnExpired { add { m_OnExpired += value; } remove { m_OnExpired -= value; } }

        public override void Initialize(AdFormatConfiguration configuration)
        {
            // Checked here as well as in the base, so plugin loading and event subscriptions are
            // not repeated on a second call.
            if (IsInitialized)
            {
                AdSupport.Log("Already initialized!");
                return;
            }

            AdSupport.Log("Initialize manager for interstitials");
            base.Initialize(configuration);

            // Runs after base.Initialize because the distinct ad unit ids come from the placements
            // built there.
            MoPub.loadInterstitialPluginsForAdUnits(DistinctAdUnitIds.ToArray());

            MoPubManager.onInterstitialLoadedEvent += InterstitialLoaded;
            MoPubManager.onInterstitialFailedEvent += InterstitialFailed;
            MoPubManager.onInterstitialShownEvent += InterstitialShown;
            MoPubManager.onInterstitialClickedEvent += InterstitialClicked;
            MoPubManager.onInterstitialDismissedEvent += InterstitialDismissed;
            MoPubManager.onInterstitialExpiredEvent += InterstitialExpired;
        }

        public override void Terminate()
        {
            base.Terminate();

            MoPubManager.onInterstitialLoadedEvent -= InterstitialLoaded;
            MoPubManager.onInterstitialFailedEvent -= InterstitialFailed;
            MoPubManager.onInterstitialShownEvent -= InterstitialShown;
            MoPubManager.onInterstitialClickedEvent -= InterstitialClicked;
            MoPubManager.onInterstitialDismissedEvent -= InterstitialDismissed;
            MoPubManager.onInterstitialExpiredEvent -= InterstitialExpired;
        }

        /// <summary>
        /// Each name goes through the base Load, so unknown names are skipped and ready ones are
        /// not reloaded.
        /// </summary>
        public void Load(string[] placements)
        {
            foreach (var placement in placements)
            {
                base.Load(placement);
            }
        }

        public void Show(string[] placements)
        {
            string placement = null;
            foreach (var placementId in placements)
            {
                // Because of the &&, IsTimeForPlacement ticks only ready placements, and the break
                // leaves later ones unchecked and unticked. For [a, b] with a not ready and b
                // ready and due, only b ticks and is shown.
                if (IsReady(placementId) && IsTimeForPlacement(placementId))
                {
                    placement = placementId;
                    break;
                }
            }

            if (placement != null)
            {
                base.Show(placement);
            }
        }

        /// <summary>
        /// Checks readiness only, without interval limits and without ticking.
        /// </summary>
        public string GetFirstReadyPlacement(string[] placements)
        {
            foreach (var placement in placements)
            {
                if (IsReady(placement))
                {
                    return placement;
                }
            }
            return null;
        }

        private void InterstitialLoaded(string adUnitId)
        {
            if (m_OnLoaded != null)
            {
                // The name is null when no placement uses this ad unit id.
                m_OnLoaded(GetPlacementName(adUnitId));
            }
        }

        private void InterstitialFailed(string errorMsg)
        {
            if (m_OnFailed != null)
            {
                // Failure events carry a message rather than an ad unit id, so no placement name
                // is passed on.
                m_OnFailed();
            }
        }

        private void InterstitialShown(string adUnitId)
        {
            if (m_OnShown != null)
            {
                m_OnShown(GetPlacementName(adUnitId));
            }
        }

        private void InterstitialClicked(string adUnitId)
        {
            if (m_OnClicked != null)
            {
                m_OnClicked(GetPlacementName(adUnitId));
            }
        }

        private void InterstitialDismissed(string adUnitId)
        {
            if (m_OnDismissed != null)
            {
                m_OnDismissed(GetPlacementName(adUnitId));
            }
        }

        private void InterstitialExpired(string adUnitId)
        {
            if (m_OnExpired != null)
            {
                m_OnExpired(GetPlacementName(adUnitId));
            }
        }
    }
}
