using System;
using System.Collections.Generic;
using UnityEngine;
using Spitfire;
using Syreza;
using TorroVel;
using UserMethods = Spitfire.UserMethods;
using WordBrainMethods = Spitfire.WordBrainMethods;

/// <summary>
/// Holds the daily challenge for the current language in an encrypted file cache, tracks completed
/// boards and hint use, awards stamps and turns a full stamp card into hints.
/// </summary>
public class ChallengeDataManager : MonoBehaviour
{

	public delegate void ChallengeUpdatedEventHandler(String language);
	public event ChallengeUpdatedEventHandler ChallengeUpdated;

	public delegate void StampsConvertedEventHandler(int hintCount);
	public event StampsConvertedEventHandler StampsConverted;

	private static byte[] sharedKey = TorroVel.Encryption.StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");
	

	private const string PersistenceKey_ChallengeData = "daily_boards";

	// fields
	private IPersistence persistence = null;

	private ChallengeDataCache challengeCache = null;
	private List<String> pendingServerRequests = null;

	private ChallengeLevelData currentLevelData = null;
	public ChallengeLevelData rewardedLevelData = null;

	private Action<List<GameObject>> StampAninationReceiver = null;
	private Action StampAninationCompletedCallback = null;

	private ChallengeLevelCell activeLevelCell = null;

	private Localization localisation;

	#region MonoBehaviour methods

	private void Awake()
	{
		// The cache file is encrypted with the shared key, so the key must be set before the cache
		// is loaded below.
		persistence = new FilePersistence(Application.persistentDataPath + "/challenge/", sharedKey);
		pendingServerRequests = new List<String>();

		// pre-load daily boards
		challengeCache = loadChallengeDataCache();
	}

	private void Start ()
	{
		// listen for language changes
		localisation = Fenlera.Singleton<MasterCommanderBase>.Instance.Localization;
		localisation.LocalizationChanged += onLocalizationChanged;

		// Start runs after Awake, so the cache is already loaded here and a current challenge
		// needs no network call.
		if (IsDataReady())
		{
			Debug.Log("*** Got daily boards from cache: " + challengeCache.CurrentChallenge.Day);
		}
		else
		{
			// fetch from server
			fetchDailyBoards();
		}

		// Converts any full stamp card left over from an earlier session as soon as the manager
		// starts.
		ConvertStamps();
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Only on resume: a day may have passed while the app was paused, so the cached challenge
		// may no longer be active.
		if (!pauseStatus)
			RefreshChallenge();
	}

	#endregion

	#region ChallengeDataManager Public API

	/// <summary>
	/// At most one request per language is in flight; repeat calls for the same language are
	/// dropped until its response comes back.
	/// </summary>
	private void fetchDailyBoards()
	{
		String requestLanguage = Fenlera.Singleton<MasterCommanderBase>.Instance.Localization.language.value;

		// check if request is already underway...
		if (pendingServerRequests.Contains(requestLanguage))
		{
			Debug.Log("*** Waiting for previous request... " + requestLanguage);
			return;
		}
		
		pendingServerRequests.Add(requestLanguage);
		
		// get from server
		UserMethods.GetDailyBoards(Fenlera.Singleton<MasterCommanderBase>.Instance.Localization.language.value, delegate (DailyBoardsResponse response)
		                           {
			// The language is cleared from pending even on a null response, so a failed fetch can
			// be retried by the next refresh.
			pendingServerRequests.Remove(requestLanguage);

			// got response...
			if (response != null)
			{
				Debug.Log("+ + + + GetDailyBoards day = " + response.Day + " [" + DateTime.Now.DayOfYear + "]");

				// The cache stores the fetched day; listeners are told only after it has been
				// saved.
				challengeCache.AddChallenge(response);
				saveChallengeDataCache(challengeCache);

				if (Debug.isDebugBuild)
				{
					PlayerPrefs.SetString("chLastRefresh", DateTime.Now.ToString());
					PlayerPrefs.Save();
				}

				// notify listeners that daily boards have been updated
				var tempEvent = ChallengeUpdated;
				if (tempEvent != null)
					tempEvent(response.Language);
			}
		});
	}

