using System.Collections.Generic;

/// <summary>
/// One answer of a level and, for a crossword, where it sits: its first cell is (col, row) and
/// direction is a LayoutDirection value.
/// </summary>
public class SolutionInfo
{
    public string word;
    public int col;
    public int row;
    public int direction;
    /// <summary>
    /// Letter indices of this word that are shared with a crossing word. Filled at run time when
    /// the crossword map is built.
    /// </summary>
    public List<int> repeatIdxList = new List<int>();
}
