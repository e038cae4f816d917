/*
 * Holds a word challenge as an asset: comma-separated words for each language, and how many boards
 * of each size from 2 to 7 to build. GenerateBoards expands the counts into a list of sizes. It
 * hands that list to RandomBoardGenerator together with the word list for the user's language
 * setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WordGenius
{
	public class Challenge : ScriptableObject
	{
		public string challangeName;

		public string challengeWords;

	    public int BoardSize2Count;
        public int BoardSize3Count;
        public int BoardSize4Count;
        public int BoardSize5Count;
        public int BoardSize6Count;
        public int BoardSize7Count;

        public List<ChallengeLocalization> localization;
        public Dictionary<string, ChallengeLocalization > challengeLocalizationMap = new Dictionary<string, ChallengeLocalization>(); 


        /// <summary>
        /// Defaults to one board each of sizes 3 to 7 and none of size 2, five boards in all.
        /// </summary>
        public Challenge()
        {
            localization = new List<ChallengeLocalization>();


            BoardSize2Count = 0;
            BoardSize3Count = 1;
            BoardSize4Count = 1;
            BoardSize5Count = 1;
            BoardSize6Count = 1;
            BoardSize7Count = 1;
        }


        public string[] GetWordList(string language)
        {
            // Throws KeyNotFoundException when the language has no entry in the map; empty items
            // are dropped, so "cat,,dog," yields two words.
            string[] wordList = challengeLocalizationMap[language].challengeWords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return wordList;
        }
        

		public List<LevelData> GenerateBoards()
		{		    
		    // Sizes are added in ascending order, so the defaults give [3, 4, 5, 6, 7].
		    List<int> boardSizes = new List<int>();
            
            for(int i=0; i<BoardSize2Count; i++)
                boardSizes.Add(2);
		    
            for(int i=0; i<BoardSize3Count; i++)
                boardSizes.Add(3);

            for(int i=0; i<BoardSize4Count; i++)
                boardSizes.Add(4);
            
            for(int i=0; i<BoardSize5Count; i++)
                boardSizes.Add(5);

            for(int i=0; i<BoardSize6Count; i++)
                boardSizes.Add(6);

            for(int i=0; i<BoardSize7Count; i++)
                boardSizes.Add(7);

            return RandomBoardGenerator.GenerateRandomBoards(GetWordList(UserProperties.Instance.settings.language), boardSizes);
        }
    }


    [Serializable]
    public class ChallengeLocalization
    {
        public string language;
        public string challengeName;
        public string challengeWords;
    }
}
