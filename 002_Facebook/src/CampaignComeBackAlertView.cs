using System;
using System.Text.RegularExpressions;
using Syreza;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Come-back alert for a campaign: newsletter sign-up, follow buttons and a Twitter share that can
/// pay a once-a-day reward.
/// </summary>
public class CampaignComeBackAlertView : ChoiceAlertViewNew
{
  [SerializeField]
  private Text titleText;
  [SerializeField]
  private Text bodyText;
  [SerializeField]
  private Text m_followText;
  [SerializeField]
  private Text m_shareText;
  [SerializeField]
  private Text m_shareButtonText;
  [SerializeField]
  private GameObject m_twitterShareButton;
  [SerializeField]
  private InputField m_emailInput;
  [SerializeField]
  private GameObject _followButtonGroup;
  [SerializeField]
  private GameObject _emailShareButton;

  /// <summary>
  /// Always false, so the Twitter share button and the share-bonus row are always hidden by Init.
  /// </summary>
  private bool IsTwitterAvailable
  {
    get
    {
      return false;
    }
  }

  /// <summary>
  /// The bonus needs all three: no share yet today, stamps below their cap, and a share reward
  /// above zero.
  /// </summary>
  private bool CanReceiveShareBonus
  {
    get
    {
      if (!Singleton<CampaignManager>.Instance.HasSharedToday() && !Singleton<ChallengeManager>.Instance.HasReachedStampsCap())
        return Singleton<CampaignManager>.Instance.GetShareReward() > 0;
      return false;
    }
  }

  private void Start()
  {
    // On WebGL the follow buttons and their caption are hidden together, through the caption's
    // parent.
    if (AppUtils.Platform == RuntimePlatform.WebGLPlayer)
    {
      this._followButtonGroup.SetActive(false);
      this.m_followText.transform.parent.gameObject.SetActive(false);
    }
    // The e-mail share button is hidden on every platform, whatever the scene sets.
    this._emailShareButton.SetActive(false);
  }

  private void OnEnable()
  {
    // Each time the alert is shown, the e-mail row starts hidden until NewsletterSignUp opens it.
    this.m_emailInput.transform.parent.gameObject.SetActive(false);
  }

  /// <summary>
  /// An empty entry closes the e-mail row; a filled one is logged and the row stays open for
  /// sending.
  /// </summary>
  public void OnEmailInputDone()
  {
    if (this.m_emailInput.text.IsNullOrEmpty())
    {
      VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "NewsletterDone", "Empty email");
      this.m_emailInput.transform.parent.gameObject.SetActive(false);
    }
    else
      VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "NewsletterDone", this.m_emailInput.text);
  }

  public void OnEmailInputSend()
  {
    // Needs a local part, "@", one or more dot-ended labels, then a final label of 2 to 4 letters,
    // digits or colons.
    bool isValidEmail = !this.m_emailInput.text.IsNullOrEmpty() && Regex.IsMatch(this.m_emailInput.text, "^([a-zA-Z0-9_'+*$%\\^&!\\.\\-])+\\@(([a-zA-Z0-9\\-])+\\.)+([a-zA-Z0-9:]{2,4})+$");
    SnackbarData snackbar = new SnackbarData();
    if (isValidEmail)
    {
      // Only a valid address closes the row; after an error it stays open so the entry can be
      // corrected.
      this.m_emailInput.transform.parent.gameObject.SetActive(false);
      snackbar.message = Singleton<Localization>.Instance.GetUpperCaseString("news_over_email");
      snackbar.type = SnackbarType.Info;
      VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "NewsletterSend", this.m_emailInput.text);
    }
    else
    {
      snackbar.message = Singleton<Localization>.Instance.GetString("invalid_email");
      snackbar.type = SnackbarType.Error;
      VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "NewsletterSend", "Invalid email");
    }
    Singleton<SnackbarManager>.Instance.Show(snackbar);
  }

  public override void Init(AlertViewData data)
  {
    base.Init(data);
    if (data is CampaignComeBackData)
    {
      CampaignComeBackData campaignComeBackData = data as CampaignComeBackData;
      this.titleText.text = campaignComeBackData.titleText;
      this.bodyText.text = campaignComeBackData.bodyText;
      this.m_followText.text = campaignComeBackData.FollowText;
      this.m_shareText.text = campaignComeBackData.ShareText;
      this.m_shareButtonText.text = campaignComeBackData.ShareButtonText;
    }
    this.m_twitterShareButton.SetActive(this.IsTwitterAvailable);
    // The share prompt shows only when sharing is possible and a bonus can still be earned.
    this.m_shareText.transform.parent.gameObject.SetActive(this.IsTwitterAvailable && this.CanReceiveShareBonus);
  }

  public void NewsletterSignUp()
  {
    VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "NewsletterButton", "click");
    this.m_emailInput.transform.parent.gameObject.SetActive(true);
    this.m_emailInput.ActivateInputField();
  }

  public void OpenFacebookPage()
  {
    VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "FacebookFollowButton", "click");
    SocialManager.OpenFacebookPage();
  }

  public void OpenTwitterPage()
  {
    VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "TwitterFollowButton", "click");
    SocialManager.OpenTwitterPage();
  }

  public void ShareOnTwitter()
  {
    VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, CampaignManager.ComeBackAlertEvent, "TwitterShareButton", "click");
    CampaignManager campaign = Singleton<CampaignManager>.Instance;
    string localizedString = campaign.GetLocalizedString("campaign_twitter_share", false);
    // Read before the share starts, so the snackbar shows the amount as it was at click time.
    int shareReward = campaign.GetShareReward();
    Singleton<SocialManager>.Instance.TwitterShare(localizedString, success =>
    {
      if (success)
      {
        // Checked again after the share returns, since another share may have used today's bonus
        // meanwhile.
        if (this.CanReceiveShareBonus)
          SnackbarHelper.ShowNewCollectablesEarned(shareReward);
        // Marked as shared after any successful share, even one that paid no bonus.
        campaign.SetSharedToday();
        this.m_shareText.transform.parent.gameObject.SetActive(false);
      }
    }, null, null);
  }
}
