/*
 * Holds one level's word list and letter board. LevelFromJSON builds one from JSON by reading the
 * "board" string and each entry of the "words" array. It clears locked and leaves completed and
 * the numeric fields at their defaults.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class LevelData {

	public String[] words;
	public String board;
	public bool locked;
	public bool completed;

	public int levelNumber;
	public int levelOffset;
	public int solvedCount;
	
	/// <summary>
	/// Joins the words with commas, so {"CAT","DOG"} gives "CAT,DOG".
	/// </summary>
	public override string ToString () {
		return string.Join(",", this.words);
	}

	public static LevelData LevelFromJSON(string jsonData) {
        JSONNode data = JSON.Parse(jsonData);

        LevelData level = new LevelData();
        level.board = data["board"].Value;

        int wordCount = data["words"].AsArray.Count;
        List<string> words = new List<string>();
        for (int i = 0; i < wordCount; i++) {
            words.Add(data["words"][i].Value);
        }
        level.words = words.ToArray();
        level.locked = false;
       
		return level;
	}
}
