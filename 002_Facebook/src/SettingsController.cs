/*
 * Drives the settings screen: a sound toggle backed by saved user settings, support mail and
 * store-rating links, progress and hint actions, and a language picker. Opening the language view
 * switches off input on the settings view; picking a flag turns it back on and starts the close
 * animation, after which the new locale is applied and the flag image reloaded. Each time the
 * screen is about to show, the toggle, the language view's hidden state and the flag are reset,
 * whatever state was left behind.
 */
using UnityEngine;
using Spitfire;
using Fenlera;

public class SettingsController : MonoBehaviour, IDisplayCycle
{
	public UnityEngine.UI.Toggle soundToggle;
	public GameObject languageView;
	public GameObject settingsView;
	public GameObject flag;
	
	/// <summary>
	/// Reads straight from UserProperties, and every assignment saves immediately.
	/// </summary>
	public bool soundOn {
		get {
			return UserProperties.Instance.settings.soundOn;
		}
		set {
			UserProperties.Instance.settings.soundOn = value;
			UserProperties.Instance.Save();
		}
	}
	
	void Awake()
	{
		// The screen's ViewController tells this controller when the screen is about to show.
		GetComponent<ViewController>().OnWillShow += OnWillShow;
		// Settings input comes back whenever the language view closes: a flag picked there, or
		// back, closed it with the settings view still blocked, dead to taps.
		languageView.GetComponent<ViewController>().OnWillHide += CloseLangaugeView;
	}

	public void Start() 
	{
		SetFlag();
	}

	/// <summary>
	/// Turns on all three CanvasGroup switches, so a hidden object becomes visible, clickable and a
	/// raycast target.
	/// </summary>
	private void SetDevButtonActive(GameObject go)
	{
		CanvasGroup cg = go.GetComponent<CanvasGroup>();
		cg.alpha = 1;
		cg.interactable = true;
		cg.blocksRaycasts = true;
	}
	
	public void ResetProgress()
	{
		UserProperties.Instance.ResetProgress();
		UserProperties.Instance.Save();
	}
	
	public void RefillHints()
	{
		// Adds 100 hints on top of the current count and saves at once.
		UserProperties.Instance.playerProgress.hints += 100;
		UserProperties.Instance.Save();
	}	
	
	public void OpenMailSupportDialog()
	{
		string subjectName=string.Empty;
		// The body leaves blank lines for the user's text, then lists user id, app version, device
		// model and OS, each on its own line.
		string message =string.Concat("Please write in english.",System.Environment.NewLine,System.Environment.NewLine,System.Environment.NewLine,"UserId: ",Spitfire.UserMethods.Player.userId, System.Environment.NewLine, "Version: ", LANSAVANUtils.GetVersion(), 
		                               System.Environment.NewLine, "Phone: ", SystemInfo.deviceModel, " ", SystemInfo.operatingSystem
		);
		string mailUrl =  Syreza.Environment.Instance.SupportEmail;
		Singleton<SocialManager>.Instance.EmailShare(subjectName, message, mailUrl);
		
	}

	public void OpenRatePage() {
		Singleton<SocialManager>.Instance.OpenAppStorePage();
	}

	public void OpenLanguageView()
	{
		// Settings input is switched off while the language view is open, so taps cannot reach
		// controls underneath.
		languageView.GetComponent<SettingsLanguageController>().AnimateOpen();
		CanvasGroup cg = settingsView.GetComponent<CanvasGroup>();
		cg.interactable = false;
		cg.blocksRaycasts = false;
	}
	
	public void CloseLangaugeView()
	{
		CanvasGroup cg = settingsView.GetComponent<CanvasGroup>();
		cg.interactable = true;
		cg.blocksRaycasts = true;
	}
	
	public void LanguageSelected(string locale, FlagItem chosenFlag)
	{
		// Input returns before the close animation starts, so settings are usable while the
		// language view animates away.
		CloseLangaugeView();
		languageView.GetComponent<SettingsLanguageController>().AnimateClose(chosenFlag);
	}
	
	public void SetFlag()
	{
		string localization = Localization.Instance.language.value;
		// Loads the sprite named after the current language code from a "flags" Resources folder;
		// with no matching sprite, Resources.Load returns null and the image is left without one.
		Sprite flagSprite = Resources.Load<Sprite>("flags/"+localization);
		flag.GetComponent<UnityEngine.UI.Image>().sprite = flagSprite;
	}
	
	public void FlagAnimationReady(string locale)
	{	
		// The locale is applied here rather than when the flag is picked, and the flag is reloaded
		// to match it.
		Localization.Instance.SetLanguage(locale);
		SetFlag();
	}
				      
	public void OnShow()
	{
		
	}
	
	public void OnHide()
	{
		
	}
	
	public void OnWillShow()
	{

		soundToggle.isOn = soundOn;
		// Starts the language view fully transparent and ignoring input, whatever state it was
		// left in.
		CanvasGroup lcg = languageView.GetComponent<CanvasGroup>();
		lcg.alpha = 0;
		lcg.interactable = false;
		lcg.blocksRaycasts = false;

		CanvasGroup cg = settingsView.GetComponent<CanvasGroup>();
		cg.interactable = true;
		cg.blocksRaycasts = true;

		SetFlag();
	}
	
	public void OnWillHide()
	{
		
	}
}
