/*
 * Rewarded video form of the fullscreen manager. After the base setup it loads the plugins for
 * each distinct ad unit, starts rewarded video support only when placements exist, and subscribes
 * to the MoPubManager rewarded video events. Events that carry an ad unit id are turned into
 * placement names and logged, then raised through this class's events. Those events have static
 * subscriber lists shared by every instance. Error events pass their message on unchanged, and
 * reward events are converted into the class's own RewardedVideoData.
 */
using System;

namespace ObvoTec
{
    public class RewardedVideoManager : FullscreenAdManager<RewardedVideoPlacement>
    {
        public RewardedVideoManager()
        {
        }

        /// <summary>
        /// This payload is handed to OnReceivedReward, with the network's ad unit id replaced by
        /// the placement name; that name is null when no placement uses the ad unit.
        /// </summary>
        public class RewardedVideoData
        {
            public string Placement;
            public string CurrencyType;
            public float Amount;

            public RewardedVideoData()
            {
            }

            public override string ToString()
            {
                return string.Format("Placement: {0}, CurrencyType: {1}, Amount: {2}", Placement, CurrencyType, Amount);
            }
        }

        /// <summary>
        /// Static backing events, so the subscriber lists are shared by all instances.
        /// </summary>
        private static event Action<string> m_OnLoaded;
        private static event Action<string> m_OnFailed;
        private static event Action<string> m_OnExpired;
        private static event Action<string> m_OnShown;
        private static event Action<string> m_OnFailedToPlay;
        private static event Action<RewardedVideoData> m_OnReceivedReward;
        private static event Action<string> m_OnClosed;
        private static event Action<string> m_OnLeavingApplication;

        public event Action<string> OnLoaded { add { m_OnLoaded += value; } remove { m_OnLoaded -= value; } }
        public event Action<string> OnFailed { add { m_OnFailed += value; } remove { m_OnFailed -= value; } }
        public event Action<string> OnExpired { add { m_OnExpired += value; } remove { m_OnExpired -= value; } }
        public event Action<string> OnShown { add { m_OnShown += value; } remove { m_OnShown -= value; } }
        public event Action<string> OnFailedToPlay { add { m_OnFailedToPlay += value; } remove { m_OnFailedToPlay -= value; } }
        public event Action<RewardedVideoData> OnReceivedReward { add { m_OnReceivedReward += value; } remove { m_OnReceivedReward -= value; } }
        public event Action<string> OnClosed { add { m_OnClosed += value; } remove { m_OnClosed -= value; } }
        public event Action<string> OnRewardedVideoLeavingApplication { add { m_OnLeavingApplication += value; } remove { m_OnLeavingApplication -= value; } }

        public override void Initialize(AdFormatConfiguration configuration)
        {
            // Checked before the base call, so a second Initialize neither reloads plugins nor
            // adds a second set of handlers.
            if (IsInitialized)
            {
                AdSupport.Log("Already initialized!");
                return;
            }

            AdSupport.Log("Initialize manager for rewarded video");
            base.Initialize(configuration);

            // Uses the ad unit ids of the placements that base.Initialize just built; with no
            // placements the array is empty.
            MoPub.loadRewardedVideoPluginsForAdUnits(DistinctAdUnitIds.ToArray());

            // Rewarded video is started only when at least one named placement was configured.
            if (HasPlacements)
            {
                AdSupport.Log("Initializing MoPub with rewarded videos");
                MoPub.initializeRewardedVideo();
            }

            MoPubManager.onRewardedVideoLoadedEvent += RewardedVideoLoaded;
            MoPubManager.onRewardedVideoFailedEvent += RewardedVideoFailed;
            MoPubManager.onRewardedVideoExpiredEvent += RewardedVideoExpired;
            MoPubManager.onRewardedVideoShownEvent += RewardedVideoShown;
            MoPubManager.onRewardedVideoFailedToPlayEvent += RewardedVideoFailedToPlay;
            MoPubManager.onRewardedVideoReceivedRewardEvent += RewardedVideoReceivedReward;
            MoPubManager.onRewardedVideoClosedEvent += RewardedVideoClosed;
            MoPubManager.onRewardedVideoLeavingApplicationEvent += RewardedVideoLeavingApplication;
        }

