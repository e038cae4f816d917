/*
 * Holds two read-only types that Json.NET fills from JSON: ServerDynamicLevelSetModel carries a
 * language, an application id, a namespace and a "levels" array. Each element of that array
 * becomes a ServerDynamicLevelDataModel holding a hash string and a float difficulty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// These types have no OptIn, but the private fields are still filled through their JsonProperty
/// tags, and the setter-less properties are skipped on read.
/// </summary>
public class ServerDynamicLevelDataModel
{
	[JsonProperty("levelHash")] private string m_levelHash;
	[JsonProperty("difficulty")] private float m_difficulty;
	
	public ServerDynamicLevelDataModel()
	{
	}
	
	public string LevelHash
	{
		get
		{
			return m_levelHash;
		}
	}
	
	public float Difficulty
	{
		get
		{
			return m_difficulty;
		}
	}
}

public class ServerDynamicLevelSetModel
{
	[JsonProperty("language")] private string m_language;
	[JsonProperty("applicationId")] private int m_applicationId;
	[JsonProperty("namespace")] private string m_namespace;
	[JsonProperty("levels")] private List<ServerDynamicLevelDataModel> m_levels;

	public ServerDynamicLevelSetModel()
	{
	}

	public string Language
	{
		get
		{
			return m_language;
		}
	}

	public int ApplicationId
	{
		get
		{
			return m_applicationId;
		}
	}

	public string Namespace
	{
		get
		{
			return m_namespace;
		}
	}

	public List<ServerDynamicLevelDataModel> Levels
	{
		get
		{
			return m_levels;
		}
	}
}
