using Syreza;

/// <summary>
/// Adds the follow and share captions to the message data read by CampaignComeBackAlertView.Init.
/// </summary>
public class CampaignComeBackData : MessageChoiceAlertData
{
  public string FollowText { get; set; }

  public string ShareText { get; set; }

  public string ShareButtonText { get; set; }
}
