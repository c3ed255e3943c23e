/*
 * Builds a triangle list for one outer polygon with holes. Outline and holes are kept as copied
 * lists, and the triangles property runs triangulate on its first read and caches the result until
 * addPolyline, addHole or reset clears it. triangulate turns the outline counter-clockwise and the
 * holes clockwise, then splices the holes in one at a time, rightmost first. clip then cuts ears
 * from the single merged ring until three corners are left.
 */
using System.Collections.Generic;

namespace org.poly2tri
{
    /// <summary>
    /// Triangulates one outline with holes by ear clipping. Each hole is joined to the outline by a
    /// bridge from its rightmost point to the nearest outline point it can see, and the joined
    /// polygon is then clipped one ear at a time.
    /// </summary>
    public class EarClippingPolygon
    {
        /// <summary>
        /// addPolyline replaces this list rather than adding to it. Only the list is copied, so the
        /// EarPoint objects stay shared with the caller, and the triangles hold those same objects.
        /// </summary>
        List<EarPoint> outline = new List<EarPoint>();
        List<List<EarPoint>> holes = new List<List<EarPoint>>();
        /// <summary>
        /// A null value means triangles must rebuild the result. Changing an EarPoint's coordinates
        /// does not clear it.
        /// </summary>
        List<EarTriangle> _triangles;

        public void addPolyline(List<EarPoint> points)
        {
            outline = new List<EarPoint>(points);
            _triangles = null;
        }

        public void addHole(List<EarPoint> points)
        {
            holes.Add(new List<EarPoint>(points));
            _triangles = null;
        }

        public void reset()
        {
            outline.Clear();
            holes.Clear();
            _triangles = null;
        }

        public List<EarTriangle> triangles
        {
            get
            {
                if (_triangles == null)
                {
                    _triangles = triangulate();
                }
                return _triangles;
            }
        }

        /// <summary>
        /// Shoelace formula, positive for counter-clockwise order with y up. The unit square
        /// (0,0),(1,0),(1,1),(0,1) gives (0+1+1+0)/2 = 1.
        /// </summary>
        static float signedArea(List<EarPoint> points)
        {
            float area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                EarPoint a = points[i];
                EarPoint b = points[(i + 1) % points.Count];
                area += a.x * b.y - b.x * a.y;
            }
            return area / 2;
        }

        static bool segmentsCross(EarPoint a, EarPoint b, EarPoint c, EarPoint d)
        {
            // Both products must be strictly below zero, so a zero orientation on either side
            // never counts as a crossing.
            return EarOrientation.orient2d(a, b, c) * EarOrientation.orient2d(a, b, d) < 0
                && EarOrientation.orient2d(c, d, a) * EarOrientation.orient2d(c, d, b) < 0;
        }

