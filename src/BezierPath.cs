/*
 * Builds a smooth path through an ordered list of 2D vertices as a chain of cubic Bezier curves,
 * one per consecutive vertex pair, and samples points along it at fixed distances. The
 * vertex-editing methods only change the list; curves and total length are rebuilt by Update or
 * RemoveVertexAll, so one of these must run before CalculateTrack. Each curve keeps a table of
 * short chord lengths that turns a distance along it into a curve parameter. Init sets the
 * resolution and smoothing that the next rebuild uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierPath
{
    float m_Length;
    public float length { get { return m_Length; } }
    List<BezierCurve> m_Curves;
    public List<BezierCurve> curves { get { return m_Curves; } }

    List<Vector2> m_Vertexes = new List<Vector2>();


    public int curveCount { get { return m_Curves.Count; } }
    public int vertexCount { get { return m_Vertexes.Count; } }

    private int segCountOfCurve = 200;

    private float smoothRatio = 1f;

    private void CalculateCurves()
    {
        m_Length = 0;
        m_Curves = new List<BezierCurve>();
        if (m_Vertexes.Count < 2)
            return;

        for (int i = 0; i < m_Vertexes.Count - 1; i++)
        {
            Vector2 p0 = m_Vertexes[i];
            Vector2 p1 = m_Vertexes[i + 1];
            // At either end, the missing outer neighbour is replaced by the end vertex itself.
            Vector2 l0 = i > 0 ? m_Vertexes[i - 1] : m_Vertexes[0];
            Vector2 l1 = i < m_Vertexes.Count - 2 ? m_Vertexes[i + 2] : m_Vertexes[m_Vertexes.Count - 1];


            var cp = CalculateControlPoint(l0, p0, p1, l1, smoothRatio);
            // Here l0 equals p0 for the first curve and l1 equals p1 for the last, so the outer
            // control points of the path sit on its end vertices.
            if (i == 0)
                cp[0] = l0;
            if (i >= m_Vertexes.Count - 2)
                cp[1] = l1;

            m_Curves.Add(new BezierCurve(p0, p1, cp[0], cp[1]));
        }

        for (int idx = 0; idx < m_Curves.Count; idx++)
        {
            BezierCurve segment = m_Curves[idx];

            // Making a lookup table for travelling through the curve by distance
            segment.lengths = new float[segCountOfCurve];

            segment.lengths[0] = 0;
            var last = segment.p0; // We start at this point..
            // Entry 0 stays 0. Entry i holds the chord from the previous sample to the point at
            // t=(i+1)/segCountOfCurve. With 200 entries, entry 1 spans t 0 to 0.01 and entry 199
            // ends at t=1, so the sum approximates the whole curve.
            for (int i = 0; i < segCountOfCurve; i++)
            {
                if (i > 0)
                {
                    Vector3 p = CalculateBezier(segment.p0, segment.p1, segment.c0, segment.c1, (float)(i + 1) / segCountOfCurve);
                    segment.lengths[i] = Mathf.Sqrt((p.x - last.x) * (p.x - last.x) + (p.y - last.y) * (p.y - last.y));

                    segment.length += segment.lengths[i]; // ..and this will bring it to the end of our subdivided curve
                    last = p;
                }
            }
            m_Length += segment.length;
        }

    }


    /// <summary>
    /// Accumulates the length table until it reaches dist and returns i divided by the table size.
    /// With 200 entries, reaching dist at entry 50 gives t=0.25. If dist exceeds the curve's total
    /// length, t stays 0.
    /// </summary>
    private float GetCurveT(BezierCurve segment, float dist)
    {
        if (dist <= 0)
            return 0;

        float t = 0;

        float current = 0;
        int totalCount = segment.lengths.Length;
        for (int i = 0; i < totalCount; i++)
        {
            current += segment.lengths[i];
            if (current >= dist)
            {
                t = (float)i / totalCount;
                break;
            }
        }

        return t;
    }


    public void Init(int segOfCurve = 200, float smoothRatio = 1f)
    {
        segCountOfCurve = segOfCurve;
        this.smoothRatio = smoothRatio;
    }

    /// <param name="dist">每隔一定的距离进行插值计算，经过计算得到的点存储在List中的对应位置</param>
    /// <param name="equidist">是否尽可能均匀采样控制点</param>
    public void CalculateTrack(ref List<List<Vector2>> trackPoints, float dist = 10, bool equidist = true)
    {
        int curveCount = 0;
        int cur = Mathf.FloorToInt(m_Length / dist);
        float precurLen = 0;
        float countLen = m_Curves[0].length;
        for (int i = 0; i < cur; i++)
        {
            float now = dist * i;
            // Moves forward to the curve that contains distance now. precurLen is the length of
            // all earlier curves, and countLen is where the current curve ends.
            while (now >= countLen)
            {
                precurLen += m_Curves[curveCount].length;
                curveCount += 1;
                countLen += m_Curves[curveCount].length;
            }
            float t = 0;
            // The length table gives even spacing. The linear fraction of the curve's length
            // spaces points unevenly where the curve's speed changes.
            if (equidist)
            {
                t = GetCurveT(m_Curves[curveCount], now - precurLen);
            }
            else
            {
                t = (now - precurLen) / m_Curves[curveCount].length;
            }
            BezierCurve segment = m_Curves[curveCount];
            Vector2 v = CalculateBezier(segment.p0, segment.p1, segment.c0, segment.c1, t);
            trackPoints[curveCount].Add(v);
        }
    }

    public void AddVertex(Vector2 v)
    {
        m_Vertexes.Add(v);
    }

    public void AddVertex(int idx, Vector2 v)
    {
        m_Vertexes.Insert(idx, v);
    }

    public void ReplaceVertex(int idx, Vector2 v)
    {
        m_Vertexes[idx] = v;
    }

    public void RemoveVertex(Vector2 v)
    {
        m_Vertexes.Remove(v);
    }

    public void RemoveVertex(int idx)
    {
        m_Vertexes.RemoveAt(idx);
    }

    public void RemoveVertexAll()
    {
        m_Vertexes.Clear();
        CalculateCurves();
    }

    public void Update()
    {
        CalculateCurves();
    }




    /// <summary>
    /// For the segment v1→v2 with neighbours v0 and v3, it takes edge midpoints and splits the
    /// lines between them in the ratio of adjacent edge lengths. This gives c1 = v1 +
    /// smoothRatio·(mid12 − xm1) and c2 = v2 + smoothRatio·(mid12 − xm2). For
    /// (0,0),(1,0),(2,0),(3,0) both controls are (1.5,0). A smoothRatio of 0 puts the controls on
    /// the vertices. If two adjacent edges both have zero length, k1 or k2 is 0/0.
    /// </summary>
    public static Vector2[] CalculateControlPoint(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float smoothRatio = 1f)
    {
        float x1 = (v0.x + v1.x) / 2;
        float y1 = (v0.y + v1.y) / 2;
        float x2 = (v1.x + v2.x) / 2;
        float y2 = (v1.y + v2.y) / 2;
        float x3 = (v2.x + v3.x) / 2;
        float y3 = (v2.y + v3.y) / 2;

        float len1 = Mathf.Sqrt((v1.x - v0.x) * (v1.x - v0.x) + (v1.y - v0.y) * (v1.y - v0.y));
        float len2 = Mathf.Sqrt((v2.x - v1.x) * (v2.x - v1.x) + (v2.y - v1.y) * (v2.y - v1.y));
        float len3 = Mathf.Sqrt((v3.x - v2.x) * (v3.x - v2.x) + (v3.y - v2.y) * (v3.y - v2.y));

        float k1 = len1 / (len1 + len2);
        float k2 = len2 / (len2 + len3);

        float xm1 = x1 + (x2 - x1) * k1;
        float ym1 = y1 + (y2 - y1) * k1;

        float xm2 = x2 + (x3 - x2) * k2;
        float ym2 = y2 + (y3 - y2) * k2;


        Vector2 c1 = new Vector2(xm1 + (x2 - xm1) * smoothRatio + v1.x - xm1,
            ym1 + (y2 - ym1) * smoothRatio + v1.y - ym1);
        Vector2 c2 = new Vector2(xm2 + (x2 - xm2) * smoothRatio + v2.x - xm2,
            ym2 + (y2 - ym2) * smoothRatio + v2.y - ym2);      
        return new Vector2[] { c1, c2 };
    }

    /// <summary>
    /// Cubic Bernstein form, giving p0 at t=0 and p1 at t=1.
    /// </summary>
    public static Vector3 CalculateBezier(Vector3 p0, Vector3 p1, Vector3 cp0, Vector3 cp1, float t)
    {
        float r = 1 - t;
        return r * r * r * p0 + 3f * r * r * t * cp0 + 3f * r * t * t * cp1 + t * t * t * p1;
    }

    /// <summary>
    /// Quadratic form with a single control point. Unity's implicit Vector3-to-Vector2 conversion
    /// drops z from the result.
    /// </summary>
    public static Vector2 CalculateBezier(Vector3 p0, Vector3 p1, Vector3 cp0, float t)
    {
        float r = 1 - t;
        return r * r * p0 + 2f * r * t * cp0 + t * t * p1;
    }

    /// <summary>
    /// c0 is the control point next to p0 and c1 the one next to p1. length and lengths stay unset
    /// until CalculateCurves fills them.
    /// </summary>
    public class BezierCurve
    {
        public float length;
        public float[] lengths;
        public Vector2 p0 = Vector2.zero;
        public Vector2 p1 = Vector2.zero;
        public Vector2 c0 = Vector2.zero;
        public Vector2 c1 = Vector2.zero;

        public BezierCurve(Vector2 p0, Vector2 p1, Vector2 c0, Vector2 c1)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.c0 = c0;
            this.c1 = c1;
        }
    }
}
