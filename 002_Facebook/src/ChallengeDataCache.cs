/*
 * Caches daily challenges per language, keeping at most three per language when they are added
 * from a server response. Lookups match a language and a day of the year. The current challenge
 * uses the Localization language and the local date. Update merges a server cache in, adding what
 * is missing and letting each ChallengeData keep the larger progress. A "<language>_<day>" key
 * records which challenge was last presented.
 */
using System.Linq;
using System.Collections.Generic;

using Fenlera;
using Newtonsoft.Json;


public class ChallengeDataCache
{
	/// <summary>
	/// The list order is insertion order, which AddChallenge relies on to drop the earliest one
	/// added.
	/// </summary>
	public Dictionary<string, List<ChallengeData>> m_challenges;

	public ChallengeDataCache()
	{
		m_challenges = new Dictionary<string, List<ChallengeData>>();
	}

	public void AddChallenge(DailyBoardsResponse dailyBoardsResponse)
	{
		if (!m_challenges.ContainsKey(dailyBoardsResponse.Language))
		{
			m_challenges[dailyBoardsResponse.Language] = new List<ChallengeData>();
		}

		var challenges = m_challenges[dailyBoardsResponse.Language];
		var existing = GetChallengeForLangAndDay(challenges, dailyBoardsResponse.Day);

		// A day already cached is left as it is, so its completed boards and hint counts are kept.
		if (existing == null)
		{
			challenges.Add(new ChallengeData(dailyBoardsResponse));

			// Example: days 10, 11 and 12 are cached and day 13 arrives. The list reaches four
			// entries and index 0 (day 10) is removed. The entry removed is the first one added,
			// not the lowest day.
			if (challenges.Count > 3)
			{
				challenges.RemoveAt(0);
			}
		}
	}

	private ChallengeData GetChallengeForLangAndDay(List<ChallengeData> challengeData, int day)
	{
		if (challengeData == null)
		{
			return null;
		}
		// Find returns the first entry with this day, or null if there is none.
		var data = challengeData.Find(challenge => challenge.day == day);
		return data;
	}

	public bool HasChallenge(string currentLang, int currentDay)
	{
		if (!m_challenges.ContainsKey(currentLang))
		{
			return false;
		}

		var c = GetChallengeForLangAndDay(m_challenges[currentLang], currentDay);
		return c != null;
	}

	public ChallengeData GetCurrentChallenge()
	{
		ChallengeData data = null;

		string currentLang = Singleton<Localization>.Instance.language.value;
		// Only the day of the year is compared, so the year plays no part in the match.
		int day = System.DateTime.Now.DayOfYear;

		if (m_challenges.ContainsKey(currentLang))
		{
			data = GetChallengeForLangAndDay(m_challenges[currentLang], day);
		}

		if (data == null)
		{
			Debug.LogError(string.Format("[ChallengeDataCache] Challenge not found - lang: {0} day: {1}", currentLang, day));
		}

		return data;
	}

	/// <summary>
	/// Today's challenge in the current language, or null (logged) when it is not cached.
	/// </summary>
	[JsonIgnore]
	public ChallengeData CurrentChallenge
	{
		get { return GetCurrentChallenge(); }
	}

	[JsonIgnore]
	public bool IsCurrentChallengeActive
	{
		get { return HasChallenge(Singleton<Localization>.Instance.language.value, System.DateTime.Now.DayOfYear); }
	}

	/// <summary>
	/// Whether today's challenge has been shown to the player; set once the challenge screen shows.
	/// </summary>
	[JsonIgnore]
	public bool IsCurrentChallengePresented
	{
		// The key changes with the language or the date, so this reads false again on a new day or
		// after switching language.
		get { return IsCurrentChallengeActive && m_presentedChallenge == CurrentChallengeKey(); }
		set { m_presentedChallenge = value ? CurrentChallengeKey() : null; }
	}

	// "<language>_<day>" of the last challenge shown.
	[JsonProperty]
	private string m_presentedChallenge;

	/// <summary>
	/// Example: language "en" on day 45 gives "en_45".
	/// </summary>
	private static string CurrentChallengeKey()
	{
		return Singleton<Localization>.Instance.language.value + "_" + System.DateTime.Now.DayOfYear;
	}

	// Retruns true if updated
	public bool Update(ChallengeDataCache serverCache)
	{
		bool updated = false;
		foreach (var lang in serverCache.m_challenges)
		{
			if (!m_challenges.ContainsKey(lang.Key))
			{
				// The server's list object is taken over as it is, not copied.
				m_challenges[lang.Key] = lang.Value;
				Debug.LogError(string.Format("[ChallengeDataCache] No local challenges for lang: {0}. Adding.", lang.Key));
				updated = true;
				continue;
			}

			var localChallengesForLang = m_challenges[lang.Key];
			foreach (var serverChallenge in lang.Value)
			{
				var existingChallenge = localChallengesForLang.FirstOrDefault(
					local => local.day == serverChallenge.day && local.language == serverChallenge.language);

				if (existingChallenge == null)
				{
					Debug.LogError(string.Format("[ChallengeDataCache] No local challenge for lang: {0}, day: {1}. Adding.", serverChallenge.language, serverChallenge.day));
					localChallengesForLang.Add(serverChallenge);
					updated = true;
				}
				else
				{
					// The challenge's Update is called first, so it runs even when updated is
					// already true.
					updated = existingChallenge.Update(serverChallenge) || updated;
				}
			}
		}

		return updated;
	}

	/// <summary>
	/// Each new list holds ChallengeData.Copy results. These share their completedBoards and
	/// usedHints lists with the source and carry no boards or stamp data.
	/// </summary>
	public static ChallengeDataCache Copy(ChallengeDataCache toCopy)
	{
		var copy = new ChallengeDataCache();
		copy.m_challenges = new Dictionary<string, List<ChallengeData>>();
		foreach(var lang in toCopy.m_challenges)
		{
			copy.m_challenges[lang.Key] = new List<ChallengeData>();
			foreach(var challengeData in lang.Value)
			{
				copy.m_challenges[lang.Key].Add(ChallengeData.Copy(challengeData));
			}
		}

		return copy;
	}
}
