/*
 * Holds the inspector-set text and button references of one alert prefab. Awake finds each
 * button's child Text so AlertView can set the button titles.
 */
using UnityEngine;
using UnityEngine.UI;
using WordGenius;

namespace WordGenius
{
	public class AlertViewController : MonoBehaviour 
	{
		////////// inspector ///////////

		public Text titleLabel;

		public Text messageLabel;

		public Button okButton;

		public Button cancelButton;

		////////// internal ///////////
		[HideInInspector]
		public Text okButtonLabel;

		[HideInInspector]
		public Text cancelButtonLabel;


		void Awake()
		{
			okButtonLabel = okButton.GetComponentInChildren<Text>();
			cancelButtonLabel = cancelButton.GetComponentInChildren<Text>();
		}
	}
}
