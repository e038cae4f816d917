/*
 * Loads and shows a rewarded video for one ad unit through MoPub. Its load state is kept in a
 * dictionary shared by all instances and keyed by ad unit id. Initialize copies the placement
 * settings, and SetupEventListeners subscribes to MoPubManager's global rewarded-video events;
 * every handler ignores events for other ad units. Load sets the state to Pending and requests a
 * video, and the loaded event makes it Ready. Failure, failure to play, expiry, close or being
 * shown returns the state to None, so the next Load requests again.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ObvoTec
{
  public class RewardedVideoPlacement : IFullscreenPlacement
  {
    private string m_name;
    private string m_adUnitId;
    private string m_intervalId;

    private enum State
    {
      None,
      Ready,
      Pending
    }

    /// <summary>
    /// Static, so placements with the same ad unit id share one state: a Load from either is
    /// refused while the other is Pending, and both see Ready.
    /// </summary>
    private static IDictionary<string, State> m_adUnitLoaded = new Dictionary<string, State>();

    public RewardedVideoPlacement()
    {

    }

    public string Name
    {
      get { return m_name; }
    }

    public string AdUnitId
    {
      get { return m_adUnitId; }
    }

    public string IntervalId
    {
      get { return m_intervalId; }
    }

    public void Initialize(AdPlacementConfiguration configuration)
    {
      m_name = configuration.name;
      m_adUnitId = configuration.adUnitId;
      m_intervalId = configuration.intervalId;
    }

    /// <summary>
    /// Pair each call with RemoveEventListeners. Subscribing twice adds every handler twice, and a
    /// single removal then leaves one copy attached.
    /// </summary>
    public void SetupEventListeners()
    {
      AdSupport.Log("SetupEventListeners for rewarded video with adUnitId: " + m_adUnitId);
      MoPubManager.onRewardedVideoLoadedEvent += OnVideoLoaded;
      MoPubManager.onRewardedVideoFailedEvent += OnVideoFailed;
      MoPubManager.onRewardedVideoFailedToPlayEvent += OnVideoFailedToPlay;
      MoPubManager.onRewardedVideoExpiredEvent += OnVideoExpired;
      MoPubManager.onRewardedVideoClosedEvent += OnVideoClosed;
      MoPubManager.onRewardedVideoLeavingApplicationEvent += OnVideoLeavingApplication;
      MoPubManager.onRewardedVideoReceivedRewardEvent += OnVideoReceivedReward;
      MoPubManager.onRewardedVideoShownEvent += OnVideoShown;
    }

    public void RemoveEventListeners()
    {
      AdSupport.Log("RemoveEventListeners for rewarded video with adUnitId: " + m_adUnitId);
      MoPubManager.onRewardedVideoLoadedEvent -= OnVideoLoaded;
      MoPubManager.onRewardedVideoFailedEvent -= OnVideoFailed;
      MoPubManager.onRewardedVideoFailedToPlayEvent -= OnVideoFailedToPlay;
      MoPubManager.onRewardedVideoExpiredEvent -= OnVideoExpired;
      MoPubManager.onRewardedVideoClosedEvent -= OnVideoClosed;
      MoPubManager.onRewardedVideoLeavingApplicationEvent -= OnVideoLeavingApplication;
      MoPubManager.onRewardedVideoReceivedRewardEvent -= OnVideoReceivedReward;
      MoPubManager.onRewardedVideoShownEvent -= OnVideoShown;
    }

    /// <summary>
    /// Returns without requesting while the state is Ready or Pending, so repeated calls send at
    /// most one request until the state goes back to None. A null or empty ad unit id does nothing.
    /// </summary>
    public void Load()
    {
      if (IsReady) {
        AdSupport.Log("Rewarded video already loaded with id " + m_adUnitId);
        return;
      }

      if (IsPending) {
        AdSupport.Log("Rewarded video already requested with id " + m_adUnitId);
        return;
      }

      if (!string.IsNullOrEmpty(m_adUnitId)) {
        AdSupport.Log("Attempting to load rewarded video with id " + m_adUnitId);

        // Pending is set before requesting, so a second Load before the loaded or failed event is
        // refused.
        SetState(State.Pending);

        MoPub.requestRewardedVideo(m_adUnitId, null, null, 99999d, 99999d, null);
      }
    }

    /// <summary>
    /// Does not check IsReady. The state changes only when MoPub reports the video shown, closed or
    /// failed.
    /// </summary>
    public void Show()
    {
      if (!string.IsNullOrEmpty(m_adUnitId)) {
        AdSupport.Log("Attempting to show rewarded video with id " + m_adUnitId);
        MoPub.showRewardedVideo(m_adUnitId);
      }
    }

    public bool IsReady
    {
      get
      {
        // A missing entry, or a null or empty ad unit id, reads as None, so the result is false.
        State adUnitLoadState = State.None;
        if (!string.IsNullOrEmpty(m_adUnitId))
          m_adUnitLoaded.TryGetValue(m_adUnitId, out adUnitLoadState);
        return adUnitLoadState == State.Ready;
      }
    }

    private bool IsPending
    {
      get {
        State adUnitLoadState = State.None;
        if (!string.IsNullOrEmpty(m_adUnitId))
          m_adUnitLoaded.TryGetValue(m_adUnitId, out adUnitLoadState);
        return adUnitLoadState == State.Pending;
      }
    }

    private void SetState(State state)
    {
      if (!string.IsNullOrEmpty(m_adUnitId))
        m_adUnitLoaded[m_adUnitId] = state;
    }

    /// <summary>
    /// Exact string match, so an event's id must equal this placement's id character for character.
    /// </summary>
    private bool ShouldHandleEventWithAdUnitId(string adUnitId)
    {
      return m_adUnitId == adUnitId;
    }

    private void OnVideoLoaded(string adUnitId)
    {
      if (ShouldHandleEventWithAdUnitId(adUnitId)) {
        AdSupport.Log("Rewarded video loaded with id " + adUnitId);
        SetState(State.Ready);
      }
    }

    /// <summary>
    /// Failure events carry only a message, so this placement claims any message that contains its
    /// ad unit id.
    /// </summary>
    private void OnVideoFailed(string errorMsg)
    {
      if (!string.IsNullOrEmpty(m_adUnitId) && errorMsg.Contains(m_adUnitId)) {
        AdSupport.Log("Rewarded video failed: " + errorMsg);
        SetState(State.None);
      }
    }

    private void OnVideoFailedToPlay(string errorMsg)
    {
      if (!string.IsNullOrEmpty(m_adUnitId) && errorMsg.Contains(m_adUnitId)) {
        AdSupport.Log("Rewarded video failed to play: " + errorMsg);
        SetState(State.None);
      }
    }

    private void OnVideoExpired(string adUnitId)
    {
      if (ShouldHandleEventWithAdUnitId(adUnitId)) {
        AdSupport.Log("Rewarded video expired with id " + adUnitId);
        SetState(State.None);
      }
    }

    private void OnVideoClosed(string adUnitId)
    {
      if (ShouldHandleEventWithAdUnitId(adUnitId)) {
        AdSupport.Log("Rewarded video closed with id " + adUnitId);
        SetState(State.None);
      }
    }

    private void OnVideoLeavingApplication(string adUnitId)
    {

    }

    private void OnVideoReceivedReward(MoPubManager.RewardedVideoData rewardedVideoData)
    {

    }

    /// <summary>
    /// Shown resets the state to None at once, so a Load during or after playback requests the next
    /// video.
    /// </summary>
    private void OnVideoShown(string adUnitId)
    {
      if (ShouldHandleEventWithAdUnitId(adUnitId)) {
        AdSupport.Log("Rewarded video shown with id " + adUnitId);
        SetState(State.None);
      }
    }
  }
}
