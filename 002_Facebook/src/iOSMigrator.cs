using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Fenlera;
using SimpleJSON;
using Syreza;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Runs once per launch from Awake and, on iPhone only, copies old PlayerPrefs progress into
/// UserProperties; other platforms only log.
/// </summary>
public class iOSMigrator : MonoBehaviour {

	private static readonly string brainSizeKey = "brainSize";
	private static readonly string hintsKey = "hints";
	private static readonly string gameLanguageKey = "gameLanguage";
	private static readonly string tutorialKey = "seenIntroGuide";

    //Track if we manually changed the initial language.
	private bool languageSet = false;
	//Keep track of the language we think is best.
	private string bestLanguage;
	//All the supported languages
	private readonly string[] languages = new string[] {"de", "es", "fi", "fr", "it", "nl", "pl", "ru", "sv", "tr", "da", "el", "en", "nb", "pt"};
	private readonly string migrationDiskDoneKey = "migrationDiskDone";
	private readonly string migrationServerDoneKey = "migrationServerDone";

	private void Awake() {
		//If iOS, migrate. Else destroy.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// MigrateDisk returns true only on the run that performed the migration, so the save
			// and the analytics event fire once per device, except in the development environment.
			if(MigrateDisk()) {
				Debug.Log ("+ + + Will start migration");
				//Disk migration returned true so fire a save to the server
				UserProperties.Instance.Save();
				/*FIRE ANSWERS HERE!*/
				var listOfEventData = new Dictionary<string, object> { 
					{ "success", "true"} 
				};
				//Custom event showing the name of the custom event you are logging, the customAttributess and some customNumbers
				Fabric.Answers.Answers.LogCustom("Data Migration iOS", listOfEventData);
				/*END OF ANSWERS HERE!*/
			}
		}
		else {
			Debug.Log ("+ + + Not on iOS so not migrating data.");
		}
	}

	public static bool IsMigratedUser() {
        return false;
	}
		
	/// <summary>
	/// A pack counts as played when its level 1 key holds any stored string.
	/// </summary>
	private bool PackPlayed (string lang, int pack) {
		string noData = "noData";
		string firstLevelKey = LevelKey(lang, pack, 1);
		string stored = PlayerPrefs.GetString(firstLevelKey, noData);
		return stored != noData;
	}

	private bool LevelPlayed (string levelKey) {
		string noData = "noData";
		
		string stored = PlayerPrefs.GetString(levelKey, noData);
		return stored != noData;
	}

	private bool LevelCompleted (string levelKey) {
		string noData = "noData";
		
		string stored = PlayerPrefs.GetString(levelKey, noData);
		// Plain substring match on the stored JSON; a space after the colon would not match and
		// the level counts as not completed.
		return (stored.Contains("\"completed\":true"));
	}

	private void MigrateHintsUsedForLevel (string levelKey, int pack, int level, string lang) {
		string noData = "noData";
		
		string stored = PlayerPrefs.GetString(levelKey, noData);
		if(stored != noData) {
			JSONNode levelData = JSON.Parse(stored);
			if(levelData != null) {
				JSONNode hintsUsed = levelData["hintsUsedDetailed"];
				// Stored pack and level are 1-based, while the values passed in here are already
				// 0-based for GetLevel and the hint call.
				if(hintsUsed.Count > 0) {
					Level lv = MasterCommander.Instance.LevelManager.GetLevel(pack, level);
					PlayerProgress progress = UserProperties.Instance.playerProgress;
					//Loop hints used, applying them to the player progress object.
					for(int i = 0; i < hintsUsed.Count; i++) {
						int wordIndex = hintsUsed[i]["wx"].AsInt;
						Debug.Log("+ + + + hintsused wordIndex = "+wordIndex);
						progress.UseHintOnLevelMigration(pack, level, wordIndex, lv.GetWordCount(), lang);
					}
				}
			}
		}
	
	}

	/// <summary>
	/// For example "fr", pack 2, level 5 gives "LD_fr_2_5".
	/// </summary>
	private string LevelKey(string lang, int pack, int level) {
		return "LD_"+lang+"_"+pack+"_"+level;
	}

	/** Returns true if progress was migrated from disk.*/
	private bool MigrateDisk () {
		// A missing done flag reads as -1; the development environment ignores the flag so
		// migration reruns every launch.
		if ((PlayerPrefs.GetInt(migrationDiskDoneKey, -1) == -1) || Syreza.Environment.CurrentEnvironmentType == EnvironmentType.Development) {
			MigrateLanguageDisk();
			MigrateHintsDisk();
			MigrateProgressDisk();
			// Language must be migrated first, because SetCorrectLanguage relies on languageSet,
			// and progress must run before it to fill bestLanguage.
			MigrateTutorialDisk(); //If Tutorial is seen, we have to inform the backend, as it's a one time event.
			SetCorrectLanguage();			//Set language correctly if we don't already.
			// Set last, so a throw in any step above leaves the flag unset and the whole migration
			// runs again next launch.
			PlayerPrefs.SetInt(migrationDiskDoneKey, 1);
			return true;
		}
		return false;
	}

	//Set language if we don't already.
	private void SetCorrectLanguage ()
	{
		if (!languageSet && !string.IsNullOrEmpty(bestLanguage)) {
			MasterCommander.Instance.Localization.SetLanguage (bestLanguage, true);
		}
	}

	/**Checks if there was a key, if so ignore as this user will already have a set language	*/
	private void MigrateLanguageDisk() {
		string noData = "noData";
		string stored = PlayerPrefs.GetString(gameLanguageKey, noData);
		Debug.Log ("Got lang - " + stored);
		if (stored != noData) {
			languageSet = true;
			MasterCommander.Instance.Localization.SetLanguage (stored, true);
		} else {
			languageSet = false;
		}
	}

	//Tell backend that player progress has been made. We only worry about this for progression, multiple calls won't change anything.
	private void MigrateTutorialDisk() {
		int stored = PlayerPrefs.GetInt(tutorialKey, -1);
		Debug.Log ("+ + + tutorialSeen: " + stored);
		if (stored != -1) {
			UserProperties.Instance.playerProgress.tutorialShown = true;
		}
	}

	private void MigrateHintsDisk() {
		string stored = PlayerPrefs.GetString (hintsKey, "-1");
		// int.Parse throws on a stored value that is not an integer, which aborts the migration
		// before the done flag is written.
		int hints = int.Parse(stored);
		if (hints != -1) {
			UserProperties.Instance.playerProgress.hints = hints;
		}
	}

	/** Find the highest pack completed, then level within. */
	private void MigrateProgressDisk () {
		// Brain size has no per-language key, so the same value is applied to every language with
		// progress.
		int brainSize = PlayerPrefs.GetInt (brainSizeKey, 0);

		//Track the highest overall values.
		int catchAllPacksPlayed = 0;
		int catchAllMaxLevel = 0;
		
		//Check each language
		foreach (string language in languages) {
			int packsPlayed = 0;
			int currentPack = 1;
			int currentLevelInPack = 1;
			// Packs are scanned in order from 1 and the scan stops at the first pack whose level 1
			// was never stored, or after the first pack left unfinished.
			while (PackPlayed(language, currentPack)) {
				//Check level completion and update currentLevelInPack.
				while (LevelPlayed (LevelKey (language, currentPack, currentLevelInPack))) {
					string levelKey = LevelKey(language, currentPack, currentLevelInPack);
					MigrateHintsUsedForLevel(levelKey, currentPack-1, currentLevelInPack-1, language);
					if (LevelCompleted (levelKey)) {
						currentLevelInPack++;
					} else {
						//Hit uncompleted level, stop loop
						break;
					}
				}
				// Packs 1 and 2 hold 10 levels, later packs hold 20.
				int levelsInPack = currentPack >= 3 ? 20 : 10;
				bool allLevelsInPackDone = currentLevelInPack > levelsInPack;
				//Started next pack we completed the previous
				if (allLevelsInPackDone) {
					packsPlayed++;
					currentLevelInPack = 1;
				} else {
					//Unfinished pack: its level is the level within, so later packs are not scanned
					break;
				}
				//Iterate
				currentPack++;
			}
			//Calculate best language and packs played/level within that pack.
			if (packsPlayed > catchAllPacksPlayed || (packsPlayed == catchAllPacksPlayed && currentLevelInPack-1 > catchAllMaxLevel)) {
				bestLanguage = language;
				catchAllPacksPlayed = packsPlayed;
				catchAllMaxLevel = currentLevelInPack-1;
			}
			//Set progress for language
			SetProgress (language, packsPlayed, currentLevelInPack-1, brainSize);
		}
	}

	private void SetProgress (string language, int pack, int level, int brainSize) {
		// Languages with no completed level are skipped so no empty progress is written for them.
		if (pack == 0 && level == 0) {
			return;
		}
		Debug.Log ("+ + + + iOSMigrator lang:" + language + ", pack: " + pack + ", level: " + level + ", brainSize: " + brainSize );

		Progress progress = new Progress (language);
		progress.currentPack = pack;
		progress.currentLevelInPack = level;
	
		UserProperties.Instance.playerProgress.SoftUpdateProgress (progress);
		UserProperties.Instance.playerProgress.SoftUpdateBrainSize (brainSize);
	}
}
