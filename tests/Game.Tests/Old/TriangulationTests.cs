using System;
using System.Collections.Generic;
using org.poly2tri;
using Xunit;

public class TriangulationTests
{
    static List<EarPoint> Square(float cx, float cy, float half)
    {
        return new List<EarPoint>
        {
            new EarPoint(cx + half, cy + half), new EarPoint(cx - half, cy + half),
            new EarPoint(cx - half, cy - half), new EarPoint(cx + half, cy - half),
        };
    }

    static float Area(EarTriangle t)
    {
        EarPoint a = t.points[0], b = t.points[1], c = t.points[2];
        return Math.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;
    }

    [Fact]
    public void SquareWithSquareHoleCoversOutlineLessHole()
    {
        var polygon = new EarClippingPolygon();
        polygon.addPolyline(Square(0, 0, 10));
        polygon.addHole(Square(1, 2, 3));

        float area = 0;
        foreach (EarTriangle t in polygon.triangles)
        {
            area += Area(t);
        }
        Assert.Equal(20 * 20 - 6 * 6, area, 3);
    }
}
