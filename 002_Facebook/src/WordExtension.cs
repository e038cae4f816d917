/*
 * Copies the Text of each Word in the list into a new string array, keeping the list order.
 */
using UnityEngine;
using System.Collections.Generic;

public static class WordExtension
{
    public static string[] ToStringArray(this List<Word> wordList)
    {
        int count = wordList.Count;

        string[] result = new string[count];
        for (int i = 0; i < count; i++)
            result[i] = wordList[i].Text;

        return result;
    }
}