	private ChallengeDataCache loadChallengeDataCache()
	{
		// A missing or unreadable entry gives an empty cache, so challengeCache is never null
		// after Awake.
		ChallengeDataCache cache = persistence.Get<ChallengeDataCache>(PersistenceKey_ChallengeData, null);
		if (cache == null)
			cache = new ChallengeDataCache();

		return cache;
	}

	private void saveChallengeDataCache(ChallengeDataCache cache)
	{
		persistence.Put(PersistenceKey_ChallengeData, cache);
	}

	private void onLocalizationChanged(Language language)
	{
		RefreshChallenge();
	}

	public void RefreshChallenge()
	{
		if (!IsDataReady())
			fetchDailyBoards();
	}

	/// <summary>
	/// Daily boards are ready if the current challenge in the cache is active
	/// </summary>
	/// <returns><c>true</c> if this instance is data ready; otherwise, <c>false</c>.</returns>
	public bool IsDataReady()
	{
		return challengeCache != null && challengeCache.IsCurrentChallengeActive;
	}

	/// <summary>
	/// Stamp card data is ready if it's in local cache. Returns <c>false</c> if not found
	/// </summary>
	public bool IsStampCardDataReady()
	{
		// stamp data comes with challenge data so they are ready if there is present in cache
		return challengeCache.CurrentChallenge != null;
	}

	public bool IsChallengeEnabledForUser()
	{
		bool isServerEnabled = Common.GetClientProperty("DCIsEnabled", false);
		// With no server value the minimum pack is Int32.MaxValue, so the pack check cannot pass.
		int dailyBoardMinPack = Common.GetClientProperty("DCMinPack", Int32.MaxValue);
		int currentPack = Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.GetCurrentPack();

		// Once the minimum pack is passed it is stored and stays passed, even if the server later
		// raises DCMinPack.
		bool isMinPackPassed = Convert.ToBoolean(PlayerPrefs.GetString("DailyBoardMinPackPassed", bool.FalseString));

		if (!isMinPackPassed && (currentPack >= dailyBoardMinPack)) 
		{
			isMinPackPassed = true;
			PlayerPrefs.SetString ("DailyBoardMinPackPassed", bool.TrueString);
			PlayerPrefs.Save ();
		}

		return isServerEnabled && isMinPackPassed;
	}

	/// <summary>
	/// Next daily board is ready to be displayed
	/// </summary>
	/// <returns><c>true</c>, if fresh, <c>false</c> otherwise.</returns>
	public bool IsChallengeFresh()
	{
		return challengeCache != null && !challengeCache.IsCurrentChallengePresented;
	}

	// it has been presented to the user (the stamp card button no longer needs to flash)
	public void ChallengePresentedForUser()
	{
		if (challengeCache != null)
		{
			challengeCache.IsCurrentChallengePresented = true;

			// save to cache
			saveChallengeDataCache(challengeCache);
		}
	}

	public TimeSpan TimeUntilNextChallange
	{
		get
		{
			DateTime now = DateTime.Now;
			// Counts down to local midnight; for example at 22:30 it returns 1h30m.
			DateTime tmrw = DateTime.Today.AddDays(1).Date;

			TimeSpan diff = tmrw - now; // create TimeSpan object
			return diff;
		}
	}

	public bool ConvertStamps()
	{
		// convert stamps to hints if all stamps collected
		if (GetNumStampSlots() > 0 && GetNumStampForUser() >= GetNumStampSlots())
		{
			int usedStamps = GetNumStampSlots();
			// The reward is the hint value of the last slot, for example slots [1,2,5] give 5
			// hints for 3 stamps.
			int rewardHints = GetNumHintsForStampSlot(GetNumStampSlots() - 1);

			//use stamps
			UserMethods.ConvertStamps(usedStamps, rewardHints, localisation.language.value);

			// perform actual conversion
			Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.stamps -= usedStamps;
			Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.hints += rewardHints;

			// save to user preferences
			Fenlera.UserPropertiesBase<UserProperties>.Instance.Save();

			// stamps have been converted to hints
			var tempStampEvent = StampsConverted;
			if (tempStampEvent != null)
				tempStampEvent(rewardHints);

			return true;
		}

		// failed - collect more stamps and try again
		return false;

	}

