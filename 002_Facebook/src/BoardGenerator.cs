/*
 * Builds a random Board that hides the given words as chains of adjacent letters. Generate seeds
 * the static random that Board also draws from, then makes repeated attempts on fresh boards,
 * placing words from last to first through Deploy. Deploy tries a copy of the board letter by
 * letter and keeps it only while consecutive letters stay adjacent; if one word fails, the whole
 * attempt is thrown away.
 */
using System;
using System.Collections.Generic;

public class BoardGenerator {
    public static System.Random random = new System.Random();

    /**
     * @param words an array of words. "car" is encoded in the order c=0,a=1,r=2.
     * @return a width*height matrix burried as chaotically as possible, while still (being) swipable,
     * or null, if it's impossible to provide a decent result on the specified size.
     * The result can be seeded too - use this for testing purpose
     */
    public static Board Generate(int width, int height, int? seed, params string[] words) {

        if (seed != null) {
            // A seed makes the whole placement repeatable, since every random choice, including
            // Board's, uses this instance.
            random = new System.Random((int)seed);
        } else {
            random = new System.Random((int)DateTime.Now.Ticks);
        }

        const int retries = 10000;
        // The loop runs from 10000 down to 0 inclusive, so there are 10001 attempts before giving
        // up with null.
        for (int i = retries; i >= 0; i--) {
            Board board = new Board(width, height);
            int neededSize = 0;

            foreach (string word in words) {
                neededSize += word.Length;
            }

            // More letters than cells can never fit, so retrying is skipped.
            if (neededSize > width * height) {
                return null; // Result cannot be done
            }

            for (int index = words.Length - 1; index >= 0; index--) {
                string word = words[index];
                // Each word's array index becomes its bricks' wordIndex.
                board = Deploy(word, index, board);
                if (board == null) {
                    break;
                }
            }

            if (board != null)
                return board;
        }

        return null;
    }

    private static Board Deploy(string word, int wordIndex, Board board) {
        const int retries = 25;
        List<Brick> deployed = new List<Brick>();

        if (word.Length > board.GetFreeSize()) {
            UnityEngine.Debug.LogError("NO FREE SIZE");
            return null;
        }

        for (int i = retries; i > 0; i--) {
            // Each try works on a copy, so a failed try leaves board unchanged.
            var res = new Board(board);
            bool doAbort = false;
            Point nextFree = null;

            for (int index = 0; index < word.Length; index++) {
                char c = word[index];
                // The first letter may go anywhere; each later letter goes next to the previous
                // one.
                Point free = res.GetRandomNewFreePos(nextFree);
                if (free == null) {
                    doAbort = true;
                    break;
                }
                var brick = new Brick(c.ToString(), wordIndex, free);
                res.AddBrick(brick);
                deployed.Add(brick);

                // Later insertions shift earlier bricks and update their pos, so the whole chain
                // is rechecked after every letter.
                if (!IsDeploymentSwipable(deployed)) {
                    doAbort = true;
                    break;
                }
                nextFree = free;
            }

            if (!doAbort) {
                return res;
            }
            deployed.Clear();
        }
        return null;
    }

    private static bool IsDeploymentSwipable(List<Brick> swipe) {
        for (int i = 1; i < swipe.Count; i++) {
            Brick last = swipe[i - 1];
            Brick curr = swipe[i];
            int x1 = last.pos.x, x2 = curr.pos.x;
            int y1 = last.pos.y, y2 = curr.pos.y;
            int diffX = x1 - x2;
            int diffY = y1 - y2;
            int max = Math.Max(Math.Abs(diffX), Math.Abs(diffY));
            // Consecutive letters must be exactly one step apart, counting diagonals: distance 0
            // or above 1 fails.
            if (max > 1 || max == 0) {
                return false;
            }
        }
        return true;
    }
}
