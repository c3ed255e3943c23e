/*
 * Mutable integer grid coordinate, with an optional Child link to another coordinate.
 */
using UnityEngine;

public class CharVector2
{
    public int x;
    public int y;

    public CharVector2 Child;

    public CharVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
        this.Child = null;
    }

    /// <summary>
    /// Joins x and y as text with no separator, so (3,5) gives "35".
    /// </summary>
    public string ToPos()
    {
        return this.x.ToString() + this.y.ToString();
    }

    public static void Set(CharVector2 aVec2, int x, int y)
    {
        aVec2.x = x;
        aVec2.y = y;
    }
    public static void Set(CharVector2 aVec2 , CharVector2 bVec2)
    {
        aVec2.x = bVec2.x;
        aVec2.y = bVec2.y;
    }
}
