/*
 * Static helpers that send analytics events. Every method sends to Fabric Answers, and the
 * cross-promo events also go to VelronoEvents. Each specific event builds a dictionary of options
 * and passes it through TrackEvent or straight to Answers. Level ends at three fixed pack and
 * level pairs also fire Adjust events through TrackingUtils, and successful purchases report
 * revenue there.
 */
using System.Collections.Generic;
using Syreza;
using TorroVel;
using Fenlera;
using UnityEngine;

public class SherlockTracking
{
    public static void TrackEvent(string eventToLog, Dictionary<string, object> customOptions = null)
    {
        Fabric.Answers.Answers.LogCustom(eventToLog, customOptions);
    }


    #region specific events

    public static void TrackAndroidMigrationResult(bool successfulMigration = true)
    {
        // The flag is sent as the text "True" or "False", not as a bool.
        Dictionary<string, object> customOptions = new Dictionary<string, object>
        {
            {"success", successfulMigration.ToString()}
        };
        TrackEvent("Data Migration Android", customOptions);
    }

    public static void Track_UserRating()
    {
        TrackEvent("Rated_Ok");
    }

    public static void Track_UserStreak(int daysInRow)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Unlike the migration flag, the day count is sent as a number.
        dict.Add("DaysCount", daysInRow);

        TrackEvent("Day_Streak", dict);
    }

    public static void TrackLevelStart(Level level)
    {
        // Packs are named by number, so level 3 of pack 7 is logged under "Pack 7" with Level 3 as
        // an attribute.
        var packName = string.Format("Pack {0}", level.PackId);
        var dict = new Dictionary<string, object>();
        dict.Add("Level", level.Id);

        Fabric.Answers.Answers.LogLevelStart(packName, dict);
    }
    

    public static void TrackLevelEnd(Level level, bool success, Dictionary<string, object> customOptions = null)
    {
        // Level 12 of packs 7, 13 and 19 each fire a different Adjust event. Every level,
        // including these, still logs its end to Answers below.
        if (level.Id == 12 && level.PackId == 7)
        {
            TrackingUtils.AdjustFB_MobileTutorialCompletion();
        }
        else if (level.Id == 12 && level.PackId == 13)
        {
            TrackingUtils.AdjustFB_MobileCompleteRegistration();
        }
        else if (level.Id == 12 && level.PackId == 19)
        {
            TrackingUtils.AdjustFB_MobileLevelAchieved();
        }

        string packName = string.Format("Pack {0}", level.PackId);
        // The second argument is sent as null, and any extra options pass through unchanged.
        Fabric.Answers.Answers.LogLevelEnd(packName, null, success, customOptions);
    }

    public static void TrackPurchase(int amount, string currency, bool success, CommerceProduct product)
    {
        var extraData = new Dictionary<string, object>();
        if (Environment.Instance.AndroidInstalledFrom == AndroidStore.Amazon)
        {
            extraData.Add("storePlatform", "amazonStore");
        }
        
        // The amount is divided by 100, so 199 is logged as 1.99 in the given currency.
        var amountUsd = (decimal) (amount / 100f);
        
        // The product name goes with fixed type and category strings. Amazon installs add a
        // storePlatform attribute.
        Fabric.Answers.Answers.LogPurchase(amountUsd, currency, success, product.name, "Hints", "Consumables", extraData);

        // Failed purchases are still logged to Answers but report no revenue.
        if (!success)
        {
            return;
        }

        TrackingUtils.TrackRevenue((double)amountUsd, currency);
    }

    public static void OnCrossPromoPopupShown(string gameId)
    {
        Dictionary<string, object> customOptions = new Dictionary<string, object>
        {
            {"GameID", gameId}
        };
        
        // Each cross-promo event goes to both Velrono and Answers with the same options.
        VelronoEvents.LogCustomEvent("CrossPromoPopupShown",customOptions);
        Fabric.Answers.Answers.LogCustom("CrossPromoPopupShown", customOptions);
    }
    
    /// <summary>
    /// Same pattern as the popup event, under the accepted event name.
    /// </summary>
    public static void OnAcceptedCrossPromo(string gameId)
    {
        Dictionary<string, object> customOptions = new Dictionary<string, object>
        {
            {"GameID", gameId}
        };
        
        VelronoEvents.LogCustomEvent("AcceptedCrossPromo",customOptions);
        Fabric.Answers.Answers.LogCustom("AcceptedCrossPromo", customOptions);
    }
    
    public static void OnRefusedCrossPromo(string gameId)
    {
        Dictionary<string, object> customOptions = new Dictionary<string, object>
        {
            {"GameID", gameId}
        };
        
        VelronoEvents.LogCustomEvent("RefusedCrossPromo",customOptions);
        Fabric.Answers.Answers.LogCustom("RefusedCrossPromo", customOptions);
    }

    #endregion

}
