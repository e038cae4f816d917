/*
 * Runs a rewarded-video button through a state machine with the states Disabled, Pending (showing
 * a countdown) and ReadyToWatch. UpdateState chooses the state from the current view, ad
 * readiness, the impression cap and the cooldown since the last impression. It runs when an ad
 * loads or is dismissed, when focus returns and when a view is set. Methods named State_Enter and
 * State_Exit add and remove the click handlers, so each state has its own click action. The
 * Pending countdown subscription is kept in one field and disposed when Pending is left or focus
 * is lost.
 */
using Syreza;
using Fenlera;
using Spitfire;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class RewardedVideoButton : MonoBehaviour
{
	private enum ButtonState
	{
		None,
		ReadyToWatch,
		Pending,
		Disabled,
	}

	[SerializeField] private Image m_countdownBg = null;
	[SerializeField] private Text m_countdownText = null;
	[SerializeField] private PulseAnimation m_strokePulse = null;
	[SerializeField] private Button m_button = null;

	[SerializeField] private RewardedVideoTooltip m_tooltip = null;

	/// <summary>
	/// This is null when no countdown is running, and TryCreateTimer relies on that to avoid
	/// starting a second timer.
	/// </summary>
	private IDisposable m_timerObservable = null;
	private WBViewController m_currentView = null;
	private StateMachine<ButtonState> m_stateMachine = null;

	private void Awake()
	{
		m_stateMachine = StateMachine<ButtonState>.Initialize(this, ButtonState.None);
	}

	private void Start()
	{
		Singleton<AdManager>.Instance.OnRewardedVideoLoaded += UpdateState;
		Singleton<AdManager>.Instance.OnRewardedVideoDismissed += UpdateState;
	}

	private void OnDestroy()
	{
		// The ad manager may be gone already when the scene closes; Instance would make a new one.
		var adManager = FindObjectOfType<AdManager>();
		if (adManager != null)
		{
			adManager.OnRewardedVideoLoaded -= UpdateState;
			adManager.OnRewardedVideoDismissed -= UpdateState;
		}
	}

	/// <summary>
	/// Losing focus stops the countdown. Regaining focus recomputes the state and, if the cooldown
	/// still applies, starts a fresh timer toward the same due time.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus) {
			UpdateState();
		} else {
			TryKillTimer();
		}
	}

	private void ReadyToWatch_Enter()
	{
		m_countdownText.text = string.Empty;
		m_button.gameObject.CustomActivate (true);
		m_countdownBg.enabled = false;
		m_button.onClick.AddListener(OnWatchVideoClick);
		if (m_strokePulse != null)
			m_strokePulse.Play();
	}

	private void ReadyToWatch_Exit()
	{
		m_button.onClick.RemoveListener(OnWatchVideoClick);
		if (m_strokePulse != null)
			m_strokePulse.StopAndReset();
	}

	private void Pending_Enter()
	{
		m_countdownBg.enabled = true;
		m_button.gameObject.CustomActivate (true);
		m_button.onClick.AddListener(OnTimerClick);
	}

	private void Pending_Exit()
	{
		TryKillTimer();
		m_button.onClick.RemoveListener(OnTimerClick);
	}

	/// <summary>
	/// Both click handlers are removed, whichever state was left.
	/// </summary>
	private void Disabled_Enter()
	{
		m_button.onClick.RemoveListener(OnTimerClick);
		m_button.onClick.RemoveListener(OnWatchVideoClick);
		m_button.gameObject.CustomActivate (false);
	}

    public void SetCurrentViewAndUpdate(WBViewController viewController)
    {
		m_currentView = viewController;
		UpdateState();
    }

    /// <summary>
    /// For example, with a 30-minute countdown and the last impression at 10:00, the due time is
    /// 10:30. At 10:20 the button goes to Pending with a timer, and at 10:31 it goes to
    /// ReadyToWatch. The tooltip shows only on the Main screen.
    /// </summary>
    private void UpdateState()
    {
		var config = RewardedVideoConfig.GetConfig();

		if (m_currentView != null 
			&& m_currentView.ShowRightButton 
			&& Singleton<AdManager>.Instance.IsRewardedVideoReady()
			&& !config.HasExceededMaxImpressions)
		{
			if (config.HasCountdownTime) {
				var countdownTime = RewardedVideoConfig.GetConfig().CountdownTime;
				var dueTime = Singleton<AdManager>.Instance.LastImpression.AddMinutes(countdownTime);

				if (DateTime.Now >= dueTime) {
					m_stateMachine.ChangeState(ButtonState.ReadyToWatch);
					if (m_currentView.Screen == WBViewController.ScreenName.Main)
						m_tooltip.Show();
					else {
						m_tooltip.Hide();
					}
				} else {
					// The timer is created before the state changes, and an existing timer is kept
					// rather than replaced.
					TryCreateTimer(dueTime);
					m_stateMachine.ChangeState(ButtonState.Pending);
				}
			} else {
				m_stateMachine.ChangeState(ButtonState.ReadyToWatch);
				if (m_currentView.Screen == WBViewController.ScreenName.Main)
					m_tooltip.Show();
				else {
					m_tooltip.Hide();
				}
			}
		}
		else {
			m_stateMachine.ChangeState(ButtonState.Disabled);
			m_tooltip.Hide();
		}
    }

    private void TryCreateTimer(DateTime dueTime)
	{
		if (m_timerObservable == null) {
			m_timerObservable = CountdownTimerHelper.TimerFromDateTime(dueTime)
				.Do(secondsLeft => {
					var time = TimeSpan.FromSeconds(secondsLeft);
					if (time.Hours > 0)
					{
						m_countdownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
					}
					else
					{
						m_countdownText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
					}
				})
				.DoOnCompleted(() => {
					m_stateMachine.ChangeState(ButtonState.ReadyToWatch);
				})
				.Subscribe();
		}
	}

	private void TryKillTimer()
	{
		if (m_timerObservable != null) {
			m_timerObservable.Dispose();
			m_timerObservable = null;
		}
	}

	private void OnTimerClick()
	{
		VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, m_currentView.Screen.ToString(), "RewardedVideoButton", "TimerClicked");
		var snackbarData = new SnackbarData {
			message = Singleton<Localization>.Instance.GetUpperCaseString("free_hint_available_soon"),
			type = SnackbarType.Info
		};
		Singleton<SnackbarManager>.Instance.Show(snackbarData);
	}

	private void OnWatchVideoClick()
	{
		// Clicks are ignored while another alert is showing, so alerts do not stack.
		if (Singleton<AlertViewManagerNew>.Instance.IsShowingAlert)
			return;

		VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, m_currentView.Screen.ToString(), "RewardedVideoButton", "PopupShown");
		if (m_strokePulse != null)
			m_strokePulse.StopAndReset();
		Singleton<AdManager>.Instance.ShowRewardedVideoAlert();
		m_tooltip.Hide();
	}
}
