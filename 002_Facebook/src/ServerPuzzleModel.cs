/*
 * Holds a puzzle record that Json.NET reads and writes. The puzzle id and the creator's user id
 * sit in private fields and are read-only, while every other key maps to a settable auto-property,
 * so code can fill those values directly.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ServerPuzzleModel
{
	[JsonProperty("createdByUserId")] private long m_createdByUserId;
	[JsonProperty("puzzleId")] private string m_puzzleId;

	public ServerPuzzleModel()
	{

	}

	[JsonProperty("lang")]
	public string Language
	{
		get;
		set;
	}

	[JsonProperty("board")]
	public string Board
	{
		get;
		set;
	}

	[JsonConverter(typeof(TorroVel.SingleOrArrayConverter<string>))]
	[JsonProperty("words")]
	public List<string> Words
	{
		get;
		set;
	}

	[JsonProperty("size")]
	public string Size
	{
		get;
		set;
	}

	[JsonProperty("name")]
	public string Name
	{
		get;
		set;
	}

	[JsonProperty("creator")]
	public string Creator
	{
		get;
		set;
	}

	[JsonProperty("created")]
	public string Created
	{
		get;
		set;
	}

	public long CreatedByUserId
	{
		get
		{
			return m_createdByUserId;
		}
	}

	public string PuzzleId
	{
		get
		{
			return m_puzzleId;
		}
	}

	/// <summary>
	/// Builds one line of text from every field except CreatedByUserId; null strings concatenate as
	/// empty, but Words must be non-null or the ToArray call throws.
	/// </summary>
	public override string ToString()
	{
		return "[puzzleId='" + this.PuzzleId + "' name='" + this.Name + "' creator='" + this.Creator + "' created='" + this.Created + "' lang='" + this.Language + "' size='" + this.Size + "' board='" + this.Board + "' words='" + string.Join (",", this.Words.ToArray()) + "']";
	}
}
