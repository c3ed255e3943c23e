/// <summary>
/// Size of a crossword grid: column counts the col values (x) and row the row values (y) that
/// the words of the level use.
/// </summary>
public struct MapSize
{
    public int row;
    public int column;

    public MapSize(int row, int column)
    {
        this.row = row;
        this.column = column;
    }
}
