using UnityEngine;
using System;

/**
 * This classs basically represents a Character on the Game Board
 */
[Serializable]
public class Brick {
    /// <summary>
    /// Shared sentinel returned for positions that are off the board or above a stack.
    /// </summary>
    public static Brick UNKNOWN = new Brick("?", -1, Point.INVALID);

    public string label = "?";      // The letter on the game board, "?" when unknown
    public Point pos = new Point(-1, -1);   // The position on the board
    /// <summary>
    /// Index of the word this brick belongs to; -1 for placeholder bricks.
    /// </summary>
    public int wordIndex = -1;      // needed to avoid gather strategies that destroys previously found words. 0, 1, 2 for the current word set to be found.

    public Brick(Brick b) {
        this.label = b.label;
        this.pos = new Point(b.pos);
        this.wordIndex = b.wordIndex;
    }

    public Brick() {
    }

    public Brick(string label, int wordIndex, Point pos) {
        this.label = label;
        this.wordIndex = wordIndex;
        this.pos = pos;
    }

    public override String ToString() {
        return String.Format("[{0}:{1}] letter: {2} index: {3}", pos.x, pos.y, label.ToUpper(), wordIndex);
    }

    /// <summary>
    /// Chebyshev distance 1 means the bricks are neighbours. Two bricks in the same cell throw an
    /// exception.
    /// </summary>
    public bool ReachableFrom(Brick that) {
        int d = Math.Max(Math.Abs(this.pos.x - that.pos.x), Math.Abs(this.pos.y - that.pos.y));
        if (d == 1) {
            return true;
        } else if (d > 1) {
            return false;
        }
        throw new System.ArgumentException("Odd manhattan distance between " + this + " and " + that + " of " + d);
    }
}
