/*
 * Represents an edge ordered so that q is the upper point; the constructor registers the edge on
 * q, so each point lists the edges it tops. Static helpers gather unique endpoints and log edges
 * for debugging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace org.poly2tri
{

    public class EarEdge
    {
        public EarPoint p, q;

        /// <summary>
        /// Both points are required; a null throws before any ordering is done.
        /// </summary>
        public EarEdge(EarPoint p1, EarPoint p2)
        {
            if (p1 == null)
            {
                throw new Exception("p1 is null");
            }
            if (p2 == null)
            {
                throw new Exception("p2 is null");
            }

            // Greater y wins, and ties go to greater x: p1 = (0,1) and p2 = (5,1) give p = p1 and
            // q = p2.
            bool comparison_result = false;
            if (p1.y > p2.y)
            {
                comparison_result = true;
            }
            else if (p1.y == p2.y)
            {
                comparison_result = p1.x > p2.x;
            }
            else
            {
                comparison_result = false;
            }

            if (comparison_result)
            {
                this.q = p1;
                this.p = p2;
            }
            else
            {
                this.p = p1;
                this.q = p2;
            }
            // Only the upper endpoint records the edge.
            q.edge_list.Add(this);
        }

        public bool hasPoint(EarPoint point)
        {
            return (p.equals(point) || q.equals(point));
        }

        /// <summary>
        /// Duplicates are removed by EarPoint.getUniqueList after both endpoints of every edge are
        /// collected.
        /// </summary>
        public static List<EarPoint> getUniquePointsFromEdges(List<EarEdge> edges)
        {
            List<EarPoint> all_points = new List<EarPoint>();
            foreach (EarEdge edge in edges)
            {
                all_points.Add(edge.p);
                all_points.Add(edge.q);
            }
            return EarPoint.getUniqueList(all_points);
        }
        /// <summary>
        /// Labels points by their ToString text; Add throws if two listed points print identically.
        /// </summary>
        public static void traceList(List<EarEdge> edges)
        {
            var unique = getUniquePointsFromEdges(edges);
            var pointsMap = new Dictionary<string, uint>();
            uint index = 0;
            foreach (var point in unique)
            {
                // Pre-increment makes labels start at p1.
                pointsMap.Add(point.ToString(), ++index);
            }
            Func<EarPoint, string> vector2String = (EarPoint point) =>
            {
                return "p" + pointsMap[point.ToString()];
            };
            foreach (var point in unique)
            {
                Debug.Log("  " + vector2String(point) + " = " + point);
            }

            Debug.Log("Edges:");
            foreach (var edge in edges)
            {
                Debug.Log("  Edge(" + vector2String(edge.p) + ", " + vector2String(edge.q) + ")");
            }
        }
        public override string ToString()
        {
            return "Edge(" + p + ", " + q + ")";
        }
    }
}
