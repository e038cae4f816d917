/*
 * Reports revenue and fixed milestone events to Adjust, and USD revenue to AdWords through a
 * native iOS function or an Android Java class. TrackRevenue is the entry point for revenue: it
 * skips Amazon Android installs and WebGL, sends to Adjust, and adds AdWords only when the
 * currency is USD. Each AdjustFB method sends one Adjust event that carries only its fixed token.
 */
using System.Runtime.InteropServices;
using Syreza;
using com.adjust.sdk;
using UnityEngine;

public class TrackingUtils {
    private static readonly string adjustRevenueEventToken = "ADJUST_REVENUE_EVENT_TOKEN";

    /// <summary>
    /// Resolved from native code linked into the player, so it is called only on iPhone.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "ReportRevenueAdWords")]
    public static extern void ReportRevenueAdWords(double amountUSD);

    public static void TrackRevenue(double amount, string currencyISO)
    {
        // An Amazon Android install returns before any report. An install from another store
        // paying in EUR reaches Adjust only.
        var isAmazon = AppUtils.Platform == RuntimePlatform.Android && Environment.Instance.AndroidInstalledFrom == AndroidStore.Amazon;
        var isWebGL = AppUtils.Platform == RuntimePlatform.WebGLPlayer;

        if (isAmazon || isWebGL)
        {
            return;
        }
        
        TrackRevenueAdjust(amount, currencyISO);
        // AdWords takes USD only, so an amount in another currency is not reported there.
        if (currencyISO == "USD")
        {
            TrackRevenueAdWords(amount);
        }
    }

    private static void TrackRevenueAdjust(double amount, string currencyISO) {
        // Every revenue report shares one event token; the amount and currency travel on the
        // event.
        var customEvent = new AdjustEvent(adjustRevenueEventToken);

        customEvent.setRevenue(amount, currencyISO);
        Adjust.trackEvent(customEvent);
    }

    private static void TrackRevenueAdWords(double amountUSD)
    {
        // iOS reports through the native plugin; other platforms call the Android Java class,
        // which only Android has.
        if (AppUtils.Platform == RuntimePlatform.IPhonePlayer)
        {
            ReportRevenueAdWords(amountUSD);
            return;
        }

        // For some reason android version of ReportRevenueAdWords takes in USD instead of the actual currency value 
        // - see https://developers.google.com/app-conversion-tracking/api/reference/android/com/google/android/gms/tagmanager/InstallReferrerReceiver#reportRevenueAdWords(double,%20java.lang.String)
        using (var @class = GetTrackingUtils())
        {
            @class.CallStatic("reportRevenueAdWords", amountUSD);
        }
    }

    /// <summary>
    /// Returns a new handle on each call; the caller owns it and disposes it.
    /// </summary>
    private static AndroidJavaClass GetTrackingUtils()
    {
        return new AndroidJavaClass("se.meldenix.wordbrain.util.TrackingUtils");
    }

    public static void AdjustFB_MobileTutorialCompletion()
    {
        AdjustFB_LogGenericEvent("ADJUST_TUTORIAL_COMPLETION_TOKEN"); // MOBILE_TUTORIAL_COMPLETION
    }

    public static void AdjustFB_MobileLevelAchieved()
    {
        AdjustFB_LogGenericEvent("ADJUST_LEVEL_ACHIEVED_TOKEN"); // MOBILE_LEVEL_ACHIEVED
    }

    public static void AdjustFB_MobileCompleteRegistration()
    {
        AdjustFB_LogGenericEvent("ADJUST_COMPLETE_REGISTRATION_TOKEN"); // MOBILE_COMPLETE_REGISTRATION
    }

    public static void AdjustFB_MobileAchievementUnlocked()
    {
        AdjustFB_LogGenericEvent("ADJUST_ACHIEVEMENT_UNLOCKED_TOKEN"); // MOBILE_ACHIEVEMENT_UNLOCKED
    }

    /// <summary>
    /// The four public wrappers differ only in the token they pass here.
    /// </summary>
    private static void AdjustFB_LogGenericEvent(string eventKey)
    {
        var customEvent = new AdjustEvent(eventKey);

        Adjust.trackEvent(customEvent);
    }
}
