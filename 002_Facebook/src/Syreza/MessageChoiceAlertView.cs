/*
 * An alert view that copies the title, body and button labels from message data into its Text
 * fields, after the base Init has run.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

namespace Syreza
{
	public class MessageChoiceAlertView : ChoiceAlertViewNew
	{
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text bodyText;
		[SerializeField]
		private Text confirmButtonText;
		[SerializeField]
		private Text cancelButtonText;

		public override void Init(AlertViewData data)
		{
			base.Init(data);
			var messageData = data as MessageChoiceAlertData;
			if (messageData != null)
			{
				titleText.text = messageData.titleText;
				bodyText.text = messageData.bodyText;
				
				// Button label fields may be left unassigned and are then skipped, but the title
				// and body fields must be assigned.
				if (confirmButtonText != null)
				{
					confirmButtonText.text = messageData.confirmButtonText;
				}
				if (cancelButtonText != null)
				{
					cancelButtonText.text = messageData.cancelButtonText;
				}
			}
		}
	}
}
