/*
 * Computes the outline of a rounded rectangle centred at centerPos and draws it with a
 * LineRenderer. The Init methods for a rectangle, a circle and a race track each set width,
 * height, radius and angular step, pick a renderer, rebuild the point array and can draw at once.
 * Editor context-menu entries draw or clear the outline. Points come from GetRelativePosInfo,
 * which walks the four corners clockwise starting at the top edge. When the radius exceeds half
 * the width or half the height, SetPositions logs an error and leaves the previous points
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoundedRectangle : MonoBehaviour
{

    [SerializeField] private LineRenderer targetLineRenderer;

    [Tooltip("得到的图形中心点相对于piviot的位置（相当于此图形的anchoredPosition）")]
	[SerializeField]
    private Vector3 centerPos;

    /// <summary>
    /// Outline points already offset by centerPos; null until SetPositions first succeeds.
    /// </summary>
    private Vector3[] positions;

    //位置范围参数
    [Tooltip("此宽度指直线部分加上弧线部分的总宽度")]
	[SerializeField] private float width = 600;

    [SerializeField] [Tooltip("此高度指直线部分加上弧线部分的总高度")] private float height = 400;

    [SerializeField] [Tooltip("弧线部分的半径")] private float radius = 10;

    /// <summary>
    /// Degrees between arc samples. It must be positive, because each corner loop advances by it.
    /// </summary>
    [SerializeField] private int stepInDegree = 2;

    public float Width { get; set; }

    public float Height { get; set; }

    public float Radius { get; set; }

    public LineRenderer TargetLineRenderer { get; set; }

    public int StepInDegree { get; set; }

    public Vector3 CenterPos { get; set; }

    public Vector3[] Positions { get; set; }

    private void SetPositions()
    {
        if (!CheckParamsValid())
        {
            Debug.LogError("虚线框参数有误！");
            return;
        }

        Vector3[] posArr = GetRelativePosInfo().ToArray();

        positions = new Vector3[posArr.Length];

        for(int i = 0;i < positions.Length; i++)
        {
            positions[i] = posArr[i] + centerPos;
        }
    }

    /// <summary>
    /// The count is set before the copy so the renderer holds exactly this outline and no points
    /// left from an earlier one. A null target draws nothing.
    /// </summary>
    public static void DrawShapeWithPositions(LineRenderer target,Vector3[] positions)
    {
        if (target != null)
        {
            target.positionCount = positions.Length;
            target.SetPositions(positions);
        }
    }

    [ContextMenu("画标准的圆角矩形框")]
    private void DrawShape()
    {
        SetPositions();
        DrawShapeWithPositions(targetLineRenderer, positions);
    }

    /// <summary>
    /// 通过位置信息，画出轮廓
    /// </summary>
    /// <param name="width">宽度</param>
    /// <param name="height">高度</param>
    /// <param name="radius">半径</param>
    /// <param name="stepInDegree">每一度占用的角度</param>
    public void InitRoundedRect(float width, float height, float radius, int stepInDegree, LineRenderer lr = null, bool drawNow = false)
    {
        this.width = width;
        this.height = height;
        this.radius = radius;
        this.stepInDegree = stepInDegree;

        // With no renderer passed, it falls back to one on the same GameObject. If that is also
        // absent, drawing is skipped.
        if(lr != null)
        {
            targetLineRenderer = lr;
        }
        else
        {
            targetLineRenderer = GetComponent<LineRenderer>();
        }

        SetPositions();

        if (drawNow)
        {
            DrawShapeWithPositions(targetLineRenderer, positions);
        }
    }

    public void InitCircle(float radius,int stepInDegree,LineRenderer lr = null,bool drawNow = false)
    {
        // A circle is a rounded square whose radius is half its side. Its straight edges have zero
        // length, so the four arcs join.
        width = radius * 2;
        height = radius * 2;
        this.radius = radius;
        this.stepInDegree = stepInDegree;

        if(lr != null)
        {
            targetLineRenderer = lr;
        }
        else
        {
            targetLineRenderer = GetComponent<LineRenderer>();
        }

        SetPositions();
        if (drawNow)
        {
            DrawShapeWithPositions(targetLineRenderer, positions);
        }
    }

    public void InitRaceTrack(int raceTrackWidth, float radius,int stepInDegree, LineRenderer lr = null, bool isHorizontal = true, bool drawNow = false)
    {
        // The short side equals the diameter, so both ends are full semicircles. raceTrackWidth is
        // the long dimension, arcs included.
        if(!isHorizontal)
        {
            height = raceTrackWidth;
            width = radius * 2;
        }
        else
        {
            width = raceTrackWidth;
            height = radius * 2;
        }
        this.radius = radius;
        this.stepInDegree = stepInDegree;

        if (lr != null)
        {
            targetLineRenderer = lr;
        }
        else
        {
            targetLineRenderer = GetComponent<LineRenderer>();
        }

        SetPositions();
        if (drawNow)
        {
            DrawShapeWithPositions(targetLineRenderer, positions);
        }
    }

    [ContextMenu("清除圆角矩形线框")]
    public void ClearShape()
    {
        // Setting positionCount to 0 empties the line and leaves the renderer itself in place.
        if(targetLineRenderer == null)
        {
            targetLineRenderer = GetComponent<LineRenderer>();
        }
        if (targetLineRenderer != null)
        {
            targetLineRenderer.positionCount = 0;
        }
    }

    private List<Vector3> GetRelativePosInfo()
    {
        List<Vector3> tmpList = new List<Vector3>();
        // Each corner's arc centre sits inset by radius from that corner. For 600×400 with radius
        // 10, the first centre is (290,190).
        Vector3 tmpCenterPos = new Vector3(width / 2 - radius, height / 2 - radius);
        tmpList.Add(new Vector2(tmpCenterPos.x, height / 2));
        // The bound 90+step makes the arc reach 90° when step divides 90: step 2 samples 0 to 90.
        // Step 4 samples 0 to 92, going 2° past the edge.
        for (int i = 0; i < 90 + stepInDegree; i += stepInDegree)
        {
            float tmpRad = i * Mathf.PI * 2 / 360;
            // Sweeps from straight up (π/2) down to 0, from the top edge to the right edge. The
            // other corners start at 0, −π/2 and π.
            tmpList.Add(tmpCenterPos + new Vector3(Mathf.Cos(Mathf.PI / 2 - tmpRad) * radius, Mathf.Sin(Mathf.PI / 2 - tmpRad) * radius, 0));
        }
        tmpList.Add(new Vector2(width / 2, tmpCenterPos.y));

        tmpCenterPos = new Vector3(width / 2 - radius, -height / 2 + radius);
        // The right straight edge runs from the previous point to this one. The other edges are
        // formed the same way between corner groups.
        tmpList.Add(new Vector2(width / 2, -height / 2 + radius));
        for (int i = 0; i < 90 + stepInDegree; i += stepInDegree)
        {
            float tmpRad = i * Mathf.PI * 2 / 360;
            tmpList.Add(tmpCenterPos + new Vector3(Mathf.Cos(-tmpRad) * radius, Mathf.Sin(-tmpRad) * radius, 0));
        }
        tmpList.Add(new Vector2(width / 2 - radius, -height / 2));

        tmpCenterPos = new Vector3(-width / 2 + radius, -height / 2 + radius);
        tmpList.Add(new Vector2(-width / 2 + radius, -height / 2));
        for (int i = 0; i < 90 + stepInDegree; i += stepInDegree)
        {
            float tmpRad = i * Mathf.PI * 2 / 360;
            tmpList.Add(tmpCenterPos + new Vector3(Mathf.Cos(-Mathf.PI / 2 - tmpRad) * radius, Mathf.Sin(-Mathf.PI / 2 - tmpRad) * radius, 0));
        }
        tmpList.Add(new Vector2(-width / 2, -height / 2 + radius));

        tmpCenterPos = new Vector3(-width / 2 + radius, height / 2 - radius);
        tmpList.Add(new Vector2(-width / 2, height / 2 - radius));
        for (int i = 0; i < 90 + stepInDegree; i += stepInDegree)
        {
            float tmpRad = i * Mathf.PI * 2 / 360;
            tmpList.Add(tmpCenterPos + new Vector3(Mathf.Cos(Mathf.PI - tmpRad) * radius, Mathf.Sin(Mathf.PI - tmpRad) * radius, 0));
        }
        tmpList.Add(new Vector2(-width / 2 + radius, height / 2));

        // Repeats the first point so the line closes along the top edge.
        tmpList.Add(new Vector2(width / 2 - radius, height / 2));

        return tmpList;
    }

    /// <summary>
    /// 检查画虚线框所需的参数是否正确
    /// </summary>
    /// <returns></returns>
    private bool CheckParamsValid()
    {
        // A radius equal to half a side is allowed; that side's straight part then has zero
        // length.
        if (radius > width / 2 || radius > height / 2)
        {
            return false;
        }
        return true;
    }

    //重置函数，在Editor状态下进行赋值
    private void Reset()
    {
        targetLineRenderer = GetComponent<LineRenderer>();

        RectTransform tmpRectTransform = (transform as RectTransform);
        width = Mathf.Abs(tmpRectTransform.sizeDelta.x);
        height = Mathf.Abs(tmpRectTransform.sizeDelta.y);
    }
}
