/*
 * Animates a cross-promotion button in and out as the parent view controller shows and hides, and
 * logs an event for each showing. OpenWBTCrossPromo tries to open the other app by its id and,
 * when that returns false, opens WBT_URL instead, then logs whether it opened or installed.
 * Handlers are attached in Start and detached in OnDestroy.
 */
using Fenlera;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class WordBrainThemesCrossPromoController : MonoBehaviour
{

	public GameObject crossPromoButton;

	private const string WBT_APP_ID = "com.example.wordpuzzle2";
	private const string WBT_URL = "https://app.adjust.com/TRACKER_TOKEN";

	private ViewController viewController;
	
	void Awake () {
		if (crossPromoButton == null) {
			Debug.LogError("No Cross Promo Button attatched");
		}
		viewController = gameObject.GetComponentInParent<ViewController> ();
	}
	
	void Start () {
		viewController.OnWillShow += Show;
		viewController.OnWillHide += Hide;
	}

	void Show() {
		VelronoEvents.LogEvent (VelronoEventType.GuiShown, "X-PromoButton_WBT", string.Empty, string.Empty);
		crossPromoButton.SetActive(true);
		// Running tweens are killed first, so a hide still in progress cannot deactivate the
		// button after it reappears.
		crossPromoButton.transform.DOKill();
		crossPromoButton.transform.localScale = Vector3.zero;
        crossPromoButton.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }
    
    void Hide() {
    	crossPromoButton.transform.DOKill();
		crossPromoButton.transform.DOScale(0, 0.3f).SetEase(Ease.InExpo).OnComplete(() =>
        {
        	crossPromoButton.SetActive(false);
        });
	}
	
	public void OpenWBTCrossPromo() {
		string action = "open";
		bool isInstalled = AppUtils.OpenApp(WBT_APP_ID);
		if (!isInstalled) {
			action = "install";
			Application.OpenURL (WBT_URL);
		}

		VelronoEvents.LogEvent (VelronoEventType.GuiInteraction, "X-PromoButton_WBT", "accept", action);
		
	}
    
    void OnDestroy () {
    	if (viewController != null) {
			viewController.OnWillShow -= Show;
			viewController.OnWillHide -= Hide;
		}
		
	}
}
