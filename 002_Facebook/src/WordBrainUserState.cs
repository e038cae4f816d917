/*
 * Wraps a ChallengeDataCache for JSON under the key "ChallengeDataCache"; with OptIn, that field
 * is the only member Json.NET writes or reads.
 */
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
[System.Serializable]
public class WordBrainUserState
{
	[JsonProperty("ChallengeDataCache")]		private readonly ChallengeDataCache _challengeDataCache;

	public WordBrainUserState(ChallengeDataCache challengeDataCache)
	{
		_challengeDataCache = challengeDataCache;
	}
	
	public ChallengeDataCache ChallengeDataCache
	{
		get
		{
			return _challengeDataCache;
		}
	}
}
