/// <summary>
/// Alert data that carries two extra body strings for the invite-friends view.
/// </summary>
public class InviteFriendsAlertData : Syreza.MessageChoiceAlertData
{
	public string BodyText2;
	public string BodyText3;
}
