/// <summary>
/// How a crossword word runs from its first cell: right steps along col (x), down along row (y).
/// </summary>
public enum LayoutDirection
{
    down = 0,
    right = 1,
}