        public override void Terminate()
        {
            // The base call unhooks each placement's listeners; the lines below unhook this
            // manager's own handlers.
            base.Terminate();

            MoPubManager.onRewardedVideoLoadedEvent -= RewardedVideoLoaded;
            MoPubManager.onRewardedVideoFailedEvent -= RewardedVideoFailed;
            MoPubManager.onRewardedVideoExpiredEvent -= RewardedVideoExpired;
            MoPubManager.onRewardedVideoShownEvent -= RewardedVideoShown;
            MoPubManager.onRewardedVideoFailedToPlayEvent -= RewardedVideoFailedToPlay;
            MoPubManager.onRewardedVideoReceivedRewardEvent -= RewardedVideoReceivedReward;
            MoPubManager.onRewardedVideoClosedEvent -= RewardedVideoClosed;
            MoPubManager.onRewardedVideoLeavingApplicationEvent -= RewardedVideoLeavingApplication;
        }

        private void RewardedVideoLoaded(string adUnitId)
        {
            // The placement name is null when no placement uses this ad unit id; it is logged and
            // passed on as is.
            var placement = GetPlacementName(adUnitId);
            AdSupport.Log("Rewarded video loaded for placement <" + placement + ">");
            if (m_OnLoaded != null)
            {
                m_OnLoaded(placement);
            }
        }

        /// <summary>
        /// Failure events carry only a message, so subscribers get the raw text and no placement
        /// name.
        /// </summary>
        private void RewardedVideoFailed(string errorMsg)
        {
            AdSupport.Log("Rewarded video failed: " + errorMsg);
            if (m_OnFailed != null)
            {
                m_OnFailed(errorMsg);
            }
        }

        private void RewardedVideoExpired(string adUnitId)
        {
            var placement = GetPlacementName(adUnitId);
            AdSupport.Log("Rewarded video expired for placement <" + placement + ">");
            if (m_OnExpired != null)
            {
                m_OnExpired(placement);
            }
        }

        private void RewardedVideoShown(string adUnitId)
        {
            var placement = GetPlacementName(adUnitId);
            AdSupport.Log("Rewarded video shown for placement <" + placement + ">");
            if (m_OnShown != null)
            {
                m_OnShown(placement);
            }
        }

        private void RewardedVideoFailedToPlay(string errorMsg)
        {
            AdSupport.Log("Rewarded video failed to play: " + errorMsg);
            if (m_OnFailedToPlay != null)
            {
                m_OnFailedToPlay(errorMsg);
            }
        }

        private void RewardedVideoReceivedReward(MoPubManager.RewardedVideoData rewardedVideoData)
        {
            var placement = GetPlacementName(rewardedVideoData.adUnitId);
            AdSupport.Log("Rewarded video received reward for placement <" + placement + "> with reward data " + rewardedVideoData.ToString());
            if (m_OnReceivedReward != null)
            {
                // The payload is built only when someone is subscribed; the log line above runs
                // either way.
                var data = new RewardedVideoData();
                data.Placement = placement;
                data.CurrencyType = rewardedVideoData.currencyType;
                data.Amount = rewardedVideoData.amount;

                m_OnReceivedReward(data);
            }
        }

        private void RewardedVideoClosed(string adUnitId)
        {
            var placement = GetPlacementName(adUnitId);
            AdSupport.Log("Rewarded video closed for placement <" + placement + ">");
            if (m_OnClosed != null)
            {
                m_OnClosed(placement);
            }
        }

        private void RewardedVideoLeavingApplication(string adUnitId)
        {
            var placement = GetPlacementName(adUnitId);
            AdSupport.Log("Rewarded video leaving application for placement <" + placement + ">");
            if (m_OnLeavingApplication != null)
            {
                m_OnLeavingApplication(placement);
            }
        }
    }
}
