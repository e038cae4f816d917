/*
 * Plain text fields for an alert's title, body and two button labels.
 */
using Fenlera;

namespace Syreza
{
	public class MessageChoiceAlertData : ChoiceAlertData
	{
		public string titleText;
		public string bodyText;
		public string confirmButtonText;
		public string cancelButtonText;
	}
}
