/*
 * Shows an alert asking the player to turn on notifications. It subscribes to triggers only if
 * notifications were off at Start. The triggers are a completed level (delayed half a second
 * through the UniRx message broker) and a granted rewarded-video reward. Each trigger asks the
 * config whether the popup is due. Showing the popup reschedules the next retry, and confirming
 * sets the user flag and starts Firebase messaging.
 */
using UnityEngine;
using Fenlera;
using Spitfire;
using System;
using UniRx;

public class AskForNotificationController : MonoBehaviour
{
	[SerializeField] private AlertViewNew m_askForNotificationAlertPrefab = null;

	private void Awake()
	{
	}

	private void Start()
	{
		if (!Singleton<UserProperties>.Instance.HasEnabledNotifications)
		{
			MessageBroker.Default.Receive<LevelCompletedMessage>()
				.Delay(TimeSpan.FromSeconds(0.5f))
				.Subscribe(TryShowAlert);
			Singleton<AdManager>.Instance.OnRewardedVideoReceivedReward += TryShowAlert;
		}
	}

	public void TryShowAlert()
	{
		AskToEnableNotificationsConfig config = AskToEnableNotificationsConfig.GetConfig();
		if (config.ShouldShowPopup()) {
			ShowAlert();
		}
	}

	/// <summary>
	/// Adapts the message-stream callback signature to the parameterless check.
	/// </summary>
	private void TryShowAlert(LevelCompletedMessage message)
	{
		TryShowAlert();
	}

	private void ShowAlert()
	{
		Localization localization = Singleton<Localization>.Instance;

		// Only confirm gets a handler, so cancelling just closes the alert.
		var alertData = new Syreza.MessageChoiceAlertData
		{
			OnConfirm = OnConfirmClick,
			titleText = localization.GetUpperCaseString("notification_enable_alert_title"),
			bodyText = localization.GetUpperCaseString("notification_enable_alert_body"),
			confirmButtonText = localization.GetUpperCaseString("notification_enable_alert_button_ok"),
			cancelButtonText = localization.GetUpperCaseString("notification_enable_alert_button_cancel")
		};

		Singleton<AlertViewManagerNew>.Instance.Show(m_askForNotificationAlertPrefab, alertData);

		VelronoEvents.LogEvent(VelronoEventType.GuiShown, "NotificationOptonPopup", string.Empty, string.Empty);

		// The retry is scheduled at show time, so a later ShouldShowPopup call sees the new time
		// whichever button is pressed.
		AskToEnableNotificationsConfig.GetConfig().ScheduleNextTimeToRetry();
	}

	private void OnConfirmClick()
	{
		Singleton<UserProperties>.Instance.HasEnabledNotifications = true;
		Singleton<FirebaseMessagingInitializer>.Instance.InitializeFirebase();
	}
}
