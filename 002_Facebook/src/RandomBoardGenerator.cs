/*
 * Builds square word-puzzle levels from a word list. GenerateRandomBoards first groups the words
 * by length. For each requested side n it asks GenerateBoardSolutions for every mix of word
 * lengths that totals n×n letters and picks one at random. It then draws matching words, shuffles
 * them and has BoardGenerator lay them out as the board string. Drawn words are removed from the
 * shared length map, so within one call no entry of the input list goes into two boards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomBoardGenerator {

	public static List<LevelData> GenerateRandomBoards (String[] availableBoardWords, List<int> boardsToGenerate) {
		
		List<LevelData> boards = new List<LevelData> ();
		Dictionary<int, List<String>> wordSizeMap = new Dictionary<int, List<string>>();
		// Longest word length; it sizes the per-board count array, so indexes 0..maxLength cover
		// every key in the map.
		int maxLength = 0;
		foreach (String word in availableBoardWords) {
			if (word.Length > maxLength) {
				maxLength = word.Length;
			}
			List<String> wordsOfThisSize;
			if (!wordSizeMap.ContainsKey (word.Length)) {
				wordsOfThisSize = new List<String>();
				wordSizeMap[word.Length] = wordsOfThisSize;
			}
			else{
				wordsOfThisSize = wordSizeMap[word.Length];
			}
			wordsOfThisSize.Add (word);
		}

		System.Random random = new System.Random ();
		foreach (int boardToGenerate in boardsToGenerate) {

			// A side of 3 needs words totalling 9 letters.
			int targetCharacterCount = boardToGenerate * boardToGenerate;
			List<String> wordList = new List<String>();
			// Recounted for each board from the map, so words already drawn for earlier boards are
			// no longer offered.
			int[] wordSizePool = new int[maxLength+1];
			for(int i = 0; i <= maxLength; i++) {
				wordSizePool[i] = 0;
				if (wordSizeMap.ContainsKey(i)) {
					wordSizePool[i] = wordSizeMap[i].Count;
				}
			}
			List<List<int>> possibleSolutions = GenerateBoardSolutions(wordSizePool, targetCharacterCount);
			if (possibleSolutions.Count > 0) {
				// Picks one of the found length mixes at random; the words of each length are then
				// drawn at random from that length's list.
				int solutionId = random.Next () % possibleSolutions.Count;
				List<int> solution = possibleSolutions[solutionId];
				foreach (int wordSize in solution) {
					String word = NextRandomWordWithSize (wordSizeMap, wordSize, random);
					wordList.Add (word);
				}
			}
			else{
				// When no mix of lengths fits, the boards built so far are returned and the
				// remaining requested sizes are skipped.
				return boards;
			}

			wordList = RandomizeList (wordList, random);
			// The word order has just been shuffled, so the layout order differs from the
			// solution's longest-first order.
			String board = BoardGenerator.Generate(boardToGenerate, boardToGenerate, null, wordList.ToArray()).GetKernal();
			LevelData levelData = new LevelData();
			levelData.board = board;
			levelData.words = wordList.ToArray ();
			levelData.completed = false;
			levelData.locked = false;

			boards.Add (levelData);
		}
		return boards;
	}

	/// <summary>
	/// Moves items one at a time from a random position into a new list, so the input list is left
	/// empty.
	/// </summary>
	private static List<String> RandomizeList(List<String> list, System.Random random){
		List<String> randomizedList = new List<string> ();
		while(list.Count > 0) {
			int id = random.Next() % list.Count;
			randomizedList.Add(list[id]);
			list.RemoveAt(id);
		}
		return randomizedList;
	}

	/// <summary>
	/// Every size in a chosen solution had a positive count, so its list exists and is non-empty.
	/// The drawn word is removed so it cannot be drawn again.
	/// </summary>
	private static String NextRandomWordWithSize(Dictionary<int, List<String>> wordSizeMap, int size, System.Random rand) {
		List<String> wordsOfThisSize = wordSizeMap [size];
		int index = rand.Next () % wordsOfThisSize.Count;
		String randomWord = wordsOfThisSize [index];
		wordsOfThisSize.RemoveAt(index);
		return randomWord;
	}

	/// <summary>
	/// Draws uniformly from words whose length equals maxLength or is at most maxLength-2. It walks
	/// the lists subtracting their counts to place the index: with counts [3,2] and index 4, the
	/// first list is skipped and index 1 of the second is taken. The word is removed from the map
	/// by value, and null is returned when nothing qualifies.
	/// </summary>
	private static String NextRandomWord(Dictionary<int, List<String>> wordSizeMap, int maxLength, System.Random rand) {
		int pool = 0;
		List<List<String>> availableLists = new List<List<string>> ();
		foreach(int size in wordSizeMap.Keys) {
			if (size == maxLength || size < maxLength - 1) {
				pool += wordSizeMap [size].Count;
				availableLists.Add(wordSizeMap[size]);
			}
		}
		if (pool > 0) {
			int listIndex = 0;
			int wordIndex = rand.Next () % pool;
			List<String> selectedList = availableLists [listIndex];
			while (wordIndex > selectedList.Count - 1) {
				wordIndex -= selectedList.Count;
				listIndex++;
				selectedList = availableLists[listIndex];
			}
			String randomWord = selectedList [wordIndex];
			wordSizeMap[randomWord.Length].Remove(randomWord);
			return randomWord;
		}
		return null;
	}

	/***
	 * Generate a list of list of integers with possible combinations of word sizes to hit the target character count.
	 */
	public static List<List<int>> GenerateBoardSolutions(int[] wordSizePool, int targetCharacterCount) {
		List<List<int>> solutionList = new List<List<int>> ();
		List<int> currentList = new List<int> ();
		GenerateBoardSolutions (wordSizePool, wordSizePool.Length - 1, targetCharacterCount, currentList, solutionList);
		return solutionList;
	}

	/// <summary>
	/// Enumerates each multiset of lengths once by only allowing lengths no larger than the last
	/// one chosen. Each branch gets its own copy of the counts and partial list. Example: counts
	/// {4:1, 2:2} with target 4 yields [4], then [2,2]. Length 0 is never taken, since the loop
	/// stops above 0.
	/// </summary>
	private static void GenerateBoardSolutions(int[] wordSizePool, int wordSize, int targetCharacterCount, List<int> currentSolution, List<List<int>> solutionList) {
		if (targetCharacterCount == 0) {
			solutionList.Add(currentSolution);
			return;
		}
		else{
			for(int i = wordSize; i > 0; i--) {
				if (targetCharacterCount - i >= 0 && wordSizePool[i] > 0) {
					int[] modifiedWordPool = new int[wordSizePool.Length];
					wordSizePool.CopyTo(modifiedWordPool, 0);
					modifiedWordPool[i]--;
					List<int> sol = new List<int>(currentSolution);
					sol.Add(i);
					GenerateBoardSolutions(modifiedWordPool, i, targetCharacterCount - i, sol, solutionList);
				}
			}
		}
	}
}
