/*
 * Static shortcuts that turn a game event into snackbar data, with localized text and a type that
 * picks its look. They pass that data to the SnackbarManager singleton, which queues it and drops
 * repeats of a message already queued.
 */
using Syreza;
using Fenlera;
using Spitfire;
using System.Text;
using UnityEngine;

public class SnackbarHelper
{
    public static void ShowNewHintsEarned(int hintAmount)
    {
        // Exactly 1 uses the singular key. Any other count, including 0, formats the plural string
        // with the count, so a count of 3 fills its first placeholder with 3.
        string hintsString = hintAmount == 1 ?
            Singleton<Localization>.Instance.GetUpperCaseString("one_new_hint") :
            string.Format(Singleton<Localization>.Instance.GetUpperCaseString("hint_purchase_toast"), hintAmount);

        SnackbarData data = new SnackbarData()
        {
            message = hintsString,
            type = SnackbarType.Info
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowNewCollectablesEarned(int amount)
    {
        // This uses the same singular and plural split as the hint message, but the strings come
        // from the campaign manager and show as a Gift snackbar.
        string collectablesString = amount == 1 ?
            Singleton<CampaignManager>.Instance.GetLocalizedString("campaign_new_collectable_one", true) :
            string.Format(Singleton<CampaignManager>.Instance.GetLocalizedString("campaign_new_collectable", true), amount);

        SnackbarData data = new SnackbarData()
        {
            message = collectablesString,
            type = SnackbarType.Gift
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowIapManagerError(string storeName)
    {
        // The store name fills the first placeholder of the not-logged-in message.
        SnackbarData data = new SnackbarData()
        {
            message = string.Format(Singleton<Localization>.Instance.GetString("not_logged_in_store_message"), storeName),
            type = SnackbarType.Error
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowNoNetworkError()
    {
        SnackbarData data = new SnackbarData()
        {
            message = Singleton<Localization>.Instance.GetString("no_network_message"),
            type = SnackbarType.Error
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowReceiptVerificationError()
    {
        // This message is a fixed English string and is not looked up in localization.
        SnackbarData data = new SnackbarData()
        {
            message = "Verification failed. Please contact our support.",
            type = SnackbarType.Error
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowGenericError()
    {
        SnackbarData data = new SnackbarData()
        {
            message = Singleton<Localization>.Instance.GetString("generic_try_again_later_message"),
            type = SnackbarType.Error
        };

        Singleton<SnackbarManager>.Instance.Show(data);
    }

    public static void ShowPurchasePending(long hints, string sku)
    {
        string snackbarText = Singleton<Localization>.Instance.GetUpperCaseString("hint_purchase_pending_toast");

        // The hint count is turned into text before it is formatted into the pending message.
        SnackbarData data = new SnackbarData()
        {
            message = string.Format(snackbarText, hints.ToString()),
            type = SnackbarType.Info
        };

        Singleton<SnackbarManager>.Instance.Show(data);

        // After the snackbar is queued, the pending purchase is also logged as a GUI interaction
        // event with its sku.
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, "purchase", sku, "pending");
    }
}
