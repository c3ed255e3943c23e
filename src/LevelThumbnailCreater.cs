/*
 * Produces level thumbnails in two ways. Init lays out 64 character cells in an 8×8 grid (A–Z
 * first, blanks after), FinishInit renders them once into camTexture as a letter atlas and then
 * destroys them, and PopulateGraphicMesh later builds one textured quad per letter, placed on an
 * ellipse. Separately, FetchThumbnail queues capture requests keyed by the letter string, and
 * CreateNext works through that list one item at a time, filling the matching prebuilt grid and
 * handing it to ScreenshotCapturer. cachedDict is shared by both request methods: a null value
 * marks a request still in flight, a sprite marks a finished one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelThumbnailCreater : MonoBehaviour {

    /// <summary>
    /// Applied as sizeDelta to each grid's Bg and CharContainer and passed as the capture size.
    /// </summary>
    [SerializeField] Vector2 m_GridSize = new Vector2(233, 233);
    [SerializeField] GameObject m_CharItemPrefab;
    /// <summary>
    /// Radius of the letter ring, indexed by mapSize - 3 in PopulateGraphicMesh and by grid index
    /// in CreateLevelGrids; both agree because mapSizes runs 3..7 in order.
    /// </summary>
    [SerializeField] int[] m_CharDistance = new int[] { 75, 75, 75, 75, 75 };
    [SerializeField] Sprite[] m_LevelBg = new Sprite[] { };

    /// <summary>
    /// Same indexing as m_CharDistance; PopulateGraphicMesh doubles it for the quad side, so a
    /// mapSize of 3 gives 120×120 quads.
    /// </summary>
    [SerializeField] int[] m_CharFontSizes = new int[] { 60, 46, 36, 26, 22 };

    bool inited = false;

    /// <summary>
    /// Horizontal stretch used only by the float GetNewPoint, so mesh letters sit on an ellipse 1.2
    /// times wider than tall.
    /// </summary>
    float k = 1.2f;

    [SerializeField] Transform m_BlockContainer;

    [SerializeField] GameObject[] m_LevelGrids = new GameObject[] { };

    public RenderTexture camTexture = null;

    [SerializeField] Camera camera;

    static LevelThumbnailCreater _instance;

    /// <summary>
    /// One atlas cell per slot of the 8×8 grid; only the first 26 receive letters.
    /// </summary>
    const int MAX_BLOCKS = 64;

    /// <summary>
    /// The order here fixes the index into m_LevelGrids, m_LevelBg, m_CharDistance and
    /// m_CharFontSizes.
    /// </summary>
    int[] mapSizes = new int[] { 3, 4, 5, 6, 7 };

    Dictionary<string, Sprite> cachedDict = new Dictionary<string, Sprite>();

    /// <summary>
    /// One pending capture; duplicate requests for the same string are combined onto its callback
    /// delegate.
    /// </summary>
    private class ThumbnailItem {
        public string queue;
        public int mapSize;
        public bool cache;
        public Action<Sprite> callback;
        public ThumbnailItem(string queue = null, int mapSize = 2, bool cache = true) {
            this.queue = queue;
            this.mapSize = mapSize;
            this.cache = cache;
        }
    }

    List<ThumbnailItem> thumbnailQueue = new List<ThumbnailItem>();
    String charSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    public Vector2 texSize = new Vector2(512, 512);
    /// <summary>
    /// tileSize is 512 / 8 = 64, so cell 9 (column 1, row 1) lands at x = 64 - 256 + 32 = -160 and
    /// y = -160; rows grow upward from the bottom, which matches UVOfChar putting row 0 at v = 0.
    /// </summary>
    public void Init() {
        if (inited) return;
        int count = MAX_BLOCKS;
        float tileSize = texSize.x / 8;
        for (int i = 0; i < count; i++) {
            GameObject go = GameObject.Instantiate(m_CharItemPrefab) as GameObject;
            go.name = "Char";
            ThumbnailCharItem cell = go.GetComponent<ThumbnailCharItem>();
            cell.transform.SetParent(m_BlockContainer);
            go.transform.SetParent(m_BlockContainer);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition =new Vector2(i%8 * tileSize - tileSize * 4 + tileSize/2, i/8 * tileSize -tileSize * 4 + tileSize/2);
            if (i < charSet.Length) {
                cell.SetText(charSet[i]);
            } else {
                cell.SetText(' ');
            }
        }
        // inited is set before the coroutine finishes, so a second Init call during that frame
        // does not create another 64 cells.
        StartCoroutine(FinishInit());
        inited = true;
    }
    /// <summary>
    /// If the camera's target is missing or the wrong size, a new ARGB32 texture replaces it and
    /// the old one is destroyed; a matching target is kept as it is.
    /// </summary>
    IEnumerator FinishInit() {
        if (camera.targetTexture == null
            || camera.targetTexture.width != (int)texSize.x
            || camera.targetTexture.height != (int)texSize.y) {
            RenderTexture oldTarget = camera.targetTexture;
            RenderTexture rt = new RenderTexture((int)texSize.x, (int)texSize.y, 24, RenderTextureFormat.ARGB32);
            rt.Create();
            camera.targetTexture = rt;
            camTexture = rt;
            if (oldTarget != null) Destroy(oldTarget);
        }

        // Waits for end of frame, then renders exactly once and disables the camera, so the atlas
        // in camTexture stays fixed afterwards.
        yield return new WaitForEndOfFrame();
        // The previously active render target is restored so the clear and render affect only
        // camTexture.
        var beforeRt = RenderTexture.active;
        RenderTexture.active = camTexture;
        GL.Clear(true, true, Color.clear);
        camera.Render();
        RenderTexture.active = beforeRt;
        camera.gameObject.SetActive(false);

        int count = m_BlockContainer.transform.childCount;
        // Children are removed from last to first, and then the container's parent is hidden.
        for (int i = count - 1; i >= 0; i--) {
            GameObject.DestroyObject(m_BlockContainer.transform.GetChild(i).gameObject);
        }
        m_BlockContainer.transform.parent.gameObject.SetActive(false);
    }
    #region mesh
    /// <summary>
    /// White vertex colour leaves the sampled texture colour unchanged.
    /// </summary>
    UIVertex GetVboSingle(Vector2 vertex, Vector2 uv)
    {
        UIVertex vert = UIVertex.simpleVert;
        vert.color = Color.white;
        vert.position = vertex;
        vert.uv0 = uv;
        return vert;
    }
    /// <summary>
    /// Maps a letter to its atlas cell: 'J' is index 9, so x = y = 0.125 and the cell spans
    /// 0.125..0.25. Corners come in the order top-right, top-left, bottom-left, bottom-right.
    /// Letters outside charSet get four zero UVs, so the whole quad samples texture coordinate
    /// (0,0).
    /// </summary>
    Vector2[] UVOfChar(char c) {
        float step = 1f/8;
        int index = charSet.IndexOf(c);
        if (index < 0) return new Vector2[]{Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero};
        float x = step * (index % 8);
        float y = step * (index / 8);
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(x + step, y + step);
        uvs[1] = new Vector2(x, y + step);
        uvs[2] = new Vector2(x, y);
        uvs[3] = new Vector2(x + step, y);
        return uvs;
    }
    /// <summary>
    /// levelInfo.mapSize must be 3..7 for the index, and queue must hold at least mapSize
    /// characters.
    /// </summary>
    public void PopulateGraphicMesh(VertexHelper vh, LevelInfo levelInfo)
    {
        vh.Clear();
        if (levelInfo == null) return;
        int count = levelInfo.mapSize;
        Vector2[] vps = new Vector2[count];
        int index = (count - 3);
        Vector2 charSize = Vector2.one * m_CharFontSizes[index] *2;
        int distance = m_CharDistance[index];
        // For example, 5 letters gives 72° between neighbours.
        float sep = 360f / count;
        Vector2 offset = Vector2.zero;
        // The first point is at the top (y = distance), while for odd counts the opposite side is
        // a flat edge at distance·cos(sep/2). The shift centres the figure: for 3 letters at
        // distance 75, cos 60° = 0.5, so offset y = 0.5 × (37.5 - 75) = -18.75.
        if (count % 2 != 0)
        {
            offset = new Vector2(0,  0.5f* (distance * Mathf.Cos(sep * Mathf.PI / 360) - distance));
        }
        for (int i = 0; i < count; i++) {
            vps[i] = GetNewPoint(i * sep, offset, distance);
        }

        int ctr = 0;
        for (int i = 0; i < count; i++) {
            // Tilt alternates ±7° and flips for the second half: for 5 letters the sequence is -7,
            // 7, 7, -7, 7.
            float angle = 7;
            if (i % 2 == 0)
            {
                angle *= -1;
            } else
            {
                angle *= 1;
            }
            if (i >= count / 2) angle *= -1;
            Vector2 sourcePoint = vps[i];
            float charWidth = charSize.x / 2;
            float charHeight = charSize.y / 2;
            Vector2[] uvs = UVOfChar(levelInfo.queue[i]);
            // Vertex order matches the UV order from UVOfChar; ctr is the quad's first vertex
            // index, and triangles (0,1,2) and (0,2,3) cover it.
            vh.AddVert(GetVboSingle(sourcePoint + GetRotatePos(new Vector2(charWidth, charHeight), angle), uvs[0]));
            vh.AddVert(GetVboSingle(sourcePoint + GetRotatePos(new Vector2(-charWidth, charHeight), angle), uvs[1]));
            vh.AddVert(GetVboSingle(sourcePoint + GetRotatePos(new Vector2(-charWidth, -charHeight), angle), uvs[2]));
            vh.AddVert(GetVboSingle(sourcePoint + GetRotatePos(new Vector2(charWidth, -charHeight), angle), uvs[3]));

            vh.AddTriangle(ctr, ctr + 1, ctr + 2);
            vh.AddTriangle(ctr, ctr + 2, ctr + 3);
            ctr += 4;
        }
    }
    /// <summary>
    /// Rotates by angle degrees; with this sign convention a positive angle turns the point
    /// clockwise.
    /// </summary>
    Vector2 GetRotatePos(Vector2 origPos, float angle) {
        if (angle == 0) return origPos;
        float rSin = Mathf.Sin(Mathf.PI * angle / 180);
        float rCos = Mathf.Cos(Mathf.PI * angle / 180);
        float tx = origPos.x * rCos + (origPos.y) * rSin;
        float ty = origPos.x * (-rSin) + (origPos.y) * rCos;
        return new Vector2(tx, ty);
    }
    #endregion
    /// <summary>
    /// Returns -1 for any size outside 3..7.
    /// </summary>
    int GetMapSizeIndex(int mapSize) {
        List<int> list = new List<int>(mapSizes);
        return list.IndexOf(mapSize);
    }

    /// <summary>
    /// First queued item with the same string, or null when none is queued.
    /// </summary>
    ThumbnailItem GetThumnailItem(string queue) {
        ThumbnailItem item = null;
        for (int i = 0; i < thumbnailQueue.Count; i++) {
            if (thumbnailQueue[i].queue == queue) {
                item = thumbnailQueue[i];
                break;
            }
        }
        return item;
    }
    /// <summary>
    /// The head item stays at index 0 until after the capture call, so duplicate requests arriving
    /// meanwhile can still find it through GetThumnailItem. Only one chain runs at a time, because
    /// FetchThumbnail starts it only when the list goes from empty to one item.
    /// </summary>
    IEnumerator CreateNext() {
        yield return null;
        ThumbnailItem item = thumbnailQueue[0];
        int mapSize = item.mapSize;
        int idx = GetMapSizeIndex(mapSize);
        //创建地图并且截图
        GameObject gridGo = levelGrids[idx];
        // Inactive children are included, since the grids are kept inactive and some cells may be
        // hidden.
        ThumbnailCharItem[] charItems = gridGo.GetComponentsInChildren<ThumbnailCharItem>(true);
        for (int i = 0; i < charItems.Length; i++) {
            // Writes one character per cell with the string overload, which sets the text without
            // hiding cells.
            charItems[i].SetText(item.queue.Substring(i, 1));
        }
        ScreenshotCapturer.instance.CaptureGameObject(levelGrids[idx], gridSize, false, texture => {
            Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // Only cached requests replace their null placeholder with the sprite.
            if (item.cache) {
                cachedDict[item.queue] = sprite;
            }
            if (item.callback != null) {
                item.callback(sprite);
            }
            // Clearing the delegate means each registered callback fires only once.
            item.callback = null;
        });
        //等下一帧
        yield return null;
        //删掉第一个元素
        thumbnailQueue.RemoveAt(0);
        //如果还有数据，继续执行
        if (thumbnailQueue.Count > 0) {
            StartCoroutine(CreateNext());
        }
    }
    /// <summary>
    /// If the sprite is cached, the callback runs synchronously. If a null placeholder is present,
    /// the callback joins the pending item. Otherwise a new item is queued; with cache false no
    /// placeholder is written, so every such request triggers its own capture.
    /// </summary>
    public void FetchThumbnail(string queue, int mapSize, bool cache = true, Action<Sprite> callback = null) {
        if (cachedDict.ContainsKey(queue)) {
            if (cachedDict[queue] != null) {
                if (callback != null) callback(cachedDict[queue]);
            } else {
                GetThumnailItem(queue).callback += callback;
            }
        } else {
            ThumbnailItem newItem = new ThumbnailItem(queue, mapSize, cache);
            newItem.callback += callback;
            thumbnailQueue.Add(newItem);
            if (cache) cachedDict.Add(queue, null);
            // Starts the processing chain only when the queue was empty.
            if (thumbnailQueue.Count == 1) {
                StartCoroutine(CreateNext());
            }
        }
    }
    /// <summary>
    /// Items already queued still run, call their callbacks, and store their sprite again if they
    /// were cached.
    /// </summary>
    public void ClearCache() {
        cachedDict.Clear();
    }



    public Vector2 gridSize {
        get {
            return m_GridSize;
        }
    }

    public GameObject[] levelGrids {
        get {
            return m_LevelGrids;
        }
    }

    /// <summary>
    /// Destroys every child immediately, then builds one inactive LevelGrid per size with a Bg
    /// image from m_LevelBg[gridIdx] and a CharContainer holding mapSize cells. m_LevelBg therefore
    /// needs an entry for each of the five sizes.
    /// </summary>
    public void CreateLevelGrids() {
        var levelGridGos = new List<GameObject>();
        m_LevelGrids = new GameObject[] { };
        while (transform.childCount > 0) {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        for (int gridIdx = 0; gridIdx < mapSizes.Length; gridIdx++) {
            GameObject levelGridGo = new GameObject("LevelGrid" + mapSizes[gridIdx]);
            levelGridGo.AddComponent<RectTransform>();
            levelGridGo.transform.SetParent(transform);
            levelGridGo.transform.localScale = Vector3.one;
            levelGridGo.transform.localPosition = Vector3.zero;
            levelGridGos.Add(levelGridGo);

            GameObject bgGo = new GameObject("Bg");
            bgGo.AddComponent<RectTransform>();
            bgGo.transform.SetParent(levelGridGo.transform);
            bgGo.transform.localScale = Vector3.one;
            bgGo.transform.localPosition = Vector3.zero;
            (bgGo.transform as RectTransform).sizeDelta = m_GridSize;
            bgGo.AddComponent<Image>().sprite = m_LevelBg[gridIdx];

            GameObject charContainerGo = new GameObject("CharContainer");
            charContainerGo.AddComponent<RectTransform>();
            charContainerGo.transform.SetParent(levelGridGo.transform);
            charContainerGo.transform.localScale = Vector3.one;
            charContainerGo.transform.localPosition = Vector3.zero;
            (charContainerGo.transform as RectTransform).sizeDelta = m_GridSize;

            int count = mapSizes[gridIdx];
            for (int i = 0; i < count; i++) {
                GameObject go = GameObject.Instantiate(m_CharItemPrefab) as GameObject;
                go.name = "Char";
                go.transform.SetParent(charContainerGo.transform);
                go.transform.localScale = Vector3.one;
                double angle = 360.0 / count;
                // Rotates Vector3.up counterclockwise about the origin: for 4 letters, i = 1 gives
                // 90° → (-1, 0) × 75 = (-75, 0). This is a circle, since k is not applied here.
                go.transform.localPosition = GetNewPoint(i * angle, Vector3.zero, Vector3.up) * m_CharDistance[gridIdx];
                ThumbnailCharItem cell = go.GetComponent<ThumbnailCharItem>();
                cell.SetFontSize(m_CharFontSizes[gridIdx]);
            }
        }
        m_LevelGrids = levelGridGos.ToArray();
        for (int i = 0; i < m_LevelGrids.Length; i++) {
            m_LevelGrids[i].SetActive(false);
        }
    }
    /// <summary>
    /// Looked up lazily and kept once found; returns null if no instance exists in the scene.
    /// </summary>
    public static LevelThumbnailCreater instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LevelThumbnailCreater>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Angle runs counterclockwise from the top: angle 72 and r 75 give x = sin 288° × 75 × 1.2 ≈
    /// -85.6 and y = cos 288° × 75 ≈ 23.2, before CirPoint is added.
    /// </summary>
    Vector3 GetNewPoint(float angle, Vector3 CirPoint, float r) {
        float diff = 360 - angle;
        float angle1 = (diff) / 180.0f * Mathf.PI;
        float x = Mathf.Sin(angle1) * r * k;
        float y = Mathf.Cos(angle1) * r;
        Vector3 newPoint = new Vector3(CirPoint.x + x, CirPoint.y + y);
        return newPoint;
    }

    /// <summary>
    /// Standard counterclockwise rotation of MovePoint about CirPoint by Rate degrees.
    /// </summary>
    Vector3 GetNewPoint(double Rate, Vector3 CirPoint, Vector3 MovePoint) {

        double angle = ((Rate) / 180) * Mathf.PI;
        float xx = (MovePoint.x - CirPoint.x) * Mathf.Cos((float)angle) - (MovePoint.y - CirPoint.y) * Mathf.Sin((float)angle);
        float yy = (MovePoint.y - CirPoint.y) * Mathf.Cos((float)angle) + (MovePoint.x - CirPoint.x) * Mathf.Sin((float)angle);
        //运动轨迹
        Vector3 newPoint = new Vector3(CirPoint.x + xx, CirPoint.y + yy);
        return newPoint;
    }
}
