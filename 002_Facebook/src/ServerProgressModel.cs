/*
 * Read-only holder for one language's progress: Json.NET sets the private fields from "language",
 * "currentPack" and "currentLevelInPack", and the getters return them; a missing int key leaves
 * its field at 0.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ServerProgressModel
{
	[JsonProperty("language")]          private string m_language;
	[JsonProperty("currentPack")]  		private int    m_currentPack;
	[JsonProperty("currentLevelInPack")] 	private int    m_currentLevelInPack;

	public ServerProgressModel()
	{
		
	}

	public string Language
	{
		get
		{
			return m_language;
		}
	}
	
	public int CurrentPack
	{
		get
		{
			return m_currentPack;
		}
	}
	
	public int CurrentLevelInPack
	{
		get
		{
			return m_currentLevelInPack;
		}
	}
}
