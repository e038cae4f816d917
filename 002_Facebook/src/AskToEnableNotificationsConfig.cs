/*
 * Reads the ask-to-enable-notifications config from a client property and decides whether that
 * popup may show. ShouldShowPopup needs Popup present, enabled and with its conditions met, and a
 * present RetryTime then adds a time gate. ShouldShowPopup and ScheduleNextTimeToRetry pass the
 * same setting name to the retry config.
 */
using UnityEngine;

[System.Serializable]
public class AskToEnableNotificationsConfig
{
    public Fenlera.EnableConfig Popup;
    public Fenlera.RetryConfig RetryTime;

    private const string SettingName = "AskToEnableNotifications";

    public bool ShouldShowPopup()
    {
        if (Popup != null && Popup.IsEnabledAndHasMetConditions)
        {
            if (RetryTime != null)
            {
                return RetryTime.IsTimeToRetry(SettingName);
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Without a retry config there is nothing to schedule, as in ShouldShowPopup.
    /// </summary>
    public void ScheduleNextTimeToRetry()
    {
        if (RetryTime != null)
        {
            RetryTime.ScheduleNextRetryTime(SettingName);
        }
    }

    public static AskToEnableNotificationsConfig GetConfig()
    {
        // The default passed here is a new instance with null Popup, and ShouldShowPopup returns
        // false on it.
        AskToEnableNotificationsConfig result = Spitfire.Common.GetClientProperty<AskToEnableNotificationsConfig>(SettingName, new AskToEnableNotificationsConfig());

        return result;
    }
}
