/*
 * Holds the background, text and icon references that MessageToast styles.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WordGenius
{
	public class MessageToastController : MonoBehaviour 
	{
		public Image background;

		public Text message;

		public Image icon;
	}
}
