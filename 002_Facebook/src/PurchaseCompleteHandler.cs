/*
 * Reacts to purchase results published on the default UniRx MessageBroker. A success marks the
 * user as a payer, shows a pending or hints-earned snackbar and requests products again. A failure
 * shows a snackbar chosen by its reason.
 */
using System;
using Fenlera;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseCompleteHandler : MonoBehaviourBase
{
    private void Start()
    {
        // AddTo(this) ends the subscription when this component's GameObject is destroyed.
        MessageBroker.Default.Receive<PurchaseResult>()
            .Subscribe(OnPurchaseComplete)
            .AddTo(this);       
    }

    private void OnPurchaseComplete(PurchaseResult purchaseResult)
    {
        if (purchaseResult.Success)
        {
            HandleSuccess(purchaseResult);
        }
        else
        {
            HandleError(purchaseResult);
        }
        
    }

    private void HandleSuccess(PurchaseResult purchaseResult)
    {
        Singleton<UserProperties>.Instance.IsPayer = true;

        
        // Hints are refreshed only for a synchronous purchase; the pending path leaves the hint
        // count as it is.
        if (purchaseResult.IsAsynchronous)
        {
            //server will confirm the purchase
            SnackbarHelper.ShowPurchasePending(purchaseResult.ProductAmount, purchaseResult.Sku);
        }
        else
        {            
            SnackbarHelper.ShowNewHintsEarned((int)purchaseResult.ProductAmount);
            Spitfire.Commerce.UpdateAvailableHints();
        }

        Spitfire.Commerce.RequestProducts(null);
    }

    private void HandleError(PurchaseResult purchaseResult)
    {
        // The reasons in the first group, and any reason not named in this switch, show nothing.
        switch (purchaseResult.FailureReason)
        {
            case PurchaseFailureReason.ExistingPurchasePending:
            case PurchaseFailureReason.UserCancelled:
            case PurchaseFailureReason.DuplicateTransaction:
            case PurchaseFailureReason.Unknown:
                break;
            
            case PurchaseFailureReason.SignatureInvalid:
                SnackbarHelper.ShowReceiptVerificationError();
                break;
            
            case PurchaseFailureReason.PurchasingUnavailable:
            case PurchaseFailureReason.ProductUnavailable:
            case PurchaseFailureReason.PaymentDeclined:
                SnackbarHelper.ShowGenericError();
                break;
        }
    }
}
