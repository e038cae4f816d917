/*
 * Adds two optional body rows to the message alert view. Each row shows its text when one is
 * given, and its container is deactivated otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Syreza;

public class InviteFriendsAlertView : MessageChoiceAlertView
{
	[SerializeField]
	private Text _bodyText2;
	[SerializeField]
	private GameObject _body2Item;

	[SerializeField]
	private Text _bodyText3;
	[SerializeField]
	private GameObject _body3Item;

	/// <summary>
	/// The base Init runs first, so the title, body and buttons are already set. Data of any other
	/// type leaves both rows untouched.
	/// </summary>
	public override void Init(AlertViewData data)
	{
		base.Init(data);
		var inviteFriendsAlertData = data as InviteFriendsAlertData;
		if (inviteFriendsAlertData != null)
		{
			if (!String.IsNullOrEmpty(inviteFriendsAlertData.BodyText2))
			{
				_bodyText2.text = inviteFriendsAlertData.BodyText2;
			}
			else
			{
				_body2Item.SetActive(false);
			}

			if (!String.IsNullOrEmpty(inviteFriendsAlertData.BodyText3))
			{
				_bodyText3.text = inviteFriendsAlertData.BodyText3;
			}
			else
			{
				_body3Item.SetActive(false);
			}
		}
	}
}
