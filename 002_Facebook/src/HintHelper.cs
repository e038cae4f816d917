/*
 * Grants the hints described by a HintData, skipping the grant when its conditions fail or the
 * amount is zero, then shows a snackbar for the amount.
 */
using Fenlera;
using UnityEngine;

[CreateAssetMenu(menuName = "Systems/Hint Helper")]
public class HintHelper : ScriptableObject
{
    public void GiveHints(HintData hintData)
    {
        if (!hintData.ConditionsAreSatisfied()) { return; }
        if (hintData.Amount.Get() == 0) { return; }

        Spitfire.WordBrainMethods.GiveHints(hintData.Amount.Get(), hintData.Reason.Get(), (result) =>
        {
            if (result)
            {
                hintData.RaiseGrantedEvent();
            }
        });

        // The snackbar is shown right after the request is made, outside the callback, so it does
        // not depend on the granted result.
        ShowNewHintsEarned(hintData.Amount);
    }

    public void ShowNewHintsEarned(IntValue amount)
    {
        if (amount.Get() == 0) { return; }
        
        SnackbarHelper.ShowNewHintsEarned(amount);
    }
}
