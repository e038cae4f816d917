/*
 * Schedules the game's local reminder notifications and keeps the server's push registration in
 * step with the device token, on top of the NotificationScheduler base. ScheduleNotifications adds
 * up to two notifications: a daily-challenge one for tomorrow at 10:00 with do-not-disturb limits
 * read from client properties, and a rewarded-video one at the config's fire date.
 * UpdateDeviceToken reads the token through an Android Java class, and PlayerPrefs under TokenKey
 * keeps the last token handed to RegisterPushId, so an unchanged token is not sent again.
 */
using System;
using UnityEngine;
using Fenlera;
using Spitfire;
using System.Text;

using TorroVel;
using UserMethods = Spitfire.UserMethods;

public class NotificationController : NotificationScheduler {
    public NotificationController() : base() {
    }

    /// <summary>
    /// PlayerPrefs key for the last device token passed to RegisterPushId; each UpdateDeviceToken
    /// call compares the fresh token against it.
    /// </summary>
    private static readonly string TokenKey = "DeviceToken";
    private static readonly string FirebaseTokenKey = "FirebaseIOSToken";

    /// <summary>
    /// Offers the opt-in, as after a level or a reward, to a player who has not enabled
    /// notifications.
    /// </summary>
    public void AskUserToEnableNotifications()
    {
        var asker = FindObjectOfType<AskForNotificationController>();
        // FindObjectOfType returns null when no active AskForNotificationController is in the
        // scene, so nothing is offered then, nor when notifications are already enabled.
        if (asker != null && !HasEnabledNotifications)
        {
            asker.TryShowAlert();
        }
    }

    public override void ScheduleNotifications()
    {
        // challenge of day! at 10:00
        if (Singleton<ChallengeManager>.Instance.IsChallengeEnabled)
        {
            CampaignManager campaign = Singleton<CampaignManager>.Instance;
            // DateTime.Today is local midnight, so a call at 15:30 on any day yields 10:00 local
            // time on the following day.
            DateTime tomorrowMorning = DateTime.Today.AddDays(1).AddHours(10);
            // The challenge notification is skipped when the campaign already reports that moment
            // as time to collect.
            if (!Singleton<CampaignManager>.Instance.IsTimeToCollect(tomorrowMorning)) {
                var title = campaign.GetLocalizedString("notification_challenge_title", false);
                var text = campaign.GetLocalizedString("notification_challenge_text", false);
                // Each missing client property yields null rather than a number, and all four
                // values are passed on unchanged.
                int? doNotDisturbStartHours = Common.GetClientProperty<int?>("doNotDisturbStartHours", default(int?));
                int? doNotDisturbStartMinutes = Common.GetClientProperty<int?>("doNotDisturbStartMinutes", default(int?));
                int? doNotDisturbEndHours = Common.GetClientProperty<int?>("doNotDisturbEndHours", default(int?));
                int? doNotDisturbEndMinutes = Common.GetClientProperty<int?>("doNotDisturbEndMinutes", default(int?));
                ScheduleLocalNotification(tomorrowMorning, title, text, doNotDisturbStartHours,
                                            doNotDisturbStartMinutes, doNotDisturbEndHours, doNotDisturbEndMinutes);
            }
        }

        var config = RewardedVideoConfig.GetConfig();
        if (config.HasLocalNotification) {
          var localization = Singleton<Localization>.Instance;
          var fireDate = RewardedVideoConfig.GetConfig().NotificationFireDate;
          var title = localization.GetString("notification_rewardedvideo_title");
          var text = localization.GetString("notification_rewardedvideo_text");

          // Unlike the challenge notification, this one is scheduled with no do-not-disturb
          // limits.
          ScheduleLocalNotification(fireDate, title, text, null, null, null, null);
        }
    }

    public override void UpdateDeviceToken()
    {
        if (this.HasEnabledNotifications && UserMethods.IsLoggedIn) {
            // The using block releases the Java class handle once the token has been read.
            using (var tokenService = new AndroidJavaClass("se.meldenix.notifications.PushNotificationTokenService")) {
                string deviceToken = tokenService.CallStatic<string>("getToken");
                string existing = PlayerPrefs.GetString(TokenKey, string.Empty);
                // Registering only on change means repeated calls with the same token, such as on
                // every launch, send it once; the cache is written after RegisterPushId, so a new
                // token replaces the stored one only after registration has been requested.
                if (!deviceToken.IsNullOrEmpty() && existing != deviceToken) {
                    (Singleton<SpitfireProvider>.Instance.UserMethods as UserMethodsMobile).RegisterPushId(deviceToken);
                    PlayerPrefs.SetString(TokenKey, deviceToken);
                }
            }
        }
    }
}
