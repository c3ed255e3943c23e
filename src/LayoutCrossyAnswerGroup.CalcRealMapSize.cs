using UnityEngine;

public partial class LayoutCrossyAnswerGroup
{
    /// <summary>
    /// size is the grid as laid out on screen, x cells across and y cells down: the row values of
    /// the level run across and its col values down. The grid is drawn as a square of the larger
    /// side, and offset is how many cells each side falls short of it (0 or less), which
    /// LayoutAnswerBoxes turns into half a cell pitch per cell so the grid sits centred.
    /// </summary>
    private void CalcRealMapSize(LevelInfo info, out Vector2 size, out Vector2 offset)
    {
        size = new Vector2(info.realMapsize.row, info.realMapsize.column);
        float cellCount = Mathf.Max(size.x, size.y);
        offset = new Vector2(size.x - cellCount, size.y - cellCount);
    }
}
