/*
 * Read-only holder that Json.NET fills with a language, a pack, a level in that pack and a
 * "usedHints" value kept as an unparsed string; the getters return each field as stored.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ServerUsedHintsModel
{
	[JsonProperty("language")]          private string m_language;
	[JsonProperty("pack")]  		    private int    m_pack;
	[JsonProperty("levelInPack")]       private int    m_levelInPack;
	[JsonProperty("usedHints")]         private string m_usedHints;

	public ServerUsedHintsModel()
	{

	}

	public string Language
	{
		get
		{
			return m_language;
		}
	}

	public int Pack
	{
		get
		{
			return m_pack;
		}
	}

	public int LevelInPack
	{
		get
		{
			return m_levelInPack;
		}
	}

	public string UsedHints
	{
		get
		{
			return m_usedHints;
		}
	}
}
