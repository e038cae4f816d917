using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using UnityEngine;


[Serializable]
public class ChallengeData
{
	public string language; // Language in which the challenge is built in.
	public int day; // Day of the year that the user is playing. (1-365/366)
	public List<ServerBoardModel> boards; // Server bord model for one challenge.
	/// <summary>
	/// Index i matches boards[i]; counts must stay equal to the board count or index lookups fail.
	/// </summary>
	public List<bool> completedBoards; // Completed boards - one index for each board. So if user solves completes first() and misses the button on the second board(), the list should be { true, false }.
	public List<UsedHint> usedHints; // Used hints - one index for each board. Same structure as completedBoards description.

	[JsonProperty]
	private List<int> m_stampsGivenByLevel;

	[JsonProperty]
	private List<int> m_hintsGivenByStamps;

	[JsonIgnore] public string Language { get { return language; } }
	[JsonIgnore] public int Day { get { return day; } }
	[JsonIgnore] public List<ServerBoardModel> Boards { get { return boards; } }
	[JsonIgnore] public List<bool> CompletedBoards { get { return completedBoards; } }
	[JsonIgnore] public List<UsedHint> UsedHints { get { return usedHints; } }
	[JsonIgnore] public List<int> StampsGivenByLevel { get { return m_stampsGivenByLevel; } }
	[JsonIgnore] public List<int> HintsGivenByStamps { get { return m_hintsGivenByStamps; } }

	public ChallengeData() { }

	public ChallengeData(DailyBoardsResponse dailyBoardsResponse)
	{
		m_stampsGivenByLevel = dailyBoardsResponse.StampsGivenByLevel;
		m_hintsGivenByStamps = dailyBoardsResponse.HintsGivenByStamps;
		language = dailyBoardsResponse.Language;
		day = dailyBoardsResponse.Day;
		boards = dailyBoardsResponse.Boards;
		completedBoards = new List<bool>();
		// Every board starts unsolved with zero used hints, so both lists have one entry per
		// board.
		for (int i = 0; i < dailyBoardsResponse.Boards.Count; i++)
		{
			completedBoards.Add(false);
		}

		usedHints = new List<UsedHint>();
		for (int i = 0; i < dailyBoardsResponse.Boards.Count; i++)
		{
			usedHints.Add(new UsedHint(language, day, i, 0));
		}
	}

	public bool HasStampsForChallenge()
	{
		return m_stampsGivenByLevel != null && m_stampsGivenByLevel.Count > 0;
	}

	/// <summary>
	/// No range check; callers should test HasStampsForChallenge and stay within the list.
	/// </summary>
	public int GetStampsForLevel(int levelIndex)
	{
		return m_stampsGivenByLevel[levelIndex];
	}

	public bool HasBoards()
	{
		return boards != null;
	}

	/// <summary>
	/// Server data wins only when it holds more of a quantity: more solved boards, or more hints
	/// summed over all boards. Ties keep local data. Returns whether anything was taken.
	/// </summary>
	public bool Update(ChallengeData serverChallengeData)
	{
		bool updated = false;
		// Check if we have more completed boards
		int serverCompleted = serverChallengeData.completedBoards.Count(x => x);
		int localCompleted = completedBoards.Count(y => y);
		if (serverCompleted > localCompleted)
		{
			// The server lists are assigned by reference, not copied.
			completedBoards = serverChallengeData.completedBoards;
			Debug.LogError("[ChallengeDataCache] Updating completed boards for " + ToString());
			updated = true;
		}

		int serverHints = serverChallengeData.usedHints.Sum(x => x.count);
		int localHints = usedHints.Sum(x => x.count);
		if (serverHints > localHints)
		{
			usedHints = serverChallengeData.usedHints;
			Debug.LogError("[ChallengeDataCache] Updating used hints for " + ToString());
			updated = true;
		}
		return updated;
	}

	/// <summary>
	/// Shallow copy without boards or stamps; the copied lists are shared with the source.
	/// </summary>
	public static ChallengeData Copy(ChallengeData toCopy)
	{
		var copy = new ChallengeData();
		copy.completedBoards = toCopy.completedBoards;
		copy.day = toCopy.day;
		copy.language = toCopy.language;
		copy.usedHints = toCopy.usedHints;

		return copy;
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("[ChallengeData] lang: {0}, day: {1}, completed: ", language, day);
		completedBoards.ForEach(cb => sb.AppendFormat("{0} ", cb));
		return sb.ToString();
	}
}
