/*
 * Lays out a crossword-style grid of letter boxes and restores each box's saved state.
 * CalcAnswerLayout must run first: it sets the map size and offset, chooses the spacing segment
 * (which also sets vertical padding), derives a square cell size from the padded bounds, and picks
 * the box style segment. CreateAnswerPool then builds one box per occupied cell, sharing boxes
 * where words cross, positions them, and applies fonts, sprites and reveal, hint or star state
 * from the CoreController record. The SetCrossWordPopUpWordsPath overloads later reparent a word's
 * boxes under an outline object tracked in dashLineList, and the two Destroy methods move the
 * boxes back and delete those objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LayoutCrossyAnswerGroup : LayoutAnswerGroupBase
{
    #region variables
    public enum CharArrayType
    {
        Square,
        Honeycomb,
        SquarePad,
        HoneycombPad
    }

    public enum CharBlockType
    {
        Square,
        Hexagon
    }

    /// <summary>
    /// Area the grid must fit in; padding.top and padding.bottom are overwritten on each segment
    /// lookup, so only the left and right values come from the inspector.
    /// </summary>
    [System.Serializable]
    public class ArrayLayout
    {
        public Vector2 bounds = new Vector2(850.0F, 850.0F);
        public RectOffset padding;
        public ArrayLayoutSegment[] segments = new ArrayLayoutSegment[0];
        public ArrayLayoutSegment currSegment;

        [System.NonSerialized]
        public float aspectRatio;
        [System.NonSerialized]
        public Vector2 cellSize;
        /// <summary>
        /// Returns 1 when the map is relatively wider than the padded bounds, so width limits the
        /// cell size, and 2 otherwise. Example: bounds 850x850, left and right padding 0, top and
        /// bottom 140, giving 850/570 ≈ 1.49; a 5x2 map has ratio 2.5, so the result is 1.
        /// </summary>
        public int refAxis
        {
            get
            {
                if (aspectRatio > (bounds.x - padding.left - padding.right) / (bounds.y - padding.top - padding.bottom))
                {
                    return 1;
                }
                return 2;
            }
        }
    }

    [System.Serializable]
    public class ArrayLayoutSegment : IParamSegment
    {
        [SerializeField]
        private string m_MapSize;
        public Vector2 spacing;

        public string mapSize
        {
            get
            {
                return m_MapSize;
            }
        }
    }

    LevelInfo levelInfo;

    [SerializeField]
    [Tooltip("答案框样式")]
    private AnswerCharStyle m_AnswerCharStyle = new AnswerCharStyle();

    [Header("[Layout parameter]")]
    [SerializeField]
    [Tooltip("字母块阵列布局参数")]
    private ArrayLayout m_ArrayLayout = new ArrayLayout();

    [System.Serializable]
    public class AnsLayoutSegment : IParamSegment
    {
        [SerializeField]
        private string m_MapSize;
        public Vector2 boxSize = new Vector2(100, 100);
        public Vector2 spacing = new Vector2(6, 10);
        public float m_AdsSpacingY = 10;
        public float m_NoAdsSpacingY = 10;

        [System.NonSerialized]
        public int maxCount;

        public string mapSize
        {
            get
            {
                return m_MapSize;
            }
        }
    }

    /// <summary>
    /// Grid size in cells, written by CalcRealMapSize; x is compared against the first part of a
    /// segment's mapSize and y against the second.
    /// </summary>
    [System.NonSerialized]
    public Vector2 realMapSize = Vector2.zero;

    /// <summary>
    /// Shift in cells, scaled to half a cell pitch per unit when boxes are positioned.
    /// </summary>
    Vector2 mapOffset = Vector2.zero;
    /// <summary>
    /// Outline objects created by SetCrossWordPopUpWordsPath, emptied by the Destroy methods.
    /// </summary>
    List<GameObject> dashLineList = new List<GameObject>();
    #endregion variables

    #region interface

    public override void CalcAnswerLayout(int answerWordsCount, LevelInfo _levelInfo)
    {
        // Must come first, because every later step depends on realMapSize.
        CalcRealMapSize(_levelInfo, out realMapSize, out mapOffset);

        float ratio = 1.0f;
        ratio = realMapSize.x / (float)realMapSize.y;
        m_ArrayLayout.aspectRatio = ratio;

        // This lookup also sets padding.top and padding.bottom, so it has to come before
        // layoutBounds and cellSize are derived; refAxis is read again at the CalcQuareCellSize
        // call, after the padding has changed.
        ArrayLayoutSegment spacingSegment = GetArrayLayoutSegment(realMapSize, m_ArrayLayout.refAxis);
        m_ArrayLayout.currSegment = spacingSegment;

        Vector2 layoutBounds = new Vector2(m_ArrayLayout.bounds.x - m_ArrayLayout.padding.left - m_ArrayLayout.padding.right, m_ArrayLayout.bounds.y - m_ArrayLayout.padding.top - m_ArrayLayout.padding.bottom);
        Vector2 spacing = spacingSegment.spacing;
        int cellCount = (int)Mathf.Max(realMapSize.x, realMapSize.y);

        // The cells are always square; only one axis sets the size, the one that fills its bound
        // first.
        m_ArrayLayout.cellSize = CalcQuareCellSize(m_ArrayLayout.refAxis, realMapSize, layoutBounds, spacing);

        AnsBoxStyleSegment answerSegment = GetAnsBoxStyleSegment(realMapSize, m_ArrayLayout.refAxis);
        m_AnswerCharStyle.currSegment = answerSegment;
    }

    /// <summary>
    /// Expects answerBoxes to be empty on entry, because word i's boxes are added to answerBoxes[i]
    /// by position.
    /// </summary>
    public override void CreateAnswerPool(LevelInfo levelInfo, bool isSpecial = false, bool isFromWinSub = false)
    {
        ArrayLayoutSegment layoutSegment = m_ArrayLayout.currSegment;

        int allWordCount = (int)(realMapSize.x * realMapSize.y);
        int answerWordsCount = GetWordsLen(levelInfo);
        int cellCount = (int)Mathf.Max(realMapSize.x, realMapSize.y);

        GameObject obj = null;
        AnswerBox currAnswerBox = null;
        Dictionary<int, AnswerBox> boxes = new Dictionary<int, AnswerBox>();

        for (int i = 0; i < levelInfo.solutionInfo.Length; ++i)
        {
            SolutionInfo solution = levelInfo.solutionInfo[i];
            string word = solution.word;
            int col = solution.col;
            int row = solution.row;
            int dir = solution.direction;

            answerBoxes.Add(new List<AnswerBox>());

            for (int j = 0; j < word.Length; ++j)
            {
                Vector2 wordBlockPos = Vector2.zero;
                // Direction 1 advances the column (x) and direction 0 the row (y); any other value
                // leaves every letter at (0,0).
                if (dir == 1)
                {
                    wordBlockPos = new Vector2(col + j, row);
                }
                else if (dir == 0)
                {
                    wordBlockPos = new Vector2(col, row + j);
                }

                // Cell key row + col * cellCount, unique for a square grid of cellCount per side.
                // Example: cellCount 5, col 2, row 1 gives 11.
                int index = (int)(wordBlockPos.y + wordBlockPos.x * cellCount);
                // A crossing cell already has a box: it records the second word in WordIndex2 and
                // joins this word's list, but is not added to allAnswerBoxes again, so the letter
                // keeps the first word's CharIndex and text.
                if (boxes.ContainsKey(index))
                {
                    boxes[index].WordIndex2 = i;
                    answerBoxes[i].Add(boxes[index]);
                    continue;
                }
                obj = Instantiate(m_AnswerCharPrefab) as GameObject;
                obj.transform.SetParent(m_AnswerContainer.transform, true);
                obj.transform.localScale = Vector3.one;
                obj.name = index.ToString();
                currAnswerBox = obj.GetComponent<AnswerBox>();
                currAnswerBox.Character.text = word[j].ToString();
                currAnswerBox.CharIndex = j;
                currAnswerBox.WordIndex = i;
                currAnswerBox.mapCoords = wordBlockPos;
                boxes.Add(index, currAnswerBox);
                currAnswerBox.SpecialImage.gameObject.SetActive(true);

                answerBoxes[i].Add(currAnswerBox);
                allAnswerBoxes.Add(currAnswerBox);
            }
        }

        // Positions must be set before SetAnswerState, which may reparent or animate the boxes
        // through CoreController.
        LayoutAnswerBoxes();
        SetAnswerState();
    }

    private void SetAnswerState()
    {
        SetAllAnswerBoxInfo();
        SetActiveAnswerBoxesState();
    }

    /// <summary>
    /// Builds the style from the active segment before the per-box Init calls, so each box receives
    /// the sprites and font size in m_AnswerCharStyle; it indexes m_allAnswerInfos with the same
    /// [word][letter] shape as answerBoxes.
    /// </summary>
    public void SetAllAnswerBoxInfo()
    {
        AnsBoxStyleSegment ansBoxStyleSegment = m_AnswerCharStyle.currSegment;

        Vector2 answerSize = m_ArrayLayout.cellSize;

        SetCrossFontSize(answerSize);
        InitAnswerStyleSprites(ansBoxStyleSegment);

        for (int i = 0; i < answerBoxes.Count; ++i)
        {
            for (int j = 0; j < answerBoxes[i].Count; ++j)
            {
                answerBoxes[i][j].Init(m_allAnswerInfos[i][j].value, false, m_AnswerCharStyle, answerSize);
            }
        }
    }

    private void SetCrossFontSize(Vector2 answerSize)
    {
        // Linear in cell width: 70 gives 60 and 140 gives (70 / 140) * 90 + 60 = 105.
        m_AnswerCharStyle.fontSize = (int)((answerSize.x - 70) / 140f * 90 + 60);
    }

    private void InitAnswerStyleSprites(AnsBoxStyleSegment segment)
    {
        m_AnswerCharStyle.background = segment.answerBg;
        m_AnswerCharStyle.hintedBackground = segment.answerHinted;
        m_AnswerCharStyle.revealedBackground = segment.answerRevealed;
        m_AnswerCharStyle.repeatGroud = segment.answerReapeat;
        m_AnswerCharStyle.flashBackGround = segment.answerFlash;
        m_AnswerCharStyle.starBackGround = segment.answerStar;
        m_AnswerCharStyle.specialBackGroud = segment.answerSpecial;
    }

    /// <summary>
    /// Requires answerInfos and the record's revaealedWords and hintWords to hold an entry for
    /// every [word][letter] pair in answerBoxes.
    /// </summary>
    private void SetActiveAnswerBoxesState()
    {
        m_CoreController.openWordsCount = 0;
        for (int i = 0; i < answerBoxes.Count; ++i)
        {
            for (int j = 0; j < answerBoxes[i].Count; ++j)
            {
                // True only when every letter of word i is revealed; the result is the same for
                // each j.
                bool revealedFlag = true;
                for (int k = 0; k < answerBoxes[i].Count; ++k)
                {
                    if (!answerInfos[i][k].revealed)
                    {
                        revealedFlag = false;
                        break;
                    }
                }

                // Only letters of fully revealed words animate open; a revealed letter in an
                // unfinished word falls through to the star branch below.
                if (answerInfos[i][j].revealed && revealedFlag)
                {
                    // With no halfStarWord the saved per-letter star flag is used; otherwise the
                    // whole word also counts as star if its index is in userStarIdx.
                    if(string.IsNullOrEmpty(m_CoreController.levelInfo.halfStarWord))
                    {
                        StartCoroutine(m_CoreController.RevealAnswerBox(answerBoxes[i][j], m_CoreController.recordInfo.revaealedWords[i][j].ToString(), j, false, answerInfos[i][j].isStar));    
                    }
                    else
                    {
                        var isStar = false;
                        if(answerInfos[i][j].isStar)
                        {
                            isStar = true;
                        }
                        else
                        {
                            for (int k = 0; k < m_CoreController.recordInfo.userStarIdx.Count; ++k)
                            {
                                if(i == m_CoreController.recordInfo.userStarIdx[k])
                                {
                                    isStar = true;
                                    break;
                                }
                            }
                        }
                        StartCoroutine(m_CoreController.RevealAnswerBox(answerBoxes[i][j], m_CoreController.recordInfo.revaealedWords[i][j].ToString(), j, false, isStar));
                    }
                    // Incremented once per box, so a fully revealed four-letter word adds 4.
                    m_CoreController.openWordsCount++;
                }
                else if (answerInfos[i][j].hinted)
                {
                    if (answerInfos[i][j].isStar)
                    {
                        answerBoxes[i][j].SetRevealedStarBottom();
                    }
                    m_CoreController.HintAnswerBox(answerBoxes[i][j], m_CoreController.recordInfo.hintWords[i][j].ToString(), false, answerInfos[i][j].isStar);
                }
                else if (answerInfos[i][j].isStar && !m_CoreController.recordInfo.isSolved)
                {
                    if (answerInfos[i][j].revealed)
                    {
                        answerBoxes[i][j].SetRevealedStarBottom();
                    }
                    else
                    {
                        answerBoxes[i][j].SetStarBottom();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Letters in the layout string with every '-' removed; "ab-c" gives 3.
    /// </summary>
    private int GetWordsLen(LevelInfo levelInfo)
    {
        string layout = levelInfo.layout;
        int answerWordsCount = layout.Replace("-", string.Empty).Length;

        return answerWordsCount;
    }

    /// <summary>
    /// Builds the transform array in allAnswerBoxes order so that index i in LayoutSquare matches
    /// box i.
    /// </summary>
    private void LayoutAnswerBoxes()
    {
        ArrayLayoutSegment spacingSegment = m_ArrayLayout.currSegment;

        RectTransform[] rts = new RectTransform[allAnswerBoxes.Count];
        for (int i = 0; i < allAnswerBoxes.Count; ++i)
        {
            rts[i] = allAnswerBoxes[i].transform as RectTransform;
        }

        // Each unit of mapOffset moves the grid by half a cell pitch on that axis.
        Vector2 offset = new Vector2(0, mapOffset.y * (m_ArrayLayout.cellSize.y + spacingSegment.spacing.y) / 2f);
        offset.x = mapOffset.x * (m_ArrayLayout.cellSize.x + spacingSegment.spacing.x) / 2f;
        LayoutSquare(m_AnswerContainer.transform as RectTransform, rts, allAnswerBoxes, m_ArrayLayout.cellSize, spacingSegment.spacing, offset);
    }

    public void LayoutSquare(RectTransform container, RectTransform[] transforms, List<AnswerBox> answerBoxList, Vector2 cellSize, Vector2 spacing = default(Vector2), Vector2 offset = default(Vector2))
    {
        Rect rect = container.rect;
        // Uses a square grid of the larger map side, so a non-square map is centred as if it were
        // square.
        var cellCount = (int)Mathf.Max(realMapSize.x, realMapSize.y);
        Vector2 bounds = CalcSquareLayoutBounds(new Vector2(cellCount, cellCount), cellSize, spacing);
        // Puts the grid's centre at the container's origin. Example: cellCount 3, cell 100,
        // spacing 10 gives bounds 320 and refPos (110, 110), so cell (0,0) lands at (-110, 110).
        Vector2 refPos = new Vector2((bounds.x - cellSize.x) / 2.0f, (bounds.y - cellSize.y) / 2.0f);
        refPos += offset;
        for (int i = 0; i < transforms.Length; i++)
        {
            Vector2 posMap = answerBoxList[i].mapCoords;
            // The row (mapCoords.y) moves right and the column (mapCoords.x) moves down, so a
            // direction-1 word runs down the screen; with the values above, col 2 row 0 lands at
            // (-110, -110).
            Vector2 pos = new Vector2(posMap.y * (cellSize.x + spacing.x) - refPos.x, refPos.y - posMap.x * (cellSize.y + spacing.y));

            transforms[i].localPosition = pos;
        }
    }

    /// <summary>
    /// n cells plus n-1 gaps: 3 cells of 100 with spacing 10 give 320.
    /// </summary>
    public Vector2 CalcSquareLayoutBounds(Vector2 mapSize, Vector2 cellSize, Vector2 spacing = default(Vector2))
    {
        float width = mapSize.x * (cellSize.x + spacing.x) - spacing.x;
        float height = mapSize.y * (cellSize.y + spacing.y) - spacing.y;

        return new Vector2(width, height);
    }

    public override void InitAnswerStyleSprites()
    {
    }
    #endregion interface

    private ArrayLayoutSegment GetArrayLayoutSegment(CharArrayType arrtype, Vector2 msize, int axis)
    {
        ArrayLayoutSegment segment = GetParamSegment(m_ArrayLayout.segments, msize, axis) as ArrayLayoutSegment;
        if (segment == null)
        {
            // Falls back to the first segment when nothing matches, which requires at least one
            // configured segment.
            segment = m_ArrayLayout.segments[0];
        }

        return segment;
    }

    private AnsBoxStyleSegment GetAnsBoxStyleSegment(Vector2 msize, int axis)
    {
        AnsBoxStyleSegment sg = GetParamSegment(m_AnswerCharStyle.segments, msize, axis) as AnsBoxStyleSegment;
        var defaultAnsBoxStyle = m_AnswerCharStyle.segments[0];
        if (sg == null)
        {
            sg = defaultAnsBoxStyle;
        }

        return sg;
    }

    /// <summary>
    /// Solves n*cell + (n-1)*spacing = bound for the reference axis. Example: refAxis 2, bound 850,
    /// spacing 10, 5 rows gives 860 / 5 - 10 = 162, and 5*162 + 4*10 = 850.
    /// </summary>
    public static Vector2 CalcQuareCellSize(int refAxis, Vector2 mapSize, Vector2 bounds, Vector2 spacing = default(Vector2))
    {
        Vector2 cellSize = Vector2.zero;
        if (refAxis == 2)
        {
            cellSize.y = (bounds.y + spacing.y) / mapSize.y - spacing.y;
            cellSize.x = cellSize.y;
        }
        else
        {
            cellSize.x = (bounds.x + spacing.x) / mapSize.x - spacing.x;
            cellSize.y = cellSize.x;
        }

        return cellSize;
    }

    private void GenerateAnswerLine(List<int> wordIndices)
    {
    }

    /// <summary>
    /// Sets vertical padding as a side effect: 140 when y &lt; 3, 80 for 3x3, 90 for 4x3, otherwise
    /// 0. It then returns the first exact x-y match, else the first with the same y, else the first
    /// with the same x, else null.
    /// </summary>
    private IParamSegment GetParamSegment(IParamSegment[] segments, Vector2 msize, int axis)
    {
        if (msize.y < 3)
        {
            m_ArrayLayout.padding.top = 140;
            m_ArrayLayout.padding.bottom = 140;
        }
        else if (msize.x == 3 && msize.y == 3)
        {
            m_ArrayLayout.padding.top = 80;
            m_ArrayLayout.padding.bottom = 80;
        }
        else if (msize.x == 4 && msize.y == 3)
        {
            m_ArrayLayout.padding.top = 90;
            m_ArrayLayout.padding.bottom = 90;
        }
        else
        {
            m_ArrayLayout.padding.top = 0;
            m_ArrayLayout.padding.bottom = 0;
        }

        IParamSegment sg = null;
        for (int i = 0; i < segments.Length; ++i)
        {
            IParamSegment segment = segments[i];
            Vector2 mapDef = ParseMapSize(segment.mapSize);
            if (mapDef.x == msize.x && mapDef.y == msize.y)
            {
                sg = segment;
                break;
            }
        }
        if (sg != null)
        {
            return sg;
        }
        // Checked only after no exact size match was found anywhere in the array.
        for (int i = 0; i < segments.Length; ++i)
        {
            IParamSegment segment = segments[i];
            Vector2 mapDef = ParseMapSize(segment.mapSize);
            if (mapDef.y == msize.y)
            {
                sg = segment;
                break;
            }
        }
        if (sg != null)
        {
            return sg;
        }
        for (int i = 0; i < segments.Length; ++i)
        {
            IParamSegment segment = segments[i];
            Vector2 mapDef = ParseMapSize(segment.mapSize);
            if (mapDef.x == msize.x)
            {
                sg = segment;
                break;
            }
        }
        return sg;
    }

    /// <summary>
    /// "5-4" gives (5, 4); a missing part stays -1, and a part int.TryParse cannot read becomes 0,
    /// so "7" gives (7, -1).
    /// </summary>
    private Vector2 ParseMapSize(string str)
    {
        string[] strs = str.Split('-');
        int x = -1;
        int y = -1;
        if (strs.Length > 0)
        {
            int.TryParse(strs[0], out x);
        }
        if (strs.Length > 1)
        {
            int.TryParse(strs[1], out y);
        }
        return new Vector2(x, y);
    }
    private ArrayLayoutSegment GetArrayLayoutSegment(Vector2 msize, int axis)
    {
        ArrayLayoutSegment segment = GetParamSegment(m_ArrayLayout.segments, msize, axis) as ArrayLayoutSegment;
        if (segment == null)
        {
            segment = m_ArrayLayout.segments[0];
        }

        return segment;
    }
    /// <summary>
    /// Wraps word wordIdx in an outline object centred on its boxes and moves the boxes under it
    /// with world positions kept; boxes sit directly under the returned object, which
    /// DestroyStarDashLines expects.
    /// </summary>
    public GameObject SetCrossWordPopUpWordsPath(int wordIdx, Sprite dashLine = null, Material mat = null, int depth = 1)
    {
        if (wordIdx >= answerBoxes.Count)
        {
            return null;
        }
        List<AnswerBox> answerBoxList = answerBoxes[wordIdx];
        ArrayLayoutSegment spacingSegment = m_ArrayLayout.currSegment;

        // The centre is the average of the letters' local positions.
        Vector3 centerPos = Vector3.zero;
        int charCount = answerBoxList.Count;
        for (int i = 0; i < answerBoxList.Count; ++i)
        {
            centerPos += answerBoxList[i].transform.localPosition;
        }
        centerPos /= charCount;
        int direction = m_CoreController.levelInfo.solutionInfo[wordIdx].direction;
        Vector2 size = new Vector2(30, 25);
        // Spans the letters along x plus a 30x25 margin: 4 letters of 100 with spacing 10 give 400
        // + 30 + 30 = 460 wide and 125 high.
        size += new Vector2(m_ArrayLayout.cellSize.x * charCount + m_ArrayLayout.currSegment.spacing.x * (charCount - 1), m_ArrayLayout.cellSize.y);

        GameObject go = new GameObject("Word" + wordIdx);
        go.transform.SetParent(m_AnswerContainer.transform, true);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.sizeDelta = size;
        rect.localPosition = centerPos;
        // Direction-1 words run vertically in LayoutSquare, so the horizontal outline is turned 90
        // degrees to match.
        if (direction == 1) rect.eulerAngles = new Vector3(0, 0, 90);

        if (dashLine != null)
        {
            Image image = go.AddComponent<Image>();
            image.sprite = dashLine;
        }
        else
        {
            // Without a sprite, draws the outline as a rounded rectangle with a LineRenderer,
            // using depth + 1 as the sorting layer value.
            LineRenderer line = go.AddComponent<LineRenderer>();
            line.useWorldSpace = false;
            RendererSorting render = go.AddComponent<RendererSorting>() as RendererSorting;
            render.SetLayer(depth + 1, "Default");
            line.sharedMaterial = mat;
            line.widthMultiplier = 0.04f;
            RoundedRectangle rrect = go.AddComponent<RoundedRectangle>() as RoundedRectangle;
            rrect.InitRoundedRect(Mathf.Abs(rect.sizeDelta.x), Mathf.Abs(rect.sizeDelta.y), 10, 2, line, true);
        }

        for (int i = 0; i < answerBoxList.Count; ++i)
        {
            answerBoxList[i].transform.SetParent(go.transform, true);
        }
        dashLineList.Add(go);
        return go;
    }

    /// <summary>
    /// Same centring and sizing as the sprite overload, but it copies a template and puts the boxes
    /// under the copy's first child, the layout DestroyDashLines expects.
    /// </summary>
    public GameObject SetCrossWordPopUpWordsPath(int wordIdx, GameObject dashLineGo)
    {
        if (wordIdx >= answerBoxes.Count)
        {
            return null;
        }
        List<AnswerBox> answerBoxList = answerBoxes[wordIdx];
        ArrayLayoutSegment spacingSegment = m_ArrayLayout.currSegment;

        Vector3 centerPos = Vector3.zero;
        int charCount = answerBoxList.Count;
        for (int i = 0; i < answerBoxList.Count; ++i)
        {
            centerPos += answerBoxList[i].transform.localPosition;
        }
        centerPos /= charCount;
        int direction = m_CoreController.levelInfo.solutionInfo[wordIdx].direction;
        Vector2 size = new Vector2(30, 25);
        size += new Vector2(m_ArrayLayout.cellSize.x * charCount + m_ArrayLayout.currSegment.spacing.x * (charCount - 1), m_ArrayLayout.cellSize.y);

        GameObject go = Instantiate(dashLineGo) as GameObject;
        go.name = "Word" + wordIdx;
        go.transform.SetParent(m_AnswerContainer.transform, true);
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.sizeDelta = size;
        rect.localPosition = centerPos;
        if (direction == 1) rect.eulerAngles = new Vector3(0, 0, 90);

        Transform lineTrans = go.transform.GetChild(0);
        for (int i = 0; i < answerBoxList.Count; ++i)
        {
            answerBoxList[i].transform.SetParent(lineTrans, true);
        }
        dashLineList.Add(go);
        return go;
    }

    /// <summary>
    /// Each pass handles dashLineList[0] and removes it, so the loop ends when the list is empty.
    /// </summary>
    public void DestroyDashLines()
    {
        while (dashLineList.Count > 0)
        {
            Transform lineTrans = dashLineList[0].transform.GetChild(0);
            // SetParent detaches the child at once, so childCount drops and GetChild(0) moves to
            // the next box.
            while (lineTrans.childCount > 0)
            {
                lineTrans.GetChild(0).SetParent(m_AnswerContainer.transform, true);
            }
            dashLineList.RemoveAt(0);
            if (lineTrans.GetComponent<GraphicRaycaster>() != null)
            {
                Destroy(lineTrans.GetComponent<GraphicRaycaster>());
            }
            if (lineTrans.GetComponent<Canvas>() != null)
            {
                Destroy(lineTrans.GetComponent<Canvas>());
            }
            // Destroys the outline root immediately, after its boxes have been moved back to the
            // container.
            DestroyImmediate(lineTrans.parent.gameObject);
        }
    }

    /// <summary>
    /// Same as DestroyDashLines, but reads boxes straight from each outline object rather than its
    /// first child.
    /// </summary>
    public void DestroyStarDashLines()
    {
        while (dashLineList.Count > 0)
        {
            Transform lineTrans = dashLineList[0].transform;
            while (lineTrans.childCount > 0)
            {
                lineTrans.GetChild(0).SetParent(m_AnswerContainer.transform, true);
            }
            dashLineList.RemoveAt(0);
            if (lineTrans.GetComponent<GraphicRaycaster>() != null)
            {
                Destroy(lineTrans.GetComponent<GraphicRaycaster>());
            }
            if (lineTrans.GetComponent<Canvas>() != null)
            {
                Destroy(lineTrans.GetComponent<Canvas>());
            }
            DestroyImmediate(lineTrans.gameObject);
        }
    }
}
