/*
 * Turns device shakes into an alert. The first shake grants hints and sets the ShakenForHints key.
 * The next one shows a random message and sets StopShaking, after which no more alerts appear.
 * Polling starts only if StopShaking is absent at Start, and shakes during another alert are
 * ignored.
 */
using Syreza;
using Fenlera;
using Spitfire;
using UnityEngine;

public class ShakeManager : MonoBehaviour
{
    private static readonly string ShakenForHints = "ShakenForHints";
    private static readonly string StopShaking = "StopShaking";
    private static readonly int HintsGranted = 10;
    [SerializeField] private MessageChoiceAlertView shakeAlertViewPrefab;

    void Start()
    {
		if(!PlayerPrefs.HasKey(StopShaking))
		{
            ShakeDetector.Instance.StartPollingForShake(OnShake);
		}
    }

    void OnShake()
    {
		// Re-checked here because polling that already started keeps calling OnShake after
		// StopShaking is set.
		if (!AlertViewManagerNew.Instance.IsShowingAlert && !PlayerPrefs.HasKey(StopShaking))
		{
			Localization loc = Localization.Instance;
			MessageChoiceAlertData alertData = new MessageChoiceAlertData();
			alertData.titleText = loc.GetUpperCaseString("shake_for_hints_title");
			alertData.confirmButtonText = "OK";
            if (!PlayerPrefs.HasKey(ShakenForHints))
            {
                alertData.bodyText = loc.GetUpperCaseString("you_seem_angry_1");
                WordBrainMethods.GiveHints(HintsGranted, DepositHintsRequest.SHAKE_IN_ANGER);
                // Saved after the grant, so only the first alert gives hints.
                PlayerPrefs.SetInt(ShakenForHints, 1);
            }
            else
            {
                // Integer Range excludes the max, so messageNumber is 2, 3 or 4.
                int messageNumber = UnityEngine.Random.Range(2, 5);
                alertData.bodyText = loc.GetUpperCaseString("you_seem_angry_" + messageNumber);
                PlayerPrefs.SetInt(StopShaking, 1);
            }

			AlertViewManagerNew.Instance.Show(shakeAlertViewPrefab, alertData);
		}
    }
}
