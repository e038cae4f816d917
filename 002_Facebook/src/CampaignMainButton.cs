using Fenlera;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The campaign's button on the main view. Its state (set by CampaignManager) decides its text and
/// what a tap does: play today's boards, collect the stamps, or show when to come back.
/// </summary>
public class CampaignMainButton : MonoBehaviour
{
    public enum State
    {
        Loading,
        Disabled,
        Timer,
        ComeBack,
        Countdown,
        Collect,
        CollectDisabled
    }

    [SerializeField]
    private Button m_button;

    [SerializeField]
    private Text m_titleText;

    [SerializeField]
    private Text m_descriptionText;

    private State m_state = State.Loading;

    private void Awake()
    {
        m_button.onClick.AddListener(OnClick);
    }

    public void SetState(State state)
    {
        CampaignManager campaign = Singleton<CampaignManager>.Instance;
        m_state = state;
        if (m_state == State.Disabled)
        {
            gameObject.CustomActivate(false);
            return;
        }

        m_button.interactable = m_state != State.Loading && m_state != State.CollectDisabled;
        gameObject.CustomActivate(true);
        m_titleText.text = campaign.GetLocalizedString("campaign_button_title");
        switch (m_state)
        {
            case State.Loading:
                m_descriptionText.text = Localization.Instance.GetUpperCaseString("challenge_loading_levels");
                break;
            case State.Timer:
                // Whole hours left to play today's boards.
                int hours = (int)ChallengeManager.Instance.GetTimeUntilNextChallenge().TotalHours;
                m_descriptionText.text = string.Format(campaign.GetLocalizedString("campaign_button_timer"), hours);
                break;
            case State.ComeBack:
                m_descriptionText.text = campaign.GetLocalizedString("campaign_button_come_back");
                break;
            case State.Countdown:
                int days = Mathf.CeilToInt((float)ChallengeManager.Instance.GetTimeUntilStartChallenge().TotalDays);
                m_descriptionText.text = string.Format(campaign.GetLocalizedString("campaign_button_countdown"), days);
                break;
            case State.Collect:
            case State.CollectDisabled:
                m_descriptionText.text = string.Format(campaign.GetLocalizedString("campaign_button_collect"), ChallengeManager.Instance.CurrentStamps());
                break;
        }
    }

    public void Hide()
    {
        gameObject.CustomActivate(false);
    }

    private void OnClick()
    {
        CampaignManager campaign = Singleton<CampaignManager>.Instance;
        switch (m_state)
        {
            case State.Timer:
                campaign.PlayGameClick();
                break;
            case State.ComeBack:
                campaign.ComeBackClick();
                break;
            case State.Countdown:
                campaign.CountdownClick();
                break;
            case State.Collect:
                campaign.CollectClick();
                break;
        }
    }
}
