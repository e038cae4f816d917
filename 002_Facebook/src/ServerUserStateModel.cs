/*
 * Holds a user state read from JSON: an integer "brainSize" plus lists of ServerProgressModel and
 * ServerUsedHintsModel entries. The two empty subclasses close TorroVel.SingleOrArrayConverter
 * over those element types so each can be named in a JsonConverter attribute.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ServerProgressSingleOrArrayConverter : TorroVel.SingleOrArrayConverter<ServerProgressModel> {}
public class ServerUsedHintsSingleOrArrayConverter : TorroVel.SingleOrArrayConverter<ServerUsedHintsModel> {}

/// <summary>
/// The getters return the deserialized lists themselves; a list stays null if its key is absent
/// from the JSON.
/// </summary>
public class ServerUserStateModel
{
	[JsonProperty("brainSize")]               private int                   m_brainSize;
	[JsonConverter(typeof(ServerProgressSingleOrArrayConverter))]
	[JsonProperty("progress")]                private List<ServerProgressModel> m_progress;
	[JsonConverter(typeof(ServerUsedHintsSingleOrArrayConverter))]
	[JsonProperty("usedHints")]               private List<ServerUsedHintsModel>         m_usedHints;

	public ServerUserStateModel()
	{
		
	}

	public int BrainSize
	{
		get
		{
			return m_brainSize;
		}
	}

	public List<ServerProgressModel> Progress
	{
		get
		{
			return m_progress;
		}
	}

	public List<ServerUsedHintsModel> UsedHints
	{
		get
		{
			return m_usedHints;
		}
	}
}
