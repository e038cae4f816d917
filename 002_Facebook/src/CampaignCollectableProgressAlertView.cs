/*
 * Fills the alert's two labels once the base alert is set up: the current stamp count, and a hint
 * amount derived from that count.
 */
using Syreza;
using TorroVel;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class CampaignCollectableProgressAlertView : MessageChoiceAlertView
{
    [SerializeField] private Text _stampAmountText = default;
    [SerializeField] private Text _hintAmountText = default;
    

    public override void Init(AlertViewData dta)
    {
        base.Init(dta);
        // Rounds up, so with 7 stamps and a modifier of 0.5 the product is 3.5 and the label shows
        // 4.
        var hintAmount = Mathf.CeilToInt(ChallengeManager.Instance.CurrentStamps() * ChallengeManager.Instance.GetCollectableToHintModifier());
        _stampAmountText.text = ChallengeManager.Instance.CurrentStamps().ToString();
        _hintAmountText.text = hintAmount.ToString();
    }
}
