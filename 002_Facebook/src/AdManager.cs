using System;
using Fenlera;
using ObvoTec;
using TorroVel;
using UniRx;
using UnityEngine;

/// <summary>
/// The game's side of ObvoTec: sets it up from the client settings, keeps a rewarded video loaded,
/// grants its reward in hints and shows interstitials between levels by board size.
/// </summary>
public class AdManager : Singleton<AdManager>
{
    /// <summary>
    /// Client property holding the ObvoTec setup as JSON text.
    /// </summary>
    private const string AdConfigurationKey = "ObvoTec";
    private const string RewardedVideoPlacementName = "RewardedVideo";
    private const string RewardedVideoHintReason = "rewardedVideo";

    [SerializeField] private ChoiceAlertView m_rewardedVideoAlert = null;

    public event Action OnRewardedVideoLoaded;
    public event Action OnRewardedVideoDismissed;
    public event Action OnRewardedVideoReceivedReward;

    private void Awake()
    {
        // ObvoTec's events are static, so they are removed again in OnDestroy.
        AdSupport.RewardedVideo.OnLoaded += RewardedVideoLoaded;
        AdSupport.RewardedVideo.OnReceivedReward += RewardedVideoReceivedReward;
        AdSupport.RewardedVideo.OnClosed += RewardedVideoClosed;
        // Every settings reply is applied; AdSupport skips a setup it already has.
        MessageBroker.Default.Receive<TorroVel.Settings>().Subscribe(settings => InitializeAds()).AddTo(this);
    }

    private void OnDestroy()
    {
        AdSupport.RewardedVideo.OnLoaded -= RewardedVideoLoaded;
        AdSupport.RewardedVideo.OnReceivedReward -= RewardedVideoReceivedReward;
        AdSupport.RewardedVideo.OnClosed -= RewardedVideoClosed;
    }

    private void InitializeAds()
    {
        AdSupport.Initialize(Spitfire.Common.GetClientProperty<string>(AdConfigurationKey, null));
        AdSupport.RewardedVideo.Load(RewardedVideoPlacementName);
    }

    /// <summary>
    /// Peeks at the caps without ticking them, so asking often does not use up a tick delay.
    /// </summary>
    public bool IsRewardedVideoReady()
    {
        return AdSupport.RewardedVideo.IsReady(RewardedVideoPlacementName)
            && AdSupport.RewardedVideo.IsTimeForPlacement(RewardedVideoPlacementName, false);
    }

    public void TryToShowRewardedVideo()
    {
        if (IsRewardedVideoReady())
        {
            AdSupport.RewardedVideo.Show(RewardedVideoPlacementName);
        }
    }

    /// <summary>
    /// Asks the player first; the video plays only on confirm.
    /// </summary>
    public void ShowRewardedVideoAlert()
    {
        m_rewardedVideoAlert.ClearDelegates();
        m_rewardedVideoAlert.OnConfirm += TryToShowRewardedVideo;
        Singleton<AlertViewManager>.Instance.Show(m_rewardedVideoAlert);
    }

    /// <summary>
    /// When the last rewarded video started; DateTime.MinValue before the first one.
    /// </summary>
    public DateTime LastImpression
    {
        get
        {
            AdInterval interval = AdSupport.RewardedVideo.GetPlacementInterval(RewardedVideoPlacementName);
            return interval == null ? DateTime.MinValue : interval.LastImpressionDate;
        }
    }

    /// <summary>
    /// Rewarded videos started today (local calendar day).
    /// </summary>
    public int ImpressionsToday
    {
        get
        {
            AdInterval interval = AdSupport.RewardedVideo.GetPlacementInterval(RewardedVideoPlacementName);
            return interval == null ? 0 : (int)interval.TodayImpressionCount;
        }
    }

    /// <summary>
    /// Interstitial placements are named by board height ("Board4"), so the setup can give each
    /// board size its own interval or leave small boards without ads.
    /// </summary>
    public void LoadInterstitial(int boardHeight)
    {
        AdSupport.Interstitial.Load(new[] { InterstitialPlacementName(boardHeight) });
    }

    /// <summary>
    /// Shown only when loaded and due; each call with a loaded ad counts as a tick.
    /// </summary>
    public void TryToShowInterstitial(int boardHeight)
    {
        AdSupport.Interstitial.Show(new[] { InterstitialPlacementName(boardHeight) });
    }

    /// <summary>
    /// Loaded, without asking the caps.
    /// </summary>
    public bool IsInterstitialReady(int boardHeight)
    {
        return AdSupport.Interstitial.IsReady(InterstitialPlacementName(boardHeight));
    }

    private static string InterstitialPlacementName(int boardHeight)
    {
        return "Board" + boardHeight;
    }

    /// <summary>
    /// Logs whether the device gives an advertising id, i.e. whether ad tracking is allowed.
    /// </summary>
    public static void LogAdTrackingSetting()
    {
        bool trackingEnabled = !string.IsNullOrEmpty(GeniusUtils.GetAdvertisingIdentifier());
        VelronoEvents.LogCustomEvent("AdTracking", TrackVars.Create().Add("enabled", trackingEnabled));
    }

    private void RewardedVideoLoaded(string placement)
    {
        if (OnRewardedVideoLoaded != null)
        {
            OnRewardedVideoLoaded();
        }
    }

    /// <summary>
    /// The hints granted are the amount the ad network reports for the video.
    /// </summary>
    private void RewardedVideoReceivedReward(RewardedVideoManager.RewardedVideoData data)
    {
        Spitfire.WordBrainMethods.GiveHints((int)data.Amount, RewardedVideoHintReason);
        if (OnRewardedVideoReceivedReward != null)
        {
            OnRewardedVideoReceivedReward();
        }
    }

    /// <summary>
    /// The next video is requested as soon as one closes, so the button's countdown can end on a
    /// loaded ad.
    /// </summary>
    private void RewardedVideoClosed(string placement)
    {
        if (OnRewardedVideoDismissed != null)
        {
            OnRewardedVideoDismissed();
        }
        AdSupport.RewardedVideo.Load(RewardedVideoPlacementName);
    }
}
