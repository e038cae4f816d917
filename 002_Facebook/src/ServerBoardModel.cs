/*
 * Read-only holder that Json.NET fills from the "board" and "words" JSON keys; the getters return
 * the stored fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class ServerBoardModel
{
	[JsonProperty("board")] private string m_board;
	/// <summary>
	/// "words" is read through TorroVel.SingleOrArrayConverter instead of the default list
	/// handling.
	/// </summary>
	[JsonConverter(typeof(TorroVel.SingleOrArrayConverter<string>))]
	[JsonProperty("words")] private List<string> m_words;

	public ServerBoardModel()
	{

	}

	public string Board
	{
		get
		{
			return m_board;
		}
	}

	public List<string> Words
	{
		get
		{
			return m_words;
		}
	}
}
