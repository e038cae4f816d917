/*
 * Switches a hint area between a standard hint button and a timed-offer hint button, and passes
 * the offer's end time to the TimedOfferController on the same object. TryUpdateHintButtons makes
 * the choice in this order: a special offer from ProductModelFactory once that factory is
 * initialized, then a time-limited Commerce offer that has an end date, otherwise the standard
 * button. It runs every five seconds while enabled, after commerce-details or settings replies,
 * and once on factory initialization if the factory was not ready at Start.
 */
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// RequireComponent makes Unity add a TimedOfferController, so the GetComponent call in Start finds
/// one.
/// </summary>
[RequireComponent(typeof(TimedOfferController))]
public class HintButtonsSwapController : MonoBehaviourBase
{
    [SerializeField]
    private GameObject _standardHintButton;

    [SerializeField]
    private GameObject _offerHintButton;

    /// <summary>
    /// Public so other code can force the plain button; it also hides the special-offer effect so
    /// no glow is left behind.
    /// </summary>
    public void ShowStandardHintButton()
    {
        _specialOfferEffect.SetActive(false);
        _offerHintButton.gameObject.CustomActivate(false);
        _standardHintButton.CustomActivate(true);
    }

    [SerializeField]
    private GameObject _specialOfferEffect;

    private TimedOfferController _timedOfferController;

    private void Awake()
    {
    }

    private void Start()
    {
        _timedOfferController = GetComponent<TimedOfferController>();

        // Rechecks the buttons whenever commerce details or settings arrive. The queue keeps its
        // listeners, so a destroyed controller leaves the replies alone.
        QueueExecutor.ListenToRequests(
                (request, response) => { if (this != null) TryUpdateHintButtons(); },
                typeof(TorroVel.RequestCommerceDetails),
                typeof(TorroVel.RequestSettings));
        if (!ProductModelFactory.IsInitialized())
        {
            // Subscribes only when the factory is not ready yet; OnDestroy unsubscribes so the
            // static event never calls into a destroyed controller.
            ProductModelFactory.OnInitialized += TryUpdateHintButtons;
        }
    }

    private void OnEnable()
    {
        // CancelInvoke first so re-enabling does not stack a second repeating call on top of the
        // old one.
        CancelInvoke();
        // The method is looked up by name string, so renaming TryUpdateHintButtons silently stops
        // this timer; the first check runs at once, then every 5 seconds.
        InvokeRepeating("TryUpdateHintButtons", 0f, 5f);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void OnDestroy()
    {
        ProductModelFactory.OnInitialized -= TryUpdateHintButtons;
    }

    private void TryUpdateHintButtons()
    {
        if (ProductModelFactory.IsInitialized())
        {
            var specialOffer = ProductModelFactory.GetNextAvailableSpecialOffer();
            if (specialOffer != null)
            {
                ShowTimedOfferHintButton(isSpecialSale: true);
                // Turns the remaining span into a local end time, e.g. 2 hours left at 10:00 gives
                // an end of 12:00.
                DateTime endTime = DateTime.Now.Add(specialOffer.SpecialOfferConfig.GetRemainingTime().Value);
                _timedOfferController.Init(endTime);
                return;
            }
        }

        // Reached when the factory is not initialized or has no special offer available.
        var endDate = Commerce.GetNearestOfferEndDate();
        if (Commerce.HasTimeLimitedOffer() && endDate.HasValue)
        {
            ShowTimedOfferHintButton(isSpecialSale: false);
            _timedOfferController.Init(endDate.Value);
        }
        else
        {
            ShowStandardHintButton();
        }
    }

    public void ShowTimedOfferHintButton(bool isSpecialSale)
    {
        _specialOfferEffect.SetActive(isSpecialSale);
        _offerHintButton.gameObject.CustomActivate(true);
        _standardHintButton.CustomActivate(false);
    }
}
