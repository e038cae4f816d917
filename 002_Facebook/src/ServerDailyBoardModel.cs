/*
 * Read-only holder for a language, a day number and its boards, filled by Json.NET from the
 * "language", "day" and "boards" keys and two integer-list keys. With OptIn, only the fields
 * marked JsonProperty are read or written, and each list field goes through its named converter.
 * The getters return the stored lists themselves, so every caller shares the same instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class ServerDailyBoardModel
{
	[JsonProperty("language")] private string m_language;
	[JsonProperty("day")] private int m_day;
	[JsonConverter(typeof(ServerDailyBoardSingleOrArrayConverter))]
	[JsonProperty("boards")] private List<ServerBoardModel> m_boards;
	[JsonProperty("hintsGivenByStamps")][JsonConverter(typeof(IntegerSingleOrArrayConverter))] private List<int> m_hintsGivenByStamps;
	[JsonProperty("stampsGivenByLevel")][JsonConverter(typeof(IntegerSingleOrArrayConverter))] private List<int> m_stampsGivenByLevel;

	public ServerDailyBoardModel()
	{
	}

	public string Language
	{
		get
		{
			return m_language;
		}
	}
	
	public int Day
	{
		get
		{
			return m_day;
		}
	}
	
	public List<ServerBoardModel> Boards
	{
		get
		{
			return m_boards;
		}
	}

	public List<int> HintsGivenByStamps
	{
		get
		{
			return m_hintsGivenByStamps;
		}
	}

	public List<int> StampsGivenByLevel
	{
		get
		{
			return m_stampsGivenByLevel;
		}
	}
}
