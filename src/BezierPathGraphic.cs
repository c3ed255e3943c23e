using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The line through the letters of a swipe, drawn as a smooth BezierPath. Each pressed letter adds
/// a point; in the tutorial the line also runs on to the guide hand. When the swipe ends the line
/// fades out over lineCancelUseTime.
/// </summary>
public class BezierPathGraphic : MaskableGraphic
{
    /// <summary>
    /// Seconds the line takes to fade out after a swipe.
    /// </summary>
    public static float lineCancelUseTime = 0.3f;

    [SerializeField] private float m_LineWidth = 20f;
    /// <summary>
    /// Distance between the samples taken along the curve.
    /// </summary>
    [SerializeField] private float m_SampleDistance = 10f;
    /// <summary>
    /// Line colour by answer style (0 wrong, 1 repeated, 2 right, 3 extra word, 4 too long); a
    /// style with no entry keeps the colour.
    /// </summary>
    [SerializeField] private Color[] m_StyleColors = new Color[0];

    private List<Vector2> points = new List<Vector2>();
    private Transform follow;
    private bool isTutorialLine;
    private bool drawing;
    private bool fading;
    private float fadeTime;
    private Color lineColor;

    protected override void Awake()
    {
        base.Awake();
        lineColor = color;
    }

    /// <summary>
    /// Adds the letter's position; the first letter after an ended swipe starts a new line.
    /// </summary>
    public void OnBtnClick(GameObject btn)
    {
        if (!drawing)
        {
            points.Clear();
            drawing = true;
            fading = false;
            color = lineColor;
        }
        points.Add(rectTransform.InverseTransformPoint(btn.transform.position));
        SetVerticesDirty();
    }

    /// <summary>
    /// Takes back the last letter when the swipe backs out of it.
    /// </summary>
    public void OnBtnCancle()
    {
        if (points.Count > 1)
        {
            points.RemoveAt(points.Count - 1);
            SetVerticesDirty();
        }
    }

    /// <summary>
    /// Ends the swipe: the line takes the answer style's colour and fades out.
    /// </summary>
    public void OnBtnOut(int answerStyle)
    {
        drawing = false;
        fading = true;
        fadeTime = 0;
        if (answerStyle >= 0 && answerStyle < m_StyleColors.Length)
        {
            color = m_StyleColors[answerStyle];
        }
        SetVerticesDirty();
    }

    /// <summary>
    /// With show, the line runs on from the last letter to the follow object (the guide hand).
    /// </summary>
    public void ShowTutorialLine(bool show, GameObject followGo)
    {
        isTutorialLine = show;
        follow = show ? followGo.transform : null;
        SetVerticesDirty();
    }

    /// <summary>
    /// Removes the tutorial's line, at once with immediately, else by fading it out. A player's
    /// line is left alone.
    /// </summary>
    public void DestoryTutorialLine(bool immediately)
    {
        if (!isTutorialLine)
        {
            return;
        }
        isTutorialLine = false;
        follow = null;
        if (immediately)
        {
            ClearLine();
        }
        else if (drawing)
        {
            OnBtnOut(-1);
        }
    }

    void ClearLine()
    {
        points.Clear();
        drawing = false;
        fading = false;
        color = lineColor;
        SetVerticesDirty();
    }

    void Update()
    {
        if (drawing && follow != null)
        {
            SetVerticesDirty();
        }
        if (fading)
        {
            fadeTime += Time.deltaTime;
            if (fadeTime >= lineCancelUseTime)
            {
                ClearLine();
                return;
            }
            Color c = color;
            c.a = lineColor.a * (1f - fadeTime / lineCancelUseTime);
            color = c;
        }
    }

    /// <summary>
    /// Quads of m_LineWidth along points sampled every m_SampleDistance on the curve.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        List<Vector2> line = new List<Vector2>(points);
        if (drawing && follow != null && line.Count > 0)
        {
            Vector2 tail = rectTransform.InverseTransformPoint(follow.position);
            // A tail on the last letter would give the curve a zero-length segment.
            if (Vector2.Distance(tail, line[line.Count - 1]) > 1f)
            {
                line.Add(tail);
            }
        }
        if (line.Count < 2)
        {
            return;
        }

        BezierPath path = new BezierPath();
        path.Init(50);
        for (int i = 0; i < line.Count; i++)
        {
            path.AddVertex(line[i]);
        }
        path.Update();
        List<List<Vector2>> track = new List<List<Vector2>>();
        for (int i = 0; i < path.curveCount; i++)
        {
            track.Add(new List<Vector2>());
        }
        path.CalculateTrack(ref track, m_SampleDistance);
        List<Vector2> samples = new List<Vector2>();
        for (int i = 0; i < track.Count; i++)
        {
            samples.AddRange(track[i]);
        }
        samples.Add(line[line.Count - 1]);

        float half = m_LineWidth / 2;
        int ctr = 0;
        for (int i = 0; i < samples.Count - 1; i++)
        {
            Vector2 dir = samples[i + 1] - samples[i];
            if (dir.sqrMagnitude == 0)
            {
                continue;
            }
            dir.Normalize();
            Vector2 side = new Vector2(-dir.y, dir.x) * half;
            vh.AddVert(GetVert(samples[i] + side));
            vh.AddVert(GetVert(samples[i + 1] + side));
            vh.AddVert(GetVert(samples[i + 1] - side));
            vh.AddVert(GetVert(samples[i] - side));
            vh.AddTriangle(ctr, ctr + 1, ctr + 2);
            vh.AddTriangle(ctr, ctr + 2, ctr + 3);
            ctr += 4;
        }
    }

    UIVertex GetVert(Vector2 position)
    {
        UIVertex vert = UIVertex.simpleVert;
        vert.color = color;
        vert.position = position;
        return vert;
    }
}