        /// <summary>
        /// Every edge of the ring is tested, including the closing edge from the last point back to
        /// the first.
        /// </summary>
        static bool crossesAny(EarPoint a, EarPoint b, List<EarPoint> ring)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                if (segmentsCross(a, b, ring[i], ring[(i + 1) % ring.Count]))
                {
                    return true;
                }
            }
            return false;
        }

        List<EarTriangle> triangulate()
        {
            List<EarTriangle> result = new List<EarTriangle>();
            // Fewer than three outline points gives an empty list. Holes with fewer than three
            // points are dropped below.
            if (outline.Count < 3)
            {
                return result;
            }

            // The outline runs counter-clockwise and every hole clockwise.
            List<EarPoint> polygon = new List<EarPoint>(outline);
            if (signedArea(polygon) < 0)
            {
                polygon.Reverse();
            }
            List<List<EarPoint>> rest = new List<List<EarPoint>>();
            foreach (List<EarPoint> hole in holes)
            {
                if (hole.Count < 3)
                {
                    continue;
                }
                List<EarPoint> ring = new List<EarPoint>(hole);
                if (signedArea(ring) > 0)
                {
                    ring.Reverse();
                }
                rest.Add(ring);
            }
            // Holes are bridged rightmost first. Holes still waiting are passed to bridge so that
            // no cut runs through them, and a later hole may bridge to the points of holes already
            // spliced into polygon.
            rest.Sort((a, b) => maxX(b).CompareTo(maxX(a)));

            while (rest.Count > 0)
            {
                List<EarPoint> hole = rest[0];
                rest.RemoveAt(0);
                bridge(polygon, hole, rest);
            }

            clip(polygon, result);
            return result;
        }

        static float maxX(List<EarPoint> ring)
        {
            float max = float.MinValue;
            foreach (EarPoint p in ring)
            {
                if (p.x > max)
                {
                    max = p.x;
                }
            }
            return max;
        }

        /// <summary>
        /// Splices the hole into the polygon through a two-way cut between the hole's rightmost
        /// point and the nearest polygon point whose cut crosses no edge.
        /// </summary>
        static void bridge(List<EarPoint> polygon, List<EarPoint> hole, List<List<EarPoint>> others)
        {
            // Picks the first point with the largest x; ties keep the earlier index.
            int m = 0;
            for (int i = 1; i < hole.Count; i++)
            {
                if (hole[i].x > hole[m].x)
                {
                    m = i;
                }
            }
            EarPoint start = hole[m];

            int best = -1;
            float bestDist = float.MaxValue;
            for (int i = 0; i < polygon.Count; i++)
            {
                EarPoint v = polygon[i];
                float dx = v.x - start.x;
                float dy = v.y - start.y;
                float dist = dx * dx + dy * dy;
                // The distance test comes first, so the crossing tests run only for a vertex
                // closer than the best one found so far.
                if (dist >= bestDist || crossesAny(start, v, polygon) || crossesAny(start, v, hole))
                {
                    continue;
                }
                if (others.Exists(o => crossesAny(start, v, o)))
                {
                    continue;
                }
                best = i;
                bestDist = dist;
            }
            // When every cut crosses some edge, vertex 0 is used anyway.
            if (best < 0)
            {
                best = 0;
            }

            // The hole is walked from m all the way round and back to m, and then the polygon
            // vertex is repeated. With polygon P0..P3, hole H0..H2, m = 1 and best = 2, the
            // polygon becomes P0,P1,P2,H1,H2,H0,H1,P2,P3.
            List<EarPoint> spliced = new List<EarPoint>(hole.Count + 2);
            for (int i = 0; i <= hole.Count; i++)
            {
                spliced.Add(hole[(m + i) % hole.Count]);
            }
            spliced.Add(polygon[best]);
            polygon.InsertRange(best + 1, spliced);
        }

        /// <summary>
        /// A corner is an ear when it turns counter-clockwise and no other polygon point gives a
        /// non-clockwise orientation against all three triangle edges.
        /// </summary>
        static bool isEar(List<EarPoint> polygon, int prev, int cur, int next)
        {
            EarPoint a = polygon[prev];
            EarPoint b = polygon[cur];
            EarPoint c = polygon[next];
            if (EarOrientation.orient2d(a, b, c) != EarOrientation.CCW)
            {
                return false;
            }
            foreach (EarPoint p in polygon)
            {
                // Points with a corner's coordinates are skipped. This includes the copies that
                // bridge adds of the hole and polygon vertices at each cut.
                if (p.equals(a) || p.equals(b) || p.equals(c))
                {
                    continue;
                }
                if (EarOrientation.orient2d(a, b, p) != EarOrientation.CW
                    && EarOrientation.orient2d(b, c, p) != EarOrientation.CW
                    && EarOrientation.orient2d(c, a, p) != EarOrientation.CW)
                {
                    return false;
                }
            }
            return true;
        }

        static void clip(List<EarPoint> polygon, List<EarTriangle> result)
        {
            int cur = 0;
            int misses = 0;
            while (polygon.Count > 3)
            {
                int prev = (cur + polygon.Count - 1) % polygon.Count;
                int next = (cur + 1) % polygon.Count;
                // A corner on a straight line is removed without making a triangle.
                bool collinear = EarOrientation.orient2d(polygon[prev], polygon[cur], polygon[next]) == EarOrientation.COLLINEAR;
                // After a full round without an ear the polygon is degenerate; clip anyway.
                if (collinear || misses > polygon.Count || isEar(polygon, prev, cur, next))
                {
                    if (!collinear)
                    {
                        result.Add(new EarTriangle(polygon[prev], polygon[cur], polygon[next]));
                    }
                    polygon.RemoveAt(cur);
                    // The following vertex has moved into index cur. When cur was the last index,
                    // this wraps to 0.
                    cur = cur % polygon.Count;
                    misses = 0;
                }
                else
                {
                    cur = next;
                    misses++;
                }
            }
            // The last three corners make a triangle only when they turn counter-clockwise.
            if (EarOrientation.orient2d(polygon[0], polygon[1], polygon[2]) == EarOrientation.CCW)
            {
                result.Add(new EarTriangle(polygon[0], polygon[1], polygon[2]));
            }
        }
    }
}
