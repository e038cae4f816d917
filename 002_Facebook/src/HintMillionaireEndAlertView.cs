using Syreza;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class HintMillionaireEndAlertView : ChoiceAlertViewNew
{
    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text bodyText;

    /// <summary>
    /// Both follow buttons log under this one event name, and the value tells the two buttons
    /// apart.
    /// </summary>
    private readonly string FollowEventName = "100MFollow";

    public override void Init(AlertViewData data)
    {
        base.Init(data);

        var alertData = data as MessageChoiceAlertData;
        if (alertData != null)
        {
            titleText.text = alertData.titleText;
            bodyText.text = alertData.bodyText;
        }
    }

    public void OpenFacebookPage()
    {
        // The event is logged before opening the page, so the tap is still recorded if the app
        // leaves the foreground.
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, FollowEventName, "FacebookButton", string.Empty);
        SocialManager.OpenFacebookPage();
    }

    public void OpenTwitterPage()
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, FollowEventName, "TwitterButton", string.Empty);
        SocialManager.OpenTwitterPage();
    }
}
