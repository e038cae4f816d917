/*
 * Lays out a level's answer words as centred rows of pooled letter tiles and tracks which words
 * have been guessed, discovered or hinted. Init must run first: it fits the words into one to five
 * rows, spawns one tile per letter and records each word's tiles in a WordData. Words keep the
 * level's order, so an index into wordDataList matches the same index in words, wordCompleted,
 * wordGuessed and wordHints. The hint methods and DisplayDiscoveredWord reveal tiles by position
 * through AnswerTileController. HasWord counts correct guesses toward HasCompletedLevel, and
 * GetAnswerTileTransform hands out each letter's tile once.
 */
using DG.Tweening;
using Fenlera;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class AnswerController : MonoBehaviour
{
    // ==================================
    //
    // INTERNAL CLASSES
    //
    // ==================================
    class WordData
    {
        /// <summary>
        /// Keeps one word's tiles two ways: in a list by position, and in a dictionary by letter,
        /// where a repeated letter is stored under a key that doubles in length each time.
        /// </summary>
        private string word;
        private Dictionary<string, Transform> letterTransforms;
        private List<Transform> transforms;


        public WordData(string word)
        {
            this.word = word;
            letterTransforms = new Dictionary<string, Transform>();
            transforms = new List<Transform>();
        }

        /// <summary>
        /// Uses culture-sensitive CompareTo; the stored word is upper-cased unless the language is
        /// "el", so callers must pass it in that form.
        /// </summary>
        public bool isWord(string word)
        {
            return this.word.CompareTo(word) == 0;
        }

        /// <summary>
        /// An index past the last tile gives null, and the callers treat null as a missing tile.
        /// </summary>
        public Transform GetLetterTranformAtIndex(int index)
        {
            if (index < transforms.Count)
            {
                return transforms[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// In "LEVEL" the two E tiles are keyed "E" and "EE" and a third E would be "EEEE". Init
        /// passes indexes 0, 1, 2 and so on in order, so Insert appends.
        /// </summary>
        public void SetLetterTransform(int indexInWord, string letter, Transform transform)
        {
            while (letterTransforms.ContainsKey(letter))
            {
                letter += letter;
            }
            transform.name = indexInWord.ToString();
            letterTransforms.Add(letter, transform);
            transforms.Insert(indexInWord, transform);
        }

        /// <summary>
        /// Each tile is handed out once: the first call for "E" removes the "E" key, so the next
        /// call misses it and finds "EE". If five doublings find nothing, the dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public Transform GetTransformForLetter(string letter)
        {
            var count = 5;
            while (!letterTransforms.ContainsKey(letter) && count > 0)
            {
                letter += letter;
                count--;
            }

            var transform = letterTransforms[letter];
            letterTransforms.Remove(letter);
            return transform;
        }
    }

    //==================================
    //
    // ENDOF INTERNAL CLASSES
    //
    //==================================


    // ==================================
    //
    // STANDARD CLASS VARIABLES
    //
    //==================================
    public bool nightMode;
    [SerializeField, Tooltip("The transform to attach the answer tiles to.")]
    private Transform tileParent;
    public GameObject tileLetterPrefab;
    public float rowPadding = 3f;
    public float tilePadding;

    /// <summary>
    /// When true, HasWord still accepts one guess of a word that is already marked completed.
    /// </summary>
    [HideInInspector] public bool showDiscoveredWords = true;

    private GameObject[,] answerTiles;

    private List<string> words;
    private List<WordData> wordDataList;

    /// <summary>
    /// Counts only words accepted by HasWord. DisplayDiscoveredWord sets wordCompleted without
    /// raising this count.
    /// </summary>
    private int wordsCompleted;
    private bool[] wordCompleted;
    // Words guessed in this play; a word shown as discovered is completed before it is guessed.
    private bool[] wordGuessed;

    /// <summary>
    /// Number of leading letters revealed for each word. UseHint reveals the tile at this index
    /// next.
    /// </summary>
    private int[] wordHints;
    private int longestWordLength;
    private int hintsUsed;

    // ==================================
    //
    // END OF STANDRAD CLASS VARIABLES
    //
    //==================================

    #region - Getters -

    public int WordCount
    {
        get { return words.Count; }
    }

    public int WordsToComplete
    {
        get { return words.Count - wordsCompleted; }
    }
    #endregion
    #region - Public Area -

    /// <summary>
    /// Resets all per-word state and rebuilds the tiles. Every other method indexes the lists and
    /// arrays created here.
    /// </summary>
    public void Init(Level level)
    {
        string[] levelWords = level.Words.ToStringArray();

        wordsCompleted = 0;
        wordCompleted = new bool[levelWords.Length];
        wordGuessed = new bool[levelWords.Length];
        wordHints = new int[levelWords.Length];

        // Drawing area size in local units, taken from this object's own RectTransform.
        var realDrawArea = RectTransformExtensions.GetRealSizeForRectTransform((RectTransform) transform);
        var drawWidth = realDrawArea.x;
        var drawHeight = realDrawArea.y;

        words = new List<string>(levelWords);
        hintsUsed = 0;

        wordDataList = new List<WordData>();

        // For the "el" language, letters and stored words keep their case.
        bool shouldUpcase = Localization.Instance.language.value != "el";

        longestWordLength = 0;
        for (var i = 0; i < levelWords.Length; i++)
        {
            longestWordLength = Mathf.Max(longestWordLength, levelWords[i].Length);
        }

        var rows = 1;
        var tileSize = drawWidth / 11;
        float tilePlusPad;
        // Row capacity in character cells, counting one space between words, for one to five rows.
        // More rows allow more, and smaller, cells per row.
        int[] maxMembersPerRow = new int[] { 11, 12, 15, 18, 20 };
        List<string>[] wordsPerRow;

        do
        {
            var allLetters = 0;
            var maxWordLenth = 0;

            tileSize = drawWidth / maxMembersPerRow[rows - 1];
            // The tile is the smaller of the width of one cell and the height each row gets after
            // row padding, so tiles fit both ways.
            tilePlusPad = Mathf.Min(tileSize, (drawHeight - (rows - 1) * rowPadding) / rows);

            wordsPerRow = new List<string>[rows];
            for (var i = 0; i < rows; i++)
            {
                wordsPerRow[i] = new List<string>();
            }


            var wordLengths = new int[levelWords.Length];
            for (var i = 0; i < levelWords.Length; i++)
            {
                allLetters += levelWords[i].Length;
                wordLengths[i] = levelWords[i].Length;
                maxWordLenth = Mathf.Max(maxWordLenth, levelWords[i].Length);
            }

            var currentRow = 0;
            var counter = 0;
            var countInRow = maxMembersPerRow[rows - 1];
            // Greedy fill: counter adds each word's length plus one for a space, and the last row
            // takes any overflow. For CAT, DOG, HORSE with one row, all three land in a row of 13
            // cells.
            for (var i = 0; i < levelWords.Length; i++)
            {
                if (counter + wordLengths[i] > countInRow && currentRow < rows - 1)
                {
                    currentRow++;
                    counter = 0;
                }
                wordsPerRow[currentRow].Add(levelWords[i]);
                counter += wordLengths[i] + 1;
            }

            // Determine if some text has too many letters for any row. If so increment row and try again.
            var largestRowHadTooManyLetters = false;
            var lastRowIsEmpty = false;
            for (var i = 0; i < wordsPerRow.Length; i++)
            {
                var wordsInRow = wordsPerRow[i];
                var wordsInRowString = string.Join(" ", wordsInRow.ToArray());
                if (wordsInRowString.Length > maxMembersPerRow[rows - 1])
                {
                    largestRowHadTooManyLetters = true;
                }
                if (i == wordsPerRow.Length -1)
                {
                    lastRowIsEmpty = wordsInRowString.Length == 0;
                }
            }
            // In the example, 13 is more than 11, so the loop retries with two rows. There, HORSE
            // moves down because 8 + 5 > 12, giving rows of 7 and 5 cells, and the loop stops.
            if (!largestRowHadTooManyLetters)
            {
                // An empty last row means fewer rows would do. The row count drops, but
                // wordsPerRow keeps the empty row, which places no tiles.
                if (lastRowIsEmpty)
                {
                    rows--;
                }
                break;
            }

            rows++;

        } while (rows <= 5);

        // Pooled tiles from the previous layout are returned before new ones are spawned under the
        // same parent.
        RemoveOldTiles();
        var tilePlusRowPad = tilePlusPad + rowPadding;
        // Block height is rows × tilePlusPad plus the padding between rows. With height 200, two
        // rows, tile 40 and padding 3, the block is 83 and the first row's centre is (200 − 83) ×
        // −0.5 − 20 = −78.5. Each later row is tilePlusRowPad lower.
        var rowY = (drawHeight - ((tilePlusRowPad * rows) - rowPadding)) * -0.5f - (tilePlusPad * 0.5f);
        var betweenPad = tilePadding / rows;

        foreach (var row in wordsPerRow)
        {
            var allLettersInRow = string.Join(" ", row.ToArray()).Length;
            // Centres the row, where each character including spaces takes one step. "CAT DOG" has
            // 7 cells, so with width 240 and a step of 20 it starts at 50 and the first tile
            // centre is at 60.
            var xStart = (drawWidth - (allLettersInRow * (tilePlusPad + betweenPad))) * 0.5f;
            var tileX = xStart + tilePlusPad * 0.5f;
            foreach (var word in row)
            {
                WordData thisWordData = new WordData(shouldUpcase ? word.ToUpper() : word);
                for (var tileIndex = 0; tileIndex < word.Length; tileIndex++)
                {
                    var tileCenter = new Vector3(tileX, rowY, 0.0f);
                    var newTileObject = PoolManager.Pools["Tiles"].Spawn(tileLetterPrefab)
                        .gameObject;
                    var tileController = newTileObject.GetComponent<AnswerTileController>();
                    var tileTransform = (RectTransform)newTileObject.transform;
                    tileTransform.SetParent(tileParent, false);
                    tileTransform.localPosition = tileCenter;
                    // Scale 1 corresponds to a tile size of 100 units.
                    tileTransform.localScale = new Vector3(tilePlusPad * 0.01f, tilePlusPad * 0.01f, 1.0f);
                    var tileLetter = word.Substring(tileIndex, 1);
                    tileLetter = shouldUpcase ? tileLetter.ToUpper() : tileLetter;
                    tileX += tilePlusPad + betweenPad;

                    tileController.SetText(tileLetter);
                    tileController.ApplyTheme(level.IsChallenge()
                        ? CampaignManager.Instance.CampaignTheme()
                        : CampaignManager.Instance.DefaultTheme());

                    // Keys use the same case as the displayed letter, so lookups must too.
                    thisWordData.SetLetterTransform(tileIndex, tileLetter, tileTransform);
                }
                // After the last letter, tileX is already one step ahead, so this leaves one empty
                // cell as the space between words.
                tileX += tilePlusPad;
                wordDataList.Add(thisWordData);
            }
            rowY -= tilePlusRowPad;
        }
    }

    /// <summary>
    /// Replaces, rather than adds to, the word's hint count, then reveals its first hintCount
    /// tiles. Any index at or past the word count is ignored.
    /// </summary>
    public void UseHints(int wordIndex, int hintCount)
    {
        if (wordIndex >= wordDataList.Count)
        {
            return;
        }
        hintsUsed += hintCount;
        wordHints[wordIndex] = hintCount;
        
        // Later words start later. With 4 words, index 1 and 2 hints, the letters start at 0.5 and
        // 0.75 seconds.
        var timingDelay = (1f + wordIndex) / wordHints.Length;
        
        for (var i = 0; i < hintCount; i++)
        {
            var letterTile = wordDataList[wordIndex].GetLetterTranformAtIndex(i);
            if (letterTile == null)
            {
                Debug.LogException(new MissingComponentException(
                    $"Failed to load tile for hint. Word: {wordDataList[wordIndex]}, WordIndex: {wordIndex}, HintCount: {hintCount}"));
                return;
            }

            var letterDelay = timingDelay + (float)i / hintCount * 0.5f;
            ShowAnswerHintTile(letterTile, letterDelay);
        }
    }

    // Glows word when discovered
    public void DisplayDiscoveredWord(int wordIndex)
    {

        if (words.Count <= wordIndex || wordCompleted.Length <= wordIndex || wordDataList.Count <= wordIndex)
        {
            Debug.LogError("Tried to display discovered word with out of bound index");
            return;
        }
        var timingDelay = (1f + wordIndex) / wordHints.Length;
        // Marks the word completed without counting it, so HasWord treats it as described at
        // showDiscoveredWords.
        wordCompleted[wordIndex] = true;
        var wordLength = words[wordIndex].Length;
        for (var i = 0; i < wordLength; i++)
        {
            var letterTile = wordDataList[wordIndex].GetLetterTranformAtIndex(i);
            if (letterTile == null)
            {
                return;
            }

            var letterDelay = timingDelay + (float)i / wordLength * 0.5f;
            ShowAnswerHintTile(letterTile, letterDelay);
        }
    }

    /// <summary>
    /// Iterating over a copy of the children keeps the loop independent of any changes Despawn
    /// makes to the hierarchy. Children that the pool did not spawn are left in place.
    /// </summary>
    public void RemoveOldTiles()
    {
        var children = new List<GameObject>();
        foreach (Transform tile in tileParent) children.Add(tile.gameObject);
        SpawnPool tilesPool = PathologicalGames.PoolManager.Pools["Tiles"];
        foreach (var tile in children)
        {
            if (tilesPool.IsSpawned(tile.transform))
            {
                tilesPool.Despawn(tile.transform);
            }
        }
    }

    /// <summary>
    /// Picks the incomplete word with the fewest revealed letters, with ties going to the lowest
    /// index, and reveals its next letter. With counts [1, 0, 2], word 1 shows tile 0. If no tile
    /// is found, the loop tries again; each pass raises a count, so it ends. It returns -1 when
    /// every word is complete or fully revealed.
    /// </summary>
    public int UseHint()
    {
        Transform hintTile = null;
        var wordIndex = -1;
        while (hintTile == null)
        {
            var smallestHints = int.MaxValue;
            wordIndex = -1;
            for (var i = 0; i < words.Count; i++)
            {
                if (wordCompleted[i])
                {
                    continue;
                }
                
                if (wordHints[i] < words[i].Length)
                {
                    if (wordHints[i] < smallestHints)
                    {
                        wordIndex = i;
                        smallestHints = wordHints[i];
                    }
                }
            }

            if (wordIndex >= 0)
            {
                hintTile = wordDataList[wordIndex].GetLetterTranformAtIndex(smallestHints);
                wordHints[wordIndex]++;
                hintsUsed++;
            }
            else
            {
                return -1;
            }
        }

        ShowAnswerHintTile(hintTile);
        
        return wordIndex;
    }

    private void ShowAnswerHintTile(Transform tile, float delay = 0f)
    {
        var tileController = tile.GetComponent<AnswerTileController>();
        tileController.ShowAnswerHintTile(delay);
    }
    #endregion

    #region - Private Area -

    /// <returns>true if guessedWord is in this level and hasn't been guessed already in this play, even if it is shown as discovered</returns>
    public bool HasWord(string guessedWord)
    {
        var discovered = showDiscoveredWords;
        var index = 0;
        foreach (var word in words)
        {
            // Matching is ordinal and ignores case. If a match no longer counts, the search goes
            // on to later identical words.
            if (word.Equals(guessedWord, System.StringComparison.OrdinalIgnoreCase))
            {
                // With showDiscoveredWords on, a word already shown as discovered still counts
                // once when it is guessed in this play.
                if (discovered && !wordGuessed[index])
                {
                    wordGuessed[index] = true;
                    wordCompleted[index] = true;
                    wordsCompleted++;
                    return true;
                }

                // With showDiscoveredWords off, a word already marked completed, including one
                // marked by DisplayDiscoveredWord, is rejected.
                if (!wordCompleted[index])
                {
                    wordCompleted[index] = true;
                    wordsCompleted++;
                    return true;
                }
            }

            index++;
        }

        return false;
    }

    /// <summary>
    /// Before Init, words is null, so this reports false.
    /// </summary>
    public bool HasCompletedLevel()
    {
        if (words != null)
        {
            return wordsCompleted == words.Count;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Only the first WordData whose word matches is searched. The result is null when no word
    /// matches.
    /// </summary>
    public Transform GetAnswerTileTransform(string word, string letter)
    {
        foreach (var wordData in wordDataList)
        {
            if (wordData.isWord(word))
            {
                return wordData.GetTransformForLetter(letter);
            }
        }

        return null;
    }
}
