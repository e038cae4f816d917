/*
 * Message alert data that adds a label, a callback and an interactable flag for a second confirm
 * button.
 */
using Syreza;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Fenlera;

public class TwoChoiceAlertData : MessageChoiceAlertData 	
{
	public string SecondConfirmButtonText;
	public Action OnSecondConfirm;
    public bool SecondaryButtonEnabled;
}
