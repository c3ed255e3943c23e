/*
 * Draws a full-screen translucent overlay as a UI mesh with rectangular and rounded-rectangle
 * holes cut out of it, and lets clicks fall through those holes. Callers record holes with
 * AddRect, AddHoleProperties or AddRoundRect. Each of these stores a point outline for
 * triangulation and a Rect for hit testing. Callers then call AddHoles, which hands the outlines
 * to the ear-clipping polygon and marks the mesh dirty. OnPopulateMesh writes vertices in a fixed
 * order (border, rectangle holes, rounded holes) and maps each triangle point back to that order,
 * while IsRaycastLocationValid tests only the stored Rects. Reset clears every outline and the
 * polygon before a new set of holes.
 */
using System;
using System.Collections.Generic;
using org.poly2tri;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Poly2TriTest : MaskableGraphic, ICanvasRaycastFilter
{
    bool holesInited;
    /// <summary>
    /// Points per full circle; each rounded corner uses a quarter of them, 16, so every rounded
    /// hole has exactly 64 outline points, which the vertex index arithmetic in AddTriangles relies
    /// on.
    /// </summary>
    const int PointCountInCircle = 64;
    /// <summary>
    /// Outlines of rectangle holes, four points each from top right counter-clockwise; their order
    /// in this list fixes their vertex indices in the mesh.
    /// </summary>
    List<List<EarPoint>> rectangleHoles;
    /// <summary>
    /// Rectangle bounds used only for hit testing, kept in step with rectangleHoles.
    /// </summary>
    List<Rect> rectangleRects;
    List<List<EarPoint>> roundRectHoles;
    /// <summary>
    /// Bounding boxes of rounded holes used for hit testing; the rounded corners are not checked,
    /// so clicks in the box corners outside the arcs also pass through.
    /// </summary>
    List<Rect> roundRects;
    /// <summary>
    /// The overlay's outer corners; AddTriangles expects exactly four here, at vertex indices 0 to
    /// 3.
    /// </summary>
    List<EarPoint> pts;
    EarClippingPolygon polygon;
    [SerializeField]
    Color maskColor = new Color(0,0,0,0.7f);
    /// <summary>
    /// Centre and size of the overlay square in local units; with these values the corners sit at
    /// (±1500, ±1500), matching the 3000 by 3000 sizeDelta set in ExtendMaskSize.
    /// </summary>
    Vector2 srcPivotPos = new Vector2(0, 0);
    Vector2 srcSize = new Vector2(3000, 3000);
    [NonSerialized]
    public List<GameObject> images = new List<GameObject>();

    /// <summary>
    /// Creates empty collections and a fresh polygon, discarding any holes recorded before.
    /// </summary>
    void init () {
		polygon = new EarClippingPolygon ();
        pts = new List<EarPoint>();
        roundRectHoles = new List<List<EarPoint>>();
        rectangleHoles = new List<List<EarPoint>>();
        rectangleRects = new List<Rect>();
        roundRects = new List<Rect>();
    }

    private void OnEnable()
    {
        // init must run first so that polygon and pts exist before InitBorderPoints appends to
        // them.
        init();
        InitBorderPoints();
        ExtendMaskSize();
    }

    void ExtendMaskSize() {
        //黑幕要比实际大，但现在直接放大会有问题
        (transform as RectTransform).sizeDelta = new Vector2(3000, 3000);
    }

    /// <summary>
    /// Passes every recorded hole outline to the polygon and requests a mesh rebuild.
    /// InitBorderPoints appends four more border points, so the four-entry pts layout that
    /// AddTriangles expects holds only when Reset has cleared pts since OnEnable.
    /// </summary>
    public void AddHoles() {
        holesInited = true;
        
        InitBorderPoints();

        //加入需要挖空的框
        foreach (var holePts in rectangleHoles) {
            polygon.addHole(holePts);
        }

        foreach (var holePts in roundRectHoles) {
            polygon.addHole(holePts);
        }

        // Marks the vertices dirty so the UI system calls OnPopulateMesh, which reads
        // polygon.triangles.
        SetVerticesDirty();
    }

    /// <summary>
    /// Adds the four corners of the srcSize square centred on srcPivotPos to pts and registers them
    /// as the polygon's outer boundary.
    /// </summary>
    void InitBorderPoints() {
        //从右上角逆时针初始化黑幕的4个点，这样三角剖分的结果是正确的，否则需要开启backward
        pts.Add(new EarPoint(srcPivotPos.x + srcSize.x / 2, srcPivotPos.y + srcSize.y / 2));
        pts.Add(new EarPoint(srcPivotPos.x - srcSize.x / 2, srcPivotPos.y + srcSize.y / 2));
        pts.Add(new EarPoint(srcPivotPos.x - srcSize.x / 2, srcPivotPos.y - srcSize.y / 2));
        pts.Add(new EarPoint(srcPivotPos.x + srcSize.x / 2, srcPivotPos.y - srcSize.y / 2));
        polygon.addPolyline(pts);
    }

    /// <summary>
    /// Creates a child named DashLine under parent and records it in images. Nothing is created
    /// when parent is null, or when both sp and dashLineMat are null. With no sprite it builds a
    /// local-space LineRenderer using the material; otherwise it builds a sprite Image.
    /// </summary>
    public void AddDashLines(GameObject parent, Sprite sp, Material dashLineMat, SYVORIX.UIFrame.Layers layer = SYVORIX.UIFrame.Layers.ScreenTutorial,int tag = 0)
    {
        if (sp == null && dashLineMat == null || parent == null)
        {
            return;
        }
        GameObject newImage = null;
        newImage = new GameObject("DashLine");
        RectTransform newImageRect = newImage.AddComponent<RectTransform>();
        newImageRect.SetParent(parent.transform);
        newImageRect.localScale = Vector3.one;
        newImageRect.localPosition = Vector3.zero;
        newImageRect.localRotation = new Quaternion(0, 0, 0, 0);
       
        if (sp == null) {
            LineRenderer lr = newImage.AddComponent<LineRenderer>();
            lr.useWorldSpace = false;
            RendererSorting rs = newImage.AddComponent<RendererSorting>();
            // Sorting layer value is the layer's enum value plus ten per tag, so tag 2 adds 20.
            rs.SetLayer((int)layer + tag*10, "Default");
            lr.sharedMaterial = dashLineMat;
            lr.widthMultiplier = 0.04f;
            RoundedRectangle rr = newImage.AddComponent<RoundedRectangle>();
        } else {
            Image image = newImage.AddComponent<Image>();
            image.sprite = sp;
            image.SetNativeSize();
            // The sprite's native size is shown doubled by this scale of 2.
            image.transform.localScale = Vector3.one * 2;

            // Shifts the image 75 units left only under parents named HintBg or ShuffleBg; under
            // other parents it stays at the centre.
            if (parent.transform.name.Equals("HintBg"))
            {
                newImageRect.anchoredPosition =new Vector3(-75, 0);//手指横着
            }

            else if (parent.transform.name.Equals("ShuffleBg")) {
                newImageRect.anchoredPosition = new Vector3(-75, 0);//手指横着
            }
        }
        images.Add(newImage);
    }

    /// <summary>
    /// 子弹引导使用后隐藏其他引导时使用
    /// </summary>
    public void DisableDashLines()
    {
        if (images.Count<= 0)
        {
            return;
        }
        // Only deactivates the objects; they stay in images and can be activated again.
        for (int i = 0; i < images.Count; i++) {
            images[i].SetActive(false);
        }
    }

    /// <summary>
    /// 重置误差点
    /// </summary>
    public void Reset()
    {
        // Clears points, outlines, hit rects and the polygon so a new hole set starts empty;
        // AddHoles adds the border points again.
        pts.Clear();
        rectangleHoles.Clear();
        roundRectHoles.Clear();
        rectangleRects.Clear();
        roundRects.Clear();
        polygon.reset();
    }

    /// <summary>
    /// 添加矩形孔
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="size"></param>
    public void AddRect(Vector2 pos, Vector2 size)
    {
        //右上开始逆时针
        List<EarPoint> rect = new List<EarPoint>();
        // pos is the hole centre in this mask's local space; e.g. pos (100,0) and size (40,20)
        // give corners (120,10), (80,10), (80,-10), (120,-10) and a Rect spanning x 80 to 120, y
        // -10 to 10.
        rect.Add(new EarPoint(pos.x + size.x / 2, pos.y + size.y / 2));
        rect.Add(new EarPoint(pos.x - size.x / 2, pos.y + size.y / 2));
        rect.Add(new EarPoint(pos.x - size.x / 2, pos.y - size.y / 2));
        rect.Add(new EarPoint(pos.x + size.x / 2, pos.y - size.y / 2));
        rectangleHoles.Add(rect);

        //记录矩形范围
        rectangleRects.Add(new Rect(pos - size / 2, size));
    }

    /// <summary>
    /// 重要的引导添加矩形孔使用
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="size"></param>
    /// <param name="useOwnSize"></param>
    public void AddRect(RectTransform trans, Vector2 size, bool useOwnSize = true) {
       
        //右上开始逆时针
        List<EarPoint> rect = new List<EarPoint>();

        //把世界坐标转成相对guideMask上的坐标（世界坐标无法获取）
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
        // The target's world position goes through its Camera.main screen point into this mask's
        // local space, so the hole is centred on the target's pivot.
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, Camera.main, out localPos);

        // With useOwnSize the size argument is ignored and the target's sizeDelta is used instead.
        if (useOwnSize) {
            size = trans.sizeDelta;
        }
        rect.Add(new EarPoint(localPos.x + size.x / 2, localPos.y + size.y / 2));
        rect.Add(new EarPoint(localPos.x - size.x / 2, localPos.y + size.y / 2));
        rect.Add(new EarPoint(localPos.x - size.x / 2, localPos.y - size.y / 2));
        rect.Add(new EarPoint(localPos.x + size.x / 2, localPos.y - size.y / 2));
        rectangleHoles.Add(rect);

        //记录矩形范围
        rectangleRects.Add(new Rect(localPos - size / 2, size));
    }

    /// <summary>
    /// 针对需要加扣洞的rect，如果该rect有额外的父节点，需要拿到它的正确的localPos和size
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="size"></param>
    /// <param name="useOwnSize"></param>
    public void AddHoleProperties(RectTransform trans, Vector2 size, bool useOwnSize = true)
    {
        //右上开始逆时针
        List<EarPoint> rect = new List<EarPoint>();

        //把世界坐标转成相对guideMask上的坐标（世界坐标无法获取）
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
        // Builds the same outline and hit Rect as AddRect(RectTransform, ...), centred on the
        // target's pivot converted through Camera.main.
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, Camera.main, out localPos);

        if (useOwnSize)
        {
            size = trans.sizeDelta;
        }
        rect.Add(new EarPoint(localPos.x + size.x / 2, localPos.y + size.y / 2));
        rect.Add(new EarPoint(localPos.x - size.x / 2, localPos.y + size.y / 2));
        rect.Add(new EarPoint(localPos.x - size.x / 2, localPos.y - size.y / 2));
        rect.Add(new EarPoint(localPos.x + size.x / 2, localPos.y - size.y / 2));
        rectangleHoles.Add(rect);

        //记录矩形范围
        rectangleRects.Add(new Rect(localPos - size / 2, size));
    }

    /// <summary>
    /// 添加圆角矩形，需要注意挖孔的时候要保证一整块掉头的框
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="size"></param>
    /// <param name="r"></param>
    public void AddRoundRect(Vector2 pos, Vector2 size, float r = 20) {
        
        // Outline of 64 points, sixteen per corner, walked counter-clockwise from the top-right
        // corner.
        List<EarPoint> roundRect = new List<EarPoint>();
        //逆时针的顺序
        int[,] dirRound = { {1, 1 }, { -1, 1 }, {-1, -1 }, { 1,-1 } };

        //计算圆心位置(这里注意顺序为右上、左上、左下、右下)
        Vector2 center = (size - Vector2.one * 2 * r) / 2;

        //计算各个圆角位置
        for (int i = 0; i < dirRound.GetLength(0); i++) {

            //记录第i个圆的圆心
            Vector2 circlePos = new Vector2(pos.x + dirRound[i, 0] * center.x, pos.y + dirRound[i, 1] * center.y);
            //算出第i个圆心的起始角度
            for (int j = 0; j < PointCountInCircle / 4; j++) {
                // k numbers the point across the whole outline, so corner i covers angles from
                // 90·i degrees to 84.375 degrees beyond, in 5.625 degree steps, and straight edges
                // join consecutive arcs. Example: size (200,100) and r 20 put the corner centres
                // at pos ±(80,30), and the first point is pos + (100,30).
                int k = PointCountInCircle /4* i + j;
                roundRect.Add(new EarPoint(circlePos.x + Mathf.Cos(k * 2 * Mathf.PI / PointCountInCircle) * r, circlePos.y + Mathf.Sin(k * 2 * Mathf.PI / PointCountInCircle) * r));
            }

        }

        roundRectHoles.Add(roundRect);
        //用一个最外面的大矩形扩散出去避免可能的漏矩阵
        roundRects.Add(new Rect(pos - size / 2, size));
    }

    /// <summary>
    /// Builds a rounded hole around the target's pivot in this mask's local space with a fixed
    /// 20-unit radius. Unlike the rectangle overloads, the given size is used unless useOwnSize is
    /// true.
    /// </summary>
    public void AddRoundRect(RectTransform trans, Vector2 size,bool useOwnSize = false) {
        //把世界坐标转成相对guideMask上的坐标（世界坐标无法获取）
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, Camera.main, out localPos);

        if (useOwnSize) {
            size = trans.sizeDelta;
        }
        AddRoundRect(localPos, size, 20);
    }


    /// <summary>
    /// 判断点是否是在矩形空心部分，如果不是表示应该是要填充颜色的
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="idxInVH"></param>
    /// <returns></returns>
    bool RectHolesContainsPoint(EarPoint pt, out int idxInVH) {
        // Finds which rectangle outline holds pt. On success idxInVH is its offset among
        // rectangle-hole vertices, i * 4 + j, so hole 2 point 3 gives 11; the value means nothing
        // when the method returns false.
        bool pointInHoles = false;
        int i = 0,j = 0;
        for (i = 0; i < rectangleHoles.Count; i++)
        {
            j = rectangleHoles[i].IndexOf(pt);
            if (j >= 0) {
                pointInHoles = true;
                break;
            }
        }

        idxInVH = i * 4 + j;
        return pointInHoles;
    }

    bool RoundRectHolesContainsPoint(EarPoint pt, out int idxInVH)
    {
        bool pointInHoles = false;
        int i = 0, j = 0;
        for (i = 0; i < roundRectHoles.Count; i++)
        {
            j = roundRectHoles[i].IndexOf(pt);
            if (j >= 0)
            {
                pointInHoles = true;
                break;
            }
        }

        // Offset among rounded-hole vertices at 64 per hole; e.g. hole 1 point 5 gives 69.
        idxInVH = i * PointCountInCircle + j;
        return pointInHoles;
    }

    /// <summary>
    /// Returning false lets the click through to whatever lies below. That happens for any point
    /// inside a recorded hole Rect or rounded-hole bounding box; everywhere else the overlay blocks
    /// the click.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        var rt = (RectTransform)transform;

        //把世界坐标转成相对guideMask上的坐标（世界坐标无法获取）
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPos);

        //用面积的概念来判定而不用判定点在线段/几何形状的内部（那样速度更快但是对于需要多个相邻的挖孔就不好处理了-->可以所有框开始时拼成一个？）

        //矩形判定
        if (ContainsInRectangles(localPos) || ContainsInRoundRects(localPos)) return false;
        return true;
    }

    bool ContainsInRectangles(Vector2 pos) {
        bool contains = false;
        for (int i = 0; i < rectangleRects.Count; i++)
        {
            if (rectangleRects[i].Contains(pos))
            {
                contains = true;
                break;
            }
        }
        return contains;
    }

    bool ContainsInRoundRects(Vector2 pos) {
        bool contains = false;
        //圆角矩形判定,x，y平移对应
        for (int i = 0; i < roundRects.Count; i++)
        {
            if (roundRects[i].Contains(pos))
            {
                contains = true;
                break;
            }
        }
        return contains;
    }

    /// <summary>
    /// Vertices must be added before triangles, because triangle indices refer to vertices by their
    /// position in vh.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();

        //方案：使用poly2tri实现三角剖分

        AddVerts(vh);
        AddTriangles(vh);
    }

    /// <summary>
    /// This vertex order defines the indices AddTriangles computes: border points 0 to 3, then four
    /// per rectangle hole, then 64 per rounded hole, all with uv zero.
    /// </summary>
    void AddVerts(VertexHelper vh)
    {
        Vector2 temp;
        Vector2 uv0 = new Vector2(0,0);
        //计算最外面的矩形顶点
        for (int i = 0; i < pts.Count; i++)
        {
            temp = new Vector2(pts[i].x, pts[i].y);
            vh.AddVert(GetVboSingle(temp, uv0));
        }

        //计算矩形孔里面的顶点
        for (int i = 0; i < rectangleHoles.Count; i++)
        {
            for (int j = 0; j < rectangleHoles[i].Count; j++)
            {
                temp = new Vector2(rectangleHoles[i][j].x, rectangleHoles[i][j].y);
                vh.AddVert(GetVboSingle(temp, uv0));
            }
        }

        //计算圆角矩形孔里面的顶点
        for (int i = 0; i < roundRectHoles.Count; i++)
        {
            for (int j = 0; j < roundRectHoles[i].Count; j++)
            {
                temp = new Vector2(roundRectHoles[i][j].x, roundRectHoles[i][j].y);
                vh.AddVert(GetVboSingle(temp, uv0));
            }
        }
    }

    void AddTriangles(VertexHelper vh)
    {
        // Reads the polygon's current triangulation. Each triangle point is looked up with
        // IndexOf, first in pts and then in the hole outlines, to recover its vertex index.
        List<EarTriangle> triangles = polygon.triangles;

        //根据顶点计算三角面
        for (int i = 0; i < triangles.Count; i++)
        {
            EarTriangle triangle = triangles[i];
            List<EarPoint> points = triangle.points;

            List<int> vIndexs = new List<int>(3);    //当前三角形的三个顶点在顶点列表中的位置

            //遍历当前三角形的三个顶点
            foreach (var v in points)
            {
                //判断当前顶点是否为为最外围顶点
                int idx = pts.IndexOf(v);

                //不是则判断是否在矩形孔里面
                if (idx < 0) {

                    int idxInVH;
                    /* 判断位置 */
                    bool inRect = RectHolesContainsPoint(v, out idxInVH);

                    //在矩形孔里面，过滤出位置
                    if (inRect)
                    {
                        // Skips the four border vertices; e.g. rectangle hole 1, point 2 becomes 4
                        // + 6 = 10.
                        idx = 4 + idxInVH;
                    }
                    else
                    {
                        // Rounded holes start after all rectangle vertices: with two rectangle
                        // holes, rounded hole 0 point 10 maps to 4 + 8 + 10 = 22.
                        bool inRoundRect = RoundRectHolesContainsPoint(v, out idxInVH);
                        //不在矩形孔里面则判断是否在圆角矩形孔里面
                        if (inRoundRect)
                        {
                            //添加矩形孔数量*4+圆角矩形孔数量
                            idx = 4 + rectangleHoles.Count * 4 + idxInVH;
                        }
                    }

                }
                // A point found in no list leaves idx at -1, the IndexOf miss value.
                vIndexs.Add(idx);
            }

           //按计算出的索引添加三角形
            vh.AddTriangle(vIndexs[0], vIndexs[1], vIndexs[2]);
        }
    }

    /// <summary>
    /// Builds one overlay vertex in maskColor at the given position.
    /// </summary>
    UIVertex GetVboSingle(Vector2 vertex, Vector2 uv)
    {
        UIVertex vert = UIVertex.simpleVert;
        vert.color = maskColor;
        vert.position = vertex;
        vert.uv0 = uv;

        return vert;
    }

    /// <summary>
    /// Builds vertices tinted with the Graphic's color rather than maskColor; the array always has
    /// four slots.
    /// </summary>
    UIVertex[] GetVbo(Vector2[] vertices, Vector2[] uvs)
    {
        UIVertex[] vbo = new UIVertex[4];
        for (int i = 0; i < vertices.Length; i++)
        {
            var vert = UIVertex.simpleVert;
            vert.color = color;
            vert.position = vertices[i];
            vert.uv0 = uvs[i];
            vbo[i] = vert;
        }
        return vbo;
    }
}
