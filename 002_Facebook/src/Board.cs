/*
 * Keeps a fixed width×height grid of bricks in which each column is a stack that fills from row 0
 * upward, with heightArray holding each column's stack size. AddBrick inserts into a column and
 * pushes the bricks above it up. RemoveChar and Swipe take bricks out, and the bricks above slide
 * down. Both keep each brick's pos equal to its slot. BoardGenerator draws insertion points with
 * GetRandomNewFreePos and works on deep copies so failed placements leave the source board as it
 * was. Reads go through BrickAt, and the string methods list the top row first.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Board {

    private Brick[,] board; // [column, row] addressing.
    /// <summary>
    /// Number of bricks stacked in each column; slots at or above this count hold placeholder
    /// bricks.
    /// </summary>
    private int[] heightArray;
    private int width;
    private int height;

    /// <summary>
    /// Every cell starts as a default Brick (label "?", pos (-1,-1)), which IsFree counts as free,
    /// and every column height starts at 0.
    /// </summary>
    public Board(int width, int height) {
        this.width = width;
        this.height = height;

        board = new Brick[this.width, this.height];
        for (int i = 0; i < this.width; i++) {
            for (int j = 0; j < this.height; j++) {
                board[i, j] = new Brick();
            }
        }
        heightArray = new int[width];
    }

    /// <summary>
    /// Deep copy: each brick is cloned with its own Point, so inserting or removing in the copy
    /// leaves b and its bricks untouched; Deploy relies on this to throw away failed attempts.
    /// </summary>
    public Board(Board b) : this(b.GetWidth(), b.GetHeight()) {
        for (int i = 0; i < b.GetWidth(); i++) {
            for (int j = 0; j < b.GetHeight(); j++) {
                board[i, j] = new Brick(b.board[i, j]);
            }
            heightArray[i] = b.heightArray[i];
        }
    }

    public Board GetCopy() {
        return new Board(this);
    }

    /// <summary>
    /// Returns the internal array itself, so writes through it change this board without touching
    /// heightArray.
    /// </summary>
    public Brick[,] Bricks {
        get {
            return board;
        }
    }

    /**
     * @param from the Pos from which we move. If null we place anywhere.
     * @return a position on the board, being free and with gravity holding and with orthogonal adjacency 
     * to the from-pos (or any position when from is null). Returns NULL if we cant find anything. 
     */
    public Point GetRandomNewFreePos(Point from) {
        // With no from point, random positions are drawn until one lands in a column that still
        // has room.
        if (from == null) {
            // Choose any random pos
            while (true) {
                Point trial = RandomPos();
                if (WillFit(trial)) {
                    return trial;
                }
            }
        }
        // Choose a random pos from the fitting solutions
        List<Point> possible = GetAdjacentAndPossible(from);
        if (possible.Count == 0) {
            return null;
        }
        return possible[BoardGenerator.random.Next(possible.Count)];
    }

    /**
     * @return all adjacent positions that are free and provides gravity
     */
    private List<Point> GetAdjacentAndPossible(Point pos) {
        List<Point> adjacent = new List<Point>();
        // Scans the three columns around pos and rows pos.y and pos.y+1, pos itself included; from
        // (2,1) the candidates are x 1..3, y 1..2. A candidate counts when it is on the board, its
        // column is not full and it is not above the column's top.
        for (int columnX = pos.x - 1; columnX <= pos.x + 1; columnX++) {
            for (int rowY = pos.y; rowY <= pos.y + 1; rowY++) {
                Point temp = new Point(columnX, rowY);
                if (IsOnBoard(temp) && WillFit(temp) && IsNotFlying(temp)) {
                    adjacent.Add(temp);
                }
            }
        }
        return adjacent;
    }

    public int GetFreeSize() {
        int size = 0;
        for (int columnX = 0; columnX < width; columnX++) {
            for (int rowY = 0; rowY < height; rowY++) {
                if (IsFree(new Point(columnX, rowY))) {
                    size++;
                }
            }
        }
        return size;
    }

    public bool IsNotFlying(Point pos) {
        // True for an existing slot or the one just above the top; a column of height 3 accepts y
        // 0..3.
        return pos.y <= heightArray[pos.x];
    }

    public bool IsOnBoard(Point pos) {
        return pos.x >= 0 && pos.y >= 0 && pos.x < width && pos.y < height;
    }

    private bool WillFit(Point pos) {
        // Checks only the column: true while it holds fewer than height bricks, which AddBrick
        // needs in order to shift its top brick up.
        return heightArray[pos.x] < height;
    }

    public Point RandomPos() {
        int columnX = BoardGenerator.random.Next(width);
        int stack = heightArray[columnX];
        // Column is uniform, row is below the current top (0..stack-1), or 0 for an empty column;
        // the row is an insertion point for AddBrick.
        return new Point(columnX, stack > 0 ? BoardGenerator.random.Next(stack) : 0);
    }

    public void AddBrick(Brick brick) {
        int columnX = brick.pos.x;
        int rowY = brick.pos.y;
        // Column height 3, rowY 1: slot 2 moves to 3, slot 1 moves to 2, the brick goes into 1 and
        // the height becomes 4. The column must be below full height or the shift writes past the
        // array.
        for (int i = heightArray[columnX] - 1; i >= rowY; i--) {
            board[columnX, i + 1] = board[columnX, i];
            board[columnX, i + 1].pos.y = i + 1;
        }

        board[columnX, rowY] = brick;
        heightArray[columnX]++;
    }

    public void RemoveChar(Point pos) {
        int columnX = pos.x;
        int rowY = pos.y;
        // Bricks above the removed one slide down by one, and the old top slot gets a free
        // brick, as the constructor leaves it.
        for (int i = rowY; i < heightArray[columnX] - 1; i++) {
            board[columnX, i] = board[columnX, i + 1];
            board[columnX, i].pos.y = i;
        }
        board[columnX, heightArray[columnX] - 1] = new Brick();
        heightArray[columnX]--;
    }

    public string GetKernal() {
        StringBuilder sb = new StringBuilder();
        // Labels of every slot, top row first, with no separators, so a 3x2 board yields 6
        // characters; placeholder slots give their "?" label, and only a null slot gives "_".
        for (int rowY = height - 1; rowY >= 0; rowY--) {
            for (int columnX = 0; columnX < width; columnX++) {
                Brick brick = board[columnX, rowY];
                sb.Append(brick == null ? "_" : brick.label);
            }
        }
        return sb.ToString();
    }

    public override string ToString() {
        return AsPrettyString("\n");
    }

    public string AsPrettyString(string rowSeparator) {
        StringBuilder sb = new StringBuilder();
        // Goes through BrickAt, so slots above a stack print Brick.UNKNOWN's label; a null
        // separator yields one unbroken line.
        for (int rowY = height - 1; rowY >= 0; rowY--) {
            for (int columnX = 0; columnX < width; columnX++) {
                sb.Append(BrickAt(columnX, rowY).label);
            }
            if (rowSeparator != null) {
                sb.Append(rowSeparator);
            }
        }
        return sb.ToString();
    }

    public Brick BrickAt(Point p) {
        return BrickAt(p.x, p.y);
    }

    private Brick BrickAt(int columnX, int rowY) {
        // Off-board columns and rows outside 0..stack-1 both answer Brick.UNKNOWN, so callers
        // never receive placeholder slots.
        if (columnX >= width || columnX < 0) {
            return Brick.UNKNOWN; // Position does not exist
        }
        if (rowY >= heightArray[columnX] || rowY < 0) {
            return Brick.UNKNOWN; // Position does not exist
        }

        return board[columnX, rowY];
    }

    public int GetWidth() {
        return width;
    }

    public int GetHeight() {
        return height;
    }

    public List<Point> GetPositionsWith(string c) {
        List<Point> positions = new List<Point>();
        for (int rowY = height - 1; rowY >= 0; rowY--) {
            for (int columnX = 0; columnX < width; columnX++) {
                // Exact label match, scanning top row first; cells above a stack read as UNKNOWN's
                // "?", so searching for "?" returns them as well.
                if (BrickAt(columnX, rowY).label.Equals(c)) {
                    positions.Add(new Point(columnX, rowY));
                }
            }
        }
        return positions;
    }

    /**
     * The positions should be sorted, so that the one on top
     * is removed first, in order not to remove floating "characters" from other letters
     */
    public void Swipe(List<Point> swipe) {
        // Descending y removes higher bricks first. For (0,1) and (0,2), removing row 1 first
        // would slide the row 2 brick down and leave (0,2) pointing past the top. The caller's
        // list is reordered in place.
        swipe.Sort((Point p1, Point p2) => p2.y - p1.y);
        foreach (var pos in swipe) {
            RemoveChar(pos);
        }

    }

    public bool IsEmpty() {
        for (int columnX = 0; columnX < width; columnX++) {
            for (int rowY = 0; rowY < height; rowY++) {
                if (!IsFree(new Point(columnX, rowY))) {
                    return false;
                }
            }
        }
        return true;
    }

    private bool IsFree(Point pos) {
        int columnX = pos.x;
        int rowY = pos.y;
        // Free means a null slot, a brick with no pos, the "?" label, or -1 in either coordinate,
        // which covers the placeholders made by the constructor and RemoveChar.
        if (board[columnX, rowY] != null) {
            if (board[columnX, rowY].pos == null)
                return true;
            if (board[columnX, rowY].label == "?")
                return true;
            if (board[columnX, rowY].pos.x == -1 || board[columnX, rowY].pos.y == -1) {
                return true;
            }
        } else {
            return true;
        }
        return false;
    }

}
