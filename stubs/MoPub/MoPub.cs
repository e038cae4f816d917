// Stand-in for the MoPub ads SDK (MoPub, MoPubManager): no ad network. Requests fail with no fill
// unless MoPubStandIn.AdsFill is set; then a request loads and a show runs the shown, (reward) and
// closed events. Events are raised during the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPubStandIn
{
    public static bool AdsFill = false;
    public static string RewardCurrency = "Hints";
    public static float RewardAmount = 1f;

    // Ad unit ids of every ad shown, in order.
    public static readonly List<string> Shown = new List<string>();

    // The ads still loaded expire (as the network would say) and the switches go back, for a fresh start in tests.
    public static void Reset()
    {
        MoPubManager.ExpireAll();
        AdsFill = false;
        RewardCurrency = "Hints";
        RewardAmount = 1f;
        Shown.Clear();
    }
}

public static class MoPub
{
    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
        Debug.Log("MoPub: interstitial ad units " + string.Join(",", adUnitIds));
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Debug.Log("MoPub: rewarded video ad units " + string.Join(",", adUnitIds));
    }

    public static void initializeRewardedVideo()
    {
    }

    /// <summary>
    /// keywords is ignored here; the MoPub SDK sends them with the ad request for targeting.
    /// </summary>
    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        MoPubManager.RequestInterstitial(adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        MoPubManager.ShowInterstitial(adUnitId);
    }

    /// <summary>
    /// mediationSettings, keywords, location and customerId are all dropped here, while the MoPub
    /// SDK passes them on with the request.
    /// </summary>
    public static void requestRewardedVideo(string adUnitId, object mediationSettings, string keywords,
        double latitude, double longitude, string customerId)
    {
        MoPubManager.RequestRewardedVideo(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        MoPubManager.ShowRewardedVideo(adUnitId);
    }
}

public class MoPubManager
{
    public class RewardedVideoData
    {
        public string adUnitId;
        public string currencyType;
        public float amount;

        public override string ToString()
        {
            return string.Format("adUnitId: {0}, currencyType: {1}, amount: {2}", adUnitId, currencyType, amount);
        }
    }

    public static event Action<string> onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action<string> onInterstitialShownEvent;
    public static event Action<string> onInterstitialClickedEvent;
    public static event Action<string> onInterstitialDismissedEvent;
    public static event Action<string> onInterstitialExpiredEvent;
    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<string> onRewardedVideoExpiredEvent;
    public static event Action<string> onRewardedVideoShownEvent;
    public static event Action<string> onRewardedVideoFailedToPlayEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
    public static event Action<string> onRewardedVideoClosedEvent;
    public static event Action<string> onRewardedVideoLeavingApplicationEvent;

    static readonly HashSet<string> loadedInterstitials = new HashSet<string>();
    static readonly HashSet<string> loadedVideos = new HashSet<string>();

    // Failure messages name the ad unit, as the game matches failures by the id inside the text.
    internal static void RequestInterstitial(string adUnitId)
    {
        if (MoPubStandIn.AdsFill)
        {
            loadedInterstitials.Add(adUnitId);
            Raise(onInterstitialLoadedEvent, adUnitId);
        }
        else
        {
            Raise(onInterstitialFailedEvent, "No fill for ad unit " + adUnitId);
        }
    }

    internal static void ShowInterstitial(string adUnitId)
    {
        if (!loadedInterstitials.Remove(adUnitId))
        {
            Debug.Log("MoPub: no interstitial loaded for ad unit " + adUnitId);
            return;
        }
        MoPubStandIn.Shown.Add(adUnitId);
        Raise(onInterstitialShownEvent, adUnitId);
        Raise(onInterstitialDismissedEvent, adUnitId);
    }

    internal static void RequestRewardedVideo(string adUnitId)
    {
        if (MoPubStandIn.AdsFill)
        {
            loadedVideos.Add(adUnitId);
            Raise(onRewardedVideoLoadedEvent, adUnitId);
        }
        else
        {
            Raise(onRewardedVideoFailedEvent, "No fill for ad unit " + adUnitId);
        }
    }

    internal static void ShowRewardedVideo(string adUnitId)
    {
        if (!loadedVideos.Remove(adUnitId))
        {
            Raise(onRewardedVideoFailedToPlayEvent, "No rewarded video loaded for ad unit " + adUnitId);
            return;
        }
        MoPubStandIn.Shown.Add(adUnitId);
        Raise(onRewardedVideoShownEvent, adUnitId);
        RewardedVideoData reward = new RewardedVideoData();
        reward.adUnitId = adUnitId;
        reward.currencyType = MoPubStandIn.RewardCurrency;
        reward.amount = MoPubStandIn.RewardAmount;
        if (onRewardedVideoReceivedRewardEvent != null) onRewardedVideoReceivedRewardEvent(reward);
        Raise(onRewardedVideoClosedEvent, adUnitId);
    }

    internal static void ExpireAll()
    {
        foreach (string adUnitId in new List<string>(loadedInterstitials)) Raise(onInterstitialExpiredEvent, adUnitId);
        foreach (string adUnitId in new List<string>(loadedVideos)) Raise(onRewardedVideoExpiredEvent, adUnitId);
        loadedInterstitials.Clear();
        loadedVideos.Clear();
    }

    static void Raise(Action<string> handlers, string arg)
    {
        if (handlers != null) handlers(arg);
    }
}
