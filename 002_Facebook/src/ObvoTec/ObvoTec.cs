using System;
using UnityEngine;

namespace ObvoTec {
    /// <summary>
    /// Parent class for Ad placements.
    /// </summary>
    [Serializable]
    public abstract class AdPlacement {
        /// <summary>
        /// Placement name
        /// </summary>
        public string name;

        /// <summary>
        /// The ad unit id.
        /// </summary>
        public string adUnitId;

        /// <summary>
        /// The interval configuration id.
        /// </summary>
        public string intervalId;
    }

    /// <summary>
    /// Banner configuration. Holds the banner placements.
    /// </summary>
    [Serializable]
    public class BannerConfiguration {
        /// <summary>
        /// Banner placements carry no interval arrays, unlike interstitials and rewarded video.
        /// </summary>
        public BannerPlacement[] placements;
    }

    /// <summary>
    /// Interstitial configuration. Holds the Interstitial placements and intervals.
    /// </summary>
    [Serializable]
    public class InterstitialsConfiguration {
        /// <summary>
        /// Each placement's intervalId is matched against the interval entries listed beside it.
        /// </summary>
        public InterstitialPlacement[] placements;
        public AdIntervalConfiguration[] intervals;
    }

    /// <summary>
    /// Rewarded Video configuration. Holds the Rewarded Video placements and intervals.
    /// </summary>
    [Serializable]
    public class RewardedVideoConfiguration {
        public RewardedVideoPlacement[] placements;
        /// <summary>
        /// Named intervalConfigurations here but intervals on interstitials, so serialized data
        /// must use the matching key per type.
        /// </summary>
        public AdIntervalConfiguration[] intervalConfigurations;
    }
    
    /// <summary>
    /// Startup network. Holds the network name, whether it should start and an optional dictionary.
    /// </summary>
    public class StartupNetwork{
        /// <summary>
        /// All fields are private and the class is not marked Serializable, so Unity serialization
        /// never fills them.
        /// </summary>
        private string name;
        private bool shouldStart;
        private System.Collections.Generic.IDictionary<string, System.Object> data;
    }
}
