/// <summary>
/// The board's letters by column and row ('_' for an empty cell), to find out whether a word can
/// still be traced on it.
/// </summary>
public class Grid
{
    private readonly char[,] m_cells;

    public int width { get; private set; }
    public int height { get; private set; }

    public Grid(int width, int height)
    {
        this.width = width;
        this.height = height;
        m_cells = new char[width, height];
        Reset();
    }

    public char this[int column, int row]
    {
        get { return m_cells[column, row]; }
        set { m_cells[column, row] = value; }
    }

    public void Reset()
    {
        for (int column = 0; column < width; column++)
        {
            for (int row = 0; row < height; row++)
            {
                m_cells[column, row] = '_';
            }
        }
    }

    /// <summary>
    /// A word can be traced when each letter touches the one before (diagonals too) and no cell
    /// is used twice. Letter case does not matter.
    /// </summary>
    public bool ContainsSequence(string word)
    {
        string letters = word.ToLower();
        for (int column = 0; column < width; column++)
        {
            for (int row = 0; row < height; row++)
            {
                if (Trace(letters, 0, column, row, new bool[width, height]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool Trace(string letters, int index, int column, int row, bool[,] used)
    {
        if (column < 0 || row < 0 || column >= width || row >= height || used[column, row]
            || char.ToLower(m_cells[column, row]) != letters[index])
        {
            return false;
        }
        if (index == letters.Length - 1)
        {
            return true;
        }
        used[column, row] = true;
        for (int columnStep = -1; columnStep <= 1; columnStep++)
        {
            for (int rowStep = -1; rowStep <= 1; rowStep++)
            {
                if (Trace(letters, index + 1, column + columnStep, row + rowStep, used))
                {
                    return true;
                }
            }
        }
        used[column, row] = false;
        return false;
    }
}
