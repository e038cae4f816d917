using System;
using Syreza;
using DG.Tweening;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A giveaway entry button. Its particles pause while any modal or alert covers it.
/// </summary>
public class HintMillionaireButton : CustomActivator
{
    public enum State
    {
        ComeTomorrow,
        Loading,
        Timer,
        Disabled
    }

    [SerializeField]
    private ParticleSystem m_particleSystem;

    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Color m_titleTextDefaultColor;

    [SerializeField]
    private Color m_titleTextLoadingColor;

    [SerializeField]
    private Text m_descriptionText;

    [SerializeField]
    private Button m_button;

    private ViewController m_viewController;

    /// <summary>
    /// The button starts in Loading, but that label is only applied to the view once SetState is
    /// called.
    /// </summary>
    private State m_state = State.Loading;

    private readonly string ButtonEventName = "100MButton";

    private void Start()
    {
        m_viewController = GetComponentInParent<ViewController>();

        // These singleton events are unsubscribed in OnDestroy. Without that, they would keep
        // calling this destroyed object.
        Singleton<AlertViewManagerNew>.Instance.OnAlertWillHide += OnAlertWillHide;
        Singleton<AlertViewManagerNew>.Instance.OnAlertWillShow += OnAlertWillShow;
        Singleton<NavigationManager>.Instance.OnModalWillHide += OnModalWillHide;
        Singleton<NavigationManager>.Instance.OnModalWillShow += OnModalWillShow;
    }

    private void OnDestroy()
    {
        // During shutdown the singletons may already be destroyed, so each one is checked before
        // unsubscribing; the live ones are looked up, as Instance would make a new one.
        var navigation = FindObjectOfType<NavigationManager>();
        if (navigation != null)
        {
            navigation.OnModalWillHide -= OnModalWillHide;
            navigation.OnModalWillShow -= OnModalWillShow;
        }

        var alerts = FindObjectOfType<AlertViewManagerNew>();
        if (alerts != null)
        {
            alerts.OnAlertWillHide -= OnAlertWillHide;
            alerts.OnAlertWillShow -= OnAlertWillShow;
        }
    }

    private void OnModalWillShow(ViewController view)
    {
        m_particleSystem.Stop();
    }

    private void OnModalWillHide(ViewController view)
    {
        m_particleSystem.Play();
    }

    private void OnAlertWillShow()
    {
        m_particleSystem.Stop();
    }

    private void OnAlertWillHide(AlertViewNew view)
    {
        m_particleSystem.Play();
    }

    public override void Show(float? delay, Action callback)
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, ButtonEventName, string.Empty, string.Empty);

        // DOKill stops a Show or Hide tween that is still running, so two scale tweens never fight
        // and a late Hide completion cannot deactivate a button that is now shown.
        transform.DOKill();
        // The scale starts at zero, so every Show pops in from nothing, even if the button was
        // already visible.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
    }

    public override void Hide(float? delay, Action callback)
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiLeft, ButtonEventName, string.Empty, string.Empty);

        transform.DOKill();
        transform.DOScale(0, 0.3f).SetEase(Ease.InExpo).OnComplete(() =>
        {
            // The object is deactivated only after the shrink animation finishes.
            gameObject.SetActive(false);

            if (callback != null)
                callback();
        });
    }

    public void SetState(State state)
    {
        var localization = Singleton<MasterCommanderBase>.Instance.Localization;

        m_state = state;

        switch (m_state)
        {
            case State.ComeTomorrow:
                this.m_button.interactable = true;
                this.gameObject.CustomActivate(true);
                this.m_titleText.text = localization.GetUpperCaseString("hint_millionaire_button_title");
                this.m_titleText.color = m_titleTextDefaultColor;
                this.m_descriptionText.text = localization.GetUpperCaseString("hint_millionaire_come_tomorrow_alert_title");
                break;
            case State.Loading:
                // The button cannot be pressed while loading; every other visible state turns it
                // back on.
                this.m_button.interactable = false;
                this.gameObject.CustomActivate(true);
                this.m_titleText.text = localization.GetUpperCaseString("notification_new_challenge_available_title");
                this.m_titleText.color = m_titleTextLoadingColor;
                this.m_descriptionText.text = localization.GetUpperCaseString("challenge_loading_levels");
                break;
            case State.Timer:
                var timeUntilChallenge = ChallengeManager.Instance.GetTimeUntilNextChallenge();
                // The hours include whole days, while minutes are dropped. For example, 1 day and
                // 3 hours 50 minutes shows as 27.
                var totalHoursToGo = timeUntilChallenge.Days * 24 + timeUntilChallenge.Hours;

                this.m_button.interactable = true;
                this.gameObject.CustomActivate(true);
                this.m_titleText.text = localization.GetUpperCaseString("hint_millionaire_button_title");
                this.m_titleText.color = m_titleTextDefaultColor;
                // The tagline text is a format string and takes the hour count as argument {0}.
                this.m_descriptionText.text = string.Format(localization.GetUpperCaseString("hint_millionaire_button_tagline"), totalHoursToGo);
                break;
            case State.Disabled:
                this.gameObject.CustomActivate(false);
                break;
        }
    }
}