	public void StartLevel(int challengeId, int levelIndex)
	{
		currentLevelData = GetDataForLevel(levelIndex);

		//metrics
		int motherLevel = challengeId + 1000; 
		UserMethods.LevelStarted(motherLevel, levelIndex, Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.hints, localisation.language.value);
	}

	public void CompleteLevel(int challengeId, int levelIndex, int hintsUsed, int duration)
	{
		Debug.Log("*** completed level " + levelIndex + " in challenge " + challengeId);

		// do we need to register this complete?
		if (!IsLevelCompleted(levelIndex))
		{
			int motherLevel = challengeId + 1000;
			int brainLevel =  Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.brainSize;

			// currentLevelData must have been set by StartLevel; rewardedLevelData stays set until
			// StampAnimationCompleted so the row can animate its stamps.
			rewardedLevelData = currentLevelData;
			currentLevelData = null;

			// award stamps
			Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.stamps += rewardedLevelData.numStamps;
			Fenlera.UserPropertiesBase<UserProperties>.Instance.Save();

			WordBrainMethods.DepositStamps(rewardedLevelData.numStamps, levelIndex, motherLevel, localisation.language.value);

			// convert to hints if needed
			ConvertStamps();

			ChallengeData currentChallange = challengeCache.CurrentChallenge;

			// A level from an earlier day still gives stamps but is not marked in the new day's
			// challenge, which may not be cached yet.
			if (currentChallange != null && challengeId == currentChallange.Day)
			{
				currentChallange.CompletedBoards[levelIndex] = true;

				// save to cache
				saveChallengeDataCache(challengeCache);
			}

			// metrics
			UserMethods.ReportLevelCompleted(motherLevel, levelIndex, localisation.language.value, brainLevel);
			UserMethods.LevelCompleted(motherLevel, levelIndex, Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.hints, localisation.language.value, hintsUsed, duration);

			if (PlayerPrefs.GetInt("DCLevelPlayed", 0) == 0)
			{
				PlayerPrefs.SetInt("DCLevelPlayed", 1);
			}
		}
	}

	public bool HasEverPlayedDCLevel()
	{
		return PlayerPrefs.GetInt("DCLevelPlayed", 0) == 1;
	}

	public int GetNumLevels()
	{
		if (!IsDataReady())
			return 0;
		
		return challengeCache.CurrentChallenge.Boards.Count;
	}

	public bool IsLevelCompleted(int levelIndex)
	{
		if (!IsDataReady())
			return false;

		// Assumes levelIndex is within CompletedBoards; there is no range check here.
		return challengeCache.CurrentChallenge.CompletedBoards[levelIndex].Equals(true);
	}

	public ChallengeLevelData GetDataForLevel(int levelIndex)
	{
		if (!IsDataReady())
			return null;

		ChallengeData challengeData = challengeCache.CurrentChallenge;

		// out of range ??
		if (levelIndex >= challengeData.Boards.Count)
		{
			Debug.Log("levelIndex out of range");
			return null;
		}
		
		ChallengeLevelData levelData = new ChallengeLevelData();
		levelData.board = challengeData.Boards[levelIndex].Board;
		levelData.words = challengeData.Boards[levelIndex].Words.ToArray();
		levelData.locked = false;
		levelData.numStamps = challengeData.StampsGivenByLevel[levelIndex];
		levelData.challengeId = challengeData.Day;
		levelData.challengeLevel = levelIndex;
		levelData.usedHint = challengeData.UsedHints[levelIndex];

		return levelData;
	}

	public int GetNumStampSlots()
	{
		if (!IsStampCardDataReady())
			return 0;
		
		return challengeCache.CurrentChallenge.HintsGivenByStamps.Count;
	}

	public int GetNumStampForUser()
	{
		return Fenlera.UserPropertiesBase<UserProperties>.Instance.playerProgress.stamps;
	}

	public int GetNumStampsForLevel(int levelIndex)
	{
		if (!IsDataReady())
			return 0;
		
		if (levelIndex >= challengeCache.CurrentChallenge.StampsGivenByLevel.Count)
		{
			Debug.Log("level out of range");
			return 0;
		}
		
		return challengeCache.CurrentChallenge.StampsGivenByLevel[levelIndex];
	}

