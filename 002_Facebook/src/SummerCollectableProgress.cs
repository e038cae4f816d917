using Syreza;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress pop-up that fills three hint texts from localized strings.
/// </summary>
public class SummerCollectableProgress : MessageChoiceAlertView
{
    [SerializeField]
    private Text collectibleToHints_0;
    [SerializeField]
    private Text collectibleToHints_1;
    [SerializeField]
    private Text collectibleToHints_2;
    
    /// <summary>
    /// Initialize the specified new alert view with the alert view data.
    /// </summary>
    /// <param name="dta">new alert view data.</param>
    public override void Init(AlertViewData dta)
    {
        // Base init runs first; the hint texts set after it replace anything it wrote there.
        base.Init(dta);

        // Fixed string keys, the same for every campaign, shown upper-cased.
        this.collectibleToHints_0.text = Singleton<Localization>.Instance.GetString("summer2017_exchangePopup_0").ToUpper();
        this.collectibleToHints_1.text = Singleton<Localization>.Instance.GetString("summer2017_exchangePopup_1").ToUpper();
        this.collectibleToHints_2.text = Singleton<Localization>.Instance.GetString("summer2017_exchangePopup_2").ToUpper();
    }
}
