/*
 * Keeps a Text label in step with the current language: Start subscribes to localization changes
 * and applies the current language at once. Each change picks a key by whether a daily challenge
 * level was ever played, and shows the key itself when the lookup returns null.
 */
using Fenlera;

using Syreza;

using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class ChallengeBadge: MonoBehaviour {
	Text text;

	void Start () {
		text = GetComponent<Text>();
		MasterCommander.Instance.Localization.LocalizationChanged += LanguageChangedEvent;
		LanguageChangedEvent (MasterCommander.Instance.Localization.language);
	}

	void OnDestroy () {
		// The live Localization is looked up, as Instance would make a new one during shutdown.
		Localization localization = FindObjectOfType<Localization> ();
		if (localization != null) {
			localization.LocalizationChanged -= LanguageChangedEvent;
		}
	}

	void LanguageChangedEvent(Language language) {
		string badgKey = "main_view_challenge_button_badge";
		string dailyChallengeTutorialHintBadge = "main_view_challenge_button_free_hints";
		string key = MasterCommander.Instance.ChallengeDataManager.HasEverPlayedDCLevel () ? badgKey : dailyChallengeTutorialHintBadge;
		
		string localizedText = MasterCommander.Instance.Localization.GetString (key);
		if (localizedText != null) {
			SetText(localizedText);
		} else {
			SetText(key);
		}
	}

	public void SetText(string localized) {
		// Each literal backslash-n pair becomes a real line break and every '>' is removed before
		// the text is upper-cased and given a trailing '!'.
		localized = localized.Replace ("\\n", System.Environment.NewLine).Replace(">", string.Empty);
		localized = localized.ToUpper () + "!";
		text.text = localized;
	}
}