	public int GetNumHintsForStampSlot(int stampSlot)
	{
		if (!IsStampCardDataReady())
			return 0;

		// out of range ??
		if (stampSlot >= challengeCache.CurrentChallenge.HintsGivenByStamps.Count)
		{
			Debug.Log("stamps out of range");
			return 0;
		}
		
		return challengeCache.CurrentChallenge.HintsGivenByStamps[stampSlot];
	}

	public void ReportHintUsed(int challengeId, int levelIndex, int wordIndex, int wordCount)
	{
		ChallengeData challengeData = challengeCache.CurrentChallenge;
		// A board from an earlier day counts its hint apart, so the new day's data (which may not
		// be cached yet) keeps its own counts.
		bool isCurrentChallenge = challengeData != null && challengeId == challengeData.Day;
		UsedHint usedHint = isCurrentChallenge ? challengeData.UsedHints[levelIndex] : new UsedHint(localisation.language.value, challengeId, levelIndex, 0);

		// update
		ParsedUsedHints parsedUsedHints = new ParsedUsedHints(usedHint.usedHints);
		// Adds one hint to the count stored for this word in the level's serialized hint string.
		parsedUsedHints.SetHintsForWordIndex(wordIndex, parsedUsedHints.GetHintsForWordIndex(wordIndex) + 1);

		usedHint.count += 1;
		usedHint.usedHints = parsedUsedHints.ToString();

		Debug.Log("Used Hints: " + usedHint.usedHints);

		if (isCurrentChallenge)
		{
			// save to cache
			saveChallengeDataCache(challengeCache);
		}

		// user state message
		UserMethods.UseHints(1, challengeId + 1000, levelIndex, localisation.language.value);

		// 1-to-1 telemetry
		UserMethods.ReportHintsUsed(challengeId + 1000, levelIndex, localisation.language.value, usedHint.usedHints);
	}

	public void AnimateStampsToUser(List<GameObject> stamps)
	{
		if (StampAninationReceiver != null)
		{
			StampAninationReceiver(stamps);
		}
		else
		{
			Debug.LogError("No StampAninationReceiver registered");
		}
	}

	// once the stamp animation is complete, launch some other animation (ex. reveal a present)
	public void StampAnimationCompleted()
	{
		rewardedLevelData = null;

		if (StampAninationCompletedCallback != null)
		{
			StampAninationCompletedCallback();
		}
	}

	public void SetStampAninationReceiver(Action<List<GameObject>> StampAninationReceiver)
	{
		this.StampAninationReceiver = StampAninationReceiver;
	}

	public void SetStampAninationCompletedReceiver(Action StampAninationCompletedCallback)
	{
		this.StampAninationCompletedCallback = StampAninationCompletedCallback;
	}

	public bool DailyChallengeVisited
	{
		get
		{
			return PlayerPrefs.GetInt("DailyChallengeVisited", 0) == 1;
		}
		set
		{
			// Any assignment, true or false, marks the challenge as visited.
			PlayerPrefs.SetInt("DailyChallengeVisited", 1);
		}
	}

	public void SetActiveLevelCell(ChallengeLevelCell cell)
	{
		activeLevelCell = cell;
	}

	/// <summary>
	/// Requires SetActiveLevelCell to have been called, normally by a row click.
	/// </summary>
	public void StartStampAnimation()
	{
		// A board solved from another list (the campaign's) has no row here to fly its stamps
		// from; its stamps are then only shown on the card.
		if (activeLevelCell == null) { rewardedLevelData = null; return; }
		activeLevelCell.UpdateState();
		activeLevelCell = null;
	}

	public bool IsXmasChallengeActive()
	{
		string xmasCampaign = "xmas";
		// Compares the whole theme name, unlike the "xmas_" prefix in ChallengeCampaign.
		string activeCampaign = Common.GetClientProperty("ActiveTheme", string.Empty);
		
		return IsChallengeEnabledForUser() && activeCampaign == xmasCampaign;
	}

	#endregion
}
