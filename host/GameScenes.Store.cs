using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// The store's offer parts: on the main menu the store button with its sale badge and the hint
    /// buttons that swap to the offer button with its countdown; in the store the A/B-test banner.
    /// </summary>
    private static void BuildStore(Syreza.WBViewController mainMenu)
    {
        var menu = mainMenu.GetComponent<MainController>();
        var storeButton = Build<SaleBadgeEnableController>("StoreButton", badge =>
            Wire(badge, "_saleBadgePrefab", Prefab<SaleBadgeController>("SaleBadge")), mainMenu.transform, typeof(Button));
        storeButton.GetComponent<Button>().onClick.AddListener(menu.ShowStore);

        Build<TimedOfferController>("HintButtons", countdown =>
        {
            var offerButton = Build<Button>("OfferHintButton", button => button.onClick.AddListener(menu.ShowStore), countdown.transform);
            Wire(countdown, "_timeRemainingText", Build<Text>("TimeRemaining", null, offerButton.transform));
            var swap = countdown.gameObject.AddComponent<HintButtonsSwapController>();
            Wire(swap, "_standardHintButton", Build<Button>("HintButton", button => button.onClick.AddListener(menu.ShowStore), countdown.transform).gameObject);
            Wire(swap, "_offerHintButton", offerButton.gameObject);
            Wire(swap, "_specialOfferEffect", Build<Image>("SpecialOfferEffect", null, countdown.transform).gameObject);
        }, mainMenu.transform);

        Build<StoreABTestGameObjectDisabler>("ABTestBanner", null, Object.FindObjectOfType<StoreController>().transform);
    }
}
