/*
 * Extends the message alert view with a second confirm button. Init hides the primary button when
 * there is no confirm text. It hides the secondary button when there is no second label; otherwise
 * it sets the label, subscribes the callback and applies the interactable flag. SecondaryConfirm
 * runs the subscribers and then dismisses the alert.
 */
using Syreza;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Fenlera;

public class TwoChoiceAlertView : MessageChoiceAlertView
{
    [SerializeField]
    private Text secondConfirmButtonText;
	[SerializeField]
	private GameObject _secondaryItem;
	[SerializeField]
	private Button _secondaryButton;

	[SerializeField]
	private GameObject _primaryItem;

	public event System.Action OnSecondaryConfirm;

	public override void Init(AlertViewData data)
    {
        base.Init(data);
        var twoChoiceAlertData = data as TwoChoiceAlertData;
        if (twoChoiceAlertData != null)
        {
			if (string.IsNullOrEmpty(twoChoiceAlertData.confirmButtonText))
			{
				_primaryItem.SetActive(false);
			}

            if (string.IsNullOrEmpty(twoChoiceAlertData.SecondConfirmButtonText))
            {
				_secondaryItem.SetActive(false);
            }
            else 
            {
                secondConfirmButtonText.text = twoChoiceAlertData.SecondConfirmButtonText;
				// A null OnSecondConfirm adds nothing to the event.
				OnSecondaryConfirm += twoChoiceAlertData.OnSecondConfirm;
                _secondaryButton.interactable = twoChoiceAlertData.SecondaryButtonEnabled;
            }
        }
    }

	/// <summary>
	/// Dismiss runs even when nothing is subscribed, so the alert closes either way.
	/// </summary>
	public virtual void SecondaryConfirm()
	{
		if (OnSecondaryConfirm != null)
		{
			OnSecondaryConfirm();
		}
		Dismiss();
	}
}
