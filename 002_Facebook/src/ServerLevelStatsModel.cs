/*
 * Json.NET fills all five keyed fields, but only "solvedBy" is exposed, through SolvedBy; the
 * language, chapter, pack and level values stay private.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ServerLevelStatsModel
{
	[JsonProperty("language")] private string m_language;
	[JsonProperty("chapter")] private int m_chapter;
	[JsonProperty("pack")] private int m_pack;
	[JsonProperty("level")] private int m_level;
	[JsonProperty("solvedBy")] private int m_solvedBy;

	public ServerLevelStatsModel()
	{

	}

	public int SolvedBy
	{
		get
		{
			return m_solvedBy;
		}
	}
}
