/*
 * Holds the rewarded-video settings that Json.NET fills from the "RewardedVideos" client property,
 * and turns them into yes/no answers for each ad placement. Every placement check first requires
 * the master Enabled switch. The three popup placements also require AdManager's impression count
 * for today to be below MaxImpressions, while the buttons ignore that cap. A missing section reads
 * as disabled, but the value accessors assume their section is present.
 */
using Fenlera;
using Newtonsoft.Json;
using System;

[Serializable]
public class RewardedVideoConfig {
	#region Config Properties
	[JsonProperty("Enabled")]
	EnableConfig m_enabled;

	[JsonProperty("Reward")]
	CurrencyConfig m_reward;

	/// <summary>
	/// A daily cap on impressions as counted by AdManager; when this section is absent, the cap
	/// never applies.
	/// </summary>
	[JsonProperty("MaxImpressions")]
	IntConfig m_maxImpressions;

	// Ad placement triggers

	[JsonProperty("MainButton")]
	EnableConfig m_mainButton;

	[JsonProperty("LevelListButton")]
	EnableConfig m_levelListButton;

	[JsonProperty("PackListButton")]
	EnableConfig m_packListButton;

	[JsonProperty("BoardButton")]
	EnableConfig m_boardButton;

	[JsonProperty("PackCompleteButton")]
	EnableConfig m_packCompleteButton;

	[JsonProperty("GameCompleteButton")]
	EnableConfig m_gameCompleteButton;

	[JsonProperty("CreatePuzzleButton")]
	EnableConfig m_createPuzzleButton;

	[JsonProperty("PuzzleCreatedButton")]
	EnableConfig m_puzzleCreatedButton;

	/// <summary>
	/// Enable-plus-delay settings; only the hints popup's minute delay is exposed below.
	/// </summary>
	[JsonProperty("BoardPopupHints")]
	EnableDelayConfig m_boardPopupHints;

	[JsonProperty("BoardPopupStuck")]
	EnableDelayConfig m_boardPopupStuck;

	[JsonProperty("StorePopupNoPurchase")]
	EnableConfig m_storePopupNoPurchase;

	[JsonProperty("CountdownTimer")]
	IntConfig m_countdownTimer;

	[JsonProperty("LocalNotification")]
	LocalNotificationConfig m_localNotification;
	#endregion

	#region Public Accessors
	public bool IsEnabled {
		get { return m_enabled != null && m_enabled.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowMainButton {
		get { return IsEnabled && m_mainButton != null && m_mainButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowLevelListButton {
		get { return IsEnabled && m_levelListButton != null && m_levelListButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowPackListButton {
		get { return IsEnabled && m_packListButton != null && m_packListButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowBoardButton {
		get { return IsEnabled && m_boardButton != null && m_boardButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowPackCompleteButton {
		get { return IsEnabled && m_packCompleteButton != null && m_packCompleteButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowGameCompleteButton {
		get { return IsEnabled && m_gameCompleteButton != null && m_gameCompleteButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowCreatePuzzleButton {
		get { return IsEnabled && m_createPuzzleButton != null && m_createPuzzleButton.IsEnabledAndHasMetConditions; }
	}

	public bool ShouldShowPuzzleCreatedButton {
		get { return IsEnabled && m_puzzleCreatedButton != null && m_puzzleCreatedButton.IsEnabledAndHasMetConditions; }
	}

	/// <summary>
	/// Example: with MaxImpressions 3 and ImpressionsToday 3, HasExceededMaxImpressions is true, so
	/// this returns false even if the popup is enabled.
	/// </summary>
	public bool CanUseBoardPopupHints {
		get { return IsEnabled && !HasExceededMaxImpressions && m_boardPopupHints != null && m_boardPopupHints.IsEnabledAndHasMetConditions; }
	}

	public bool CanUseBoardPopupStuck {
		get { return IsEnabled && !HasExceededMaxImpressions && m_boardPopupStuck != null && m_boardPopupStuck.IsEnabledAndHasMetConditions; }
	}

	public bool CanUseStorePopupNoPurchase {
		get { return IsEnabled && !HasExceededMaxImpressions && m_storePopupNoPurchase != null && m_storePopupNoPurchase.IsEnabledAndHasMetConditions; }
	}

	/// <summary>
	/// Uses &gt;=, so reaching the cap already counts as exceeded.
	/// </summary>
	public bool HasExceededMaxImpressions {
		get { return m_maxImpressions != null && Singleton<AdManager>.Instance.ImpressionsToday >= m_maxImpressions.Value; }
	}

	public bool HasLocalNotification {
		get { return IsEnabled && m_localNotification != null && m_localNotification.IsEnabled; }
	}

	/// <summary>
	/// Reads m_localNotification without a null check, so HasLocalNotification is the guard to test
	/// first.
	/// </summary>
	public DateTime NotificationFireDate {
		get { return m_localNotification.GetFireDate(); }
	}

	public int RewardAmount {
		get { return m_reward.Value; }
	}

	/// <summary>
	/// Throws NullReferenceException when BoardPopupHints is missing; CanUseBoardPopupHints returns
	/// false in that case and can be checked first.
	/// </summary>
	public int BoardPoupHintMinuteDelay {
		get { return m_boardPopupHints.MinuteDelay; }
	}

	/// <summary>
	/// A zero or negative value counts as no countdown, as does a missing section.
	/// </summary>
	public bool HasCountdownTime {
		get { return m_countdownTimer != null && m_countdownTimer.Value > 0; }
	}

	public int CountdownTime {
		get { return m_countdownTimer.Value; }
	}
	#endregion

	#region Config Accessor
	/// <summary>
	/// Reads the RewardedVideos client property through Spitfire.Common, passing an empty config as
	/// the fallback argument.
	/// </summary>
	public static RewardedVideoConfig GetConfig() {
		return Spitfire.Common.GetClientProperty("RewardedVideos", new RewardedVideoConfig());
	}
	#endregion
}
