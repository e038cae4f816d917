/*
 * Shows a countdown to an offer end date, refreshing the text once per second through
 * InvokeRepeating. When time runs out, it swaps in a localised sale-over message and stops
 * refreshing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimedOfferController : MonoBehaviour
{
    [SerializeField] private Text _timeRemainingText;
    private DateTime _offerEndDate;
    private Coroutine _checkExpirationCoroutine;

    public void Init(DateTime endDate)
    {
        _offerEndDate = endDate;
        StartCheckExpiration();
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
        StartCheckExpiration();
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void StartCheckExpiration()
    {
        CancelInvoke();
        // Cancelling first stops repeats from stacking when both Init and OnEnable start the
        // check.
        InvokeRepeating(nameof(CheckExpiration), 0f, 1f);
    }

    private void CheckExpiration()
    {
        TimeSpan timeRemaining = _offerEndDate - DateTime.Now;

        bool endDateIsInFuture = timeRemaining.TotalSeconds > 0;
        if (endDateIsInFuture)
        {
            _timeRemainingText.text = timeRemaining.ToFormatedTimeRemaining(true);
        }
        else
        {
            // time is up. no more offer
            _timeRemainingText.text = Fenlera.Singleton<Localization>.Instance.GetUpperCaseString("offer_sale_over");
            // Stops the repeat once the offer has expired; enabling the object again restarts the
            // check.
            CancelInvoke();
        }
    }
}
