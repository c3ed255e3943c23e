/*
 * Runs the letter-wheel word puzzle. InitLevel parses a level, picks the normal or crossword
 * answer layout, restores the saved progress record and builds a one-row letter map plus per-cell
 * answer infos; InitAnswer and InitCharacters then build the answer boxes and place the letter
 * buttons on a circle. Presses and drags over the buttons build an ordered path whose letters form
 * pressedString. Update polls for release, and OnFinishSelect passes the word to
 * GetRightAnswerIndex, which classifies it and may already write it into the record. The result
 * starts OnRightAnswer or OnErrorAnswer, coroutines that animate boxes, pay star and golden-letter
 * coins, save the record string and raise level-up when every answer is revealed. The interactable
 * flag, canSwipeChar and isMoving gate input between these steps, and a tutorial demo replays
 * solution paths with a guide hand and limits which word counts as right.
 */
using RalbeVex.Public;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using SYVORIX.UIFrame;

using SimpleJSON;
using RalbeVex.Utils;

/// <summary>
/// Input reaches this component only while IsInteractable is true. The interactable setter also
/// drives a CanvasGroup on this object, so setting it false stops pointer events to every child
/// button until it is set back.
/// </summary>
public class CoreController : MonoBehaviour
{
    #region  inspector
    /// <summary>
    /// When true, a hint that fills the last missing letter of a word (in crossword mode, also when
    /// every later cell is already hinted or revealed) starts OnRightAnswer for that word as a
    /// hint-driven answer; when false, the hinted letter is shown and the word stays open.
    /// </summary>
    [SerializeField]
    bool m_UseHintAutoShowAnswer = false;

    #region members
    /// <summary>
    /// Read-only view of m_LayoutParams; like the rest of this class, callers index it by mapSize -
    /// 1.
    /// </summary>
    public LayoutParam[] layoutParams {
        get {
            return m_LayoutParams;
        }
    }
    public TweenParam tweenParam
    {
        get
        {
            return m_TweenParam;
        }
    }
    [SerializeField]
    CharButtonPool m_CharButtonPool;
    /// <summary>
    /// Parent under which the transparent clickShader images are created for wheels larger than six
    /// letters.
    /// </summary>
    [SerializeField]
    GameObject m_CharContainer;
    public GameObject charContainer{
        get{
            return m_CharContainer;
        }
    }
    /// <summary>
    /// Parent of the active letter buttons. InitCharacters shifts its anchored position per map
    /// size before the buttons are placed at circle positions relative to it.
    /// </summary>
    [SerializeField]
    GameObject m_CharPosition;
    /// <summary>
    /// Temporary and shared parent: LayoutCharButtons passes reused buttons through it, fall tweens
    /// run under it, and the tutorial guide hand is attached to it.
    /// </summary>
    [SerializeField]
    Transform m_AnimLayer;
    [SerializeField]
    Transform m_AnswerAnimLayer;
    [SerializeField]
    GameObject m_GuideHandPrefab;
    /// <summary>
    /// Background behind the pressed word. OnFinishSelect resets it to the normal color on every
    /// frame of a drag and tints it by answer style on release.
    /// </summary>
    [SerializeField]
    Image m_AnswerStrBg;
    /// <summary>
    /// Only the first sprite is used, and only for 7-letter wheels, as the hit-test shape of the
    /// clickShader object.
    /// </summary>
    [SerializeField]
    Sprite[] clickShaders = null;

    public Color goldLetterTextColor = Color.white;
    [SerializeField]
    Vector2 m_CharBoxSize = new Vector2(850, 850);

    /// <summary>
    /// One entry per map size from 1 to 7, read at index mapSize - 1, so a 4-letter wheel uses the
    /// "4-4" entry with a 196 x 196 button size. The default entries carry no sprites and a zero
    /// clickDeviation, so the serialized values decide those.
    /// </summary>
    [SerializeField]
    LayoutParam[] m_LayoutParams =
    {
        new LayoutParam ("1-1", new Vector2(10, 10)),
        new LayoutParam ("2-2", new Vector2(416, 416)),
        new LayoutParam ("3-3", new Vector2(272, 272)),
        new LayoutParam ("4-4", new Vector2(196, 196)),
        new LayoutParam ("5-5", new Vector2(158, 158)),
        new LayoutParam ("6-6", new Vector2(126, 126)),
        new LayoutParam ("7-7", new Vector2(110, 110)),
    };
    [SerializeField]
    private int m_MaxAnswerBoxLength = 980;

    [SerializeField]
    GameObject m_ShuffleBtn;
    [SerializeField]
    GameObject m_HintBtn;
    [SerializeField]
    GameObject m_HideWordsBtn;
    /// <summary>
    /// Line drawn through the pressed buttons: OnBtnClick appends a button, OnBtnCancle drops the
    /// last one when the drag backs up, and OnBtnOut ends the line with a style code.
    /// </summary>
    [SerializeField]
    BezierPathGraphic m_PointLine;
    [SerializeField]
    RendererSorting m_MeshLineRenderer;
    [SerializeField]
    AnimationCurve m_CharContainerEnterAnim;

    /// <summary>
    /// Per-level style handed to every CharButton.Init; InitSprites fills its two sprites, and
    /// fontSize is set from fontSizes before each Init.
    /// </summary>
    [SerializeField]
    CharStyle m_CharStyle = new CharStyle();
    [SerializeField]
    TweenParam m_TweenParam = new TweenParam();
    [SerializeField]
    AnimParam m_AnimParam = new AnimParam();

    /// <summary>
    /// Gates the collection word handling: the hint path only sets the collection press word, and
    /// OnRightAnswer only calls DoPopCollectionDialog, while this is true.
    /// </summary>
    [SerializeField]
    private bool m_IsShowCollection = true;
    /// <summary>
    /// Threshold level for extra-word checks in GetRightAnswerIndex. On an unsolved level at or
    /// above it, outside Master mode, an unmatched valid word becomes an extra word or a length
    /// error instead of a plain error.
    /// </summary>
    public int m_ExtraShowLevel = 11;

    /// <summary>
    /// Background tints for the pressed word: normal while dragging, right for a new answer, repeat
    /// for an already found answer or extra word, error for invalid or wrong-length words, extra
    /// for a newly found extra word.
    /// </summary>
    [SerializeField]
    private Color m_AnsNormalColor = Color.white;
    [SerializeField]
    private Color m_AnsRightColor = Color.white;
    [SerializeField]
    private Color m_AnsErrorColor = Color.white;
    [SerializeField]
    private Color m_AnsRepeatColor = Color.white;
    [SerializeField]
    private Color m_AnsExtraColor = Color.white;

    #endregion
    #region events
    // 撩消按键按下时的声音调用
    [NonSerialized]
    public Action<int> CharPressedSoundAction;
    // 拼词正确时的声音调用
    [NonSerialized]
    public Action<int, bool> WordRightSoundAction;
    // 拼词重复时的声音调用
    [NonSerialized]
    public Action<int> WordRepeatSoundAction;
    // 拼词错误时的声音调用
    [NonSerialized]
    public Action<int> WordErrorSoundAction;
    // 获得金币时的动画播放
    [NonSerialized]
    public Action<Transform, int, int, bool> onStarRewardAction;
    // 关卡拼字期间退出
    [NonSerialized]
    public Action<bool> onBackInterfaceAction;

    [System.NonSerialized]
    public UnityEvent onStuck = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onCharClickOver = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onCharClick = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onPressLengthError = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onPressRevealedAns = new UnityEvent();
    /// <summary>
    /// Raised with the delay before the level-up flow: 0.7 seconds after a normal win, 2.2 when a
    /// star reward was paid, 0 after SkipCourseLevel.
    /// </summary>
    [System.NonSerialized]
    public LevelUpEvent onLevelUp = new LevelUpEvent();
    [System.NonSerialized]
    public UnityEvent onPressedStrChanged = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onPressedStrDisAble = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onFindHideWordRepeat = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onFindHideWord = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onExtraLenghtError = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onShowEncouragement = new UnityEvent();
    /// <summary>
    /// Raised after the letter-reveal delay of a word's last letter, with the word index.
    /// </summary>
    [System.NonSerialized]
    public WordRevealedEvent onWordRevealed = new WordRevealedEvent();
    /// <summary>
    /// Raised per letter with the word index, the letter index and whether it is a golden-letter
    /// reveal.
    /// </summary>
    [System.NonSerialized]
    public LetterRevealedEvent onLetterRevealed = new LetterRevealedEvent();
    #endregion
    #endregion

    #region delegates
    /// <summary>
    /// UnityEvent subclasses that fix the payload types: the level-up delay, a revealed word index,
    /// and (word, letter, golden) for a letter.
    /// </summary>
    public class LevelUpEvent : UnityEvent<float> { }
    public class WordRevealedEvent : UnityEvent<int> { }
    public class LetterRevealedEvent : UnityEvent<int, int, bool> { }
    #endregion

    #region vars
    /// <summary>
    /// Mode the level runs in. InitLevel sets it and ReDefineGameMode may switch Normal and Crossy
    /// to match the level's type, so it is only reliable after InitLevel.
    /// </summary>
    [NonSerialized]
    public GameMode gameMode = GameMode.Normal;

    /// <summary>
    /// Cleared while OnRightAnswer handles a word and set again when it finishes, so no new drag
    /// can start in between.
    /// </summary>
    bool canSwipeChar = true;
    private string lastPressWord = string.Empty;
    private int wordRepeat = 1;
    private int clickCount = 0;
    /// <summary>
    /// Streak counters read and reset by SetPopUpObj to decide on the encouragement popup.
    /// </summary>
    private int pressRightCount = 0;
    private int pressErrorCount = 0;
    private int pressLenghtCount = 0;
    /// <summary>
    /// Last repeated word and how many times in a row it was repeated; IsShowPressRevealedAnsHint
    /// keeps these, and OnRightAnswer reads the count.
    /// </summary>
    private string priorPressStr = string.Empty;
    private int pressRevealedAnsCount = 0;
    /// <summary>
    /// Map size of the buttons currently taken from the pool. -1 makes the first LayoutCharButtons
    /// call fetch buttons, and an equal size lets later levels reuse the same buttons.
    /// </summary>
    private int lastMapSize = -1;
    /// <summary>
    /// Ordered drag path. Positions are (row, column) into map, which has a single row, so x is 0
    /// and y is the button's column.
    /// </summary>
    private List<CharVector2> pressedButtons = new List<CharVector2>();
    /// <summary>
    /// (-1, -1) means nothing is pressed. currPressedButtonPos is the end of the path and
    /// lastPressedButtonPos the step before it, which OnCharBtnPointerEnter treats as the backtrack
    /// target.
    /// </summary>
    private CharVector2 currPressedButtonPos = new CharVector2(-1, -1);
    private CharVector2 lastPressedButtonPos = new CharVector2(-1, -1);
    /// <summary>
    /// True from the first press until SetPopUpObj ends the drag; OnFinishSelect only evaluates
    /// while it is set.
    /// </summary>
    private bool isMoving = false;
    /// <summary>
    /// Circle positions by slot index, rebuilt by SetCharPosition; after layout, slot i holds
    /// allCharButtons[i].
    /// </summary>
    private List<Vector3> allCharPotion = new List<Vector3>();
    private List<Vector3> upperCharPotion = new List<Vector3>();
    /// <summary>
    /// Rebuilt on every LevelWords read: entry 0 holds the recorded answers and entry 1 the extra
    /// words.
    /// </summary>
    private List<List<string>> levelWords = new List<List<string>>();
    private Coroutine enterAnimCoroutine = null;
    /// <summary>
    /// Extra words found for this level, reloaded by ResetExtraList and appended to by
    /// OnErrorAnswer.
    /// </summary>
    private List<string> curLevelExtraList = new List<string>();
    [System.NonSerialized]
    public List<AnswerBox> answerBoxList = new List<AnswerBox>();
    
    private bool m_isTutorialLevel = false;
    /// <summary>
    /// Set by LoadRecordInfo to the opposite of the record's solved flag; it gates golden-letter
    /// saving, extra-word classification and where the extra list is read from.
    /// </summary>
    [System.NonSerialized]
    public bool isNewLevel;
    /// <summary>
    /// Counts every release evaluated by OnFinishSelect; InitLevel resets it to 0.
    /// </summary>
    [System.NonSerialized]
    public int TryPressCount = 0;
    [System.NonSerialized]
    public bool HasReward = false;
    /// <summary>
    /// Set once the crossword check for a second word completed through shared cells has run, so
    /// the nested OnRightAnswer it starts does not check again. OnFinishSelect and the
    /// auto-finishing hint clear it.
    /// </summary>
    private bool hasCheckedRepeat = false;
    /// <summary>
    /// -1 while no golden letter has been earned on this level, otherwise the answer index that
    /// earned it; persisted by SetGoldLetterIdx.
    /// </summary>
    private int m_GoldenLetterIdx = -1;

    private List<int> m_StarSpecAnsIndex = new List<int>();
    /// <summary>
    /// Tutorial gate for IsRightStep: PlayGestureAnim sets it, and DoRightStepOnTutorial clears it
    /// after a right word.
    /// </summary>
    private bool RightStepUnlocked = true;
    /// <summary>
    /// Levels parsed from the tutorial_levels game parameter in Start; OnFinishSelect uses them
    /// only for tutorial tracking events.
    /// </summary>
    private List<int> tutorialLevels = new List<int>();

    /// <summary>
    /// Prefix of the hierarchy path that CanGetStarWord builds to the star word's answer boxes.
    /// </summary>
    const string starWordPath = "Core/AnswerShowArea/AnswerContainerBg/NormalAnswerContainer/";
    /// <summary>
    /// Sprite saved by SetStarWordBg and put back by BackStarWordBg.
    /// </summary>
    private Sprite starBgSprite = null;

    /// <summary>
    /// 关卡地图
    /// </summary>
    private char[,] map;

    /// <summary>
    /// 关卡信息
    /// </summary>
    LevelInfo _levelInfo;
    /// <summary>
    /// 关卡ID
    /// </summary>
    int _level;

    /// <summary>
    /// 点击键盘字母对象
    /// </summary>
    private CharButton[] allCharButtons;

    /// <summary>
    /// 已经完成的答案区的格式初始化
    /// </summary>
    bool _answerInited = false;

    /// <summary>
    /// Letters of the current path, refreshed by DisplayPressedText. It keeps the last word after
    /// release until the next change or InitLevel, which is why code after release can still read
    /// it.
    /// </summary>
    private string _pressedString = string.Empty;

    /// <summary>
    /// 通过使用hint显示出的正确答案
    /// </summary>
    [System.NonSerialized]
    public bool UseHintOnRightWord = false;
    /// <summary>
    /// Progress of the current level: per-word hint counts, hint spellings, recorded answers and
    /// flags. LoadRecordInfo creates it and SaveRecordInfo writes it back.
    /// </summary>
    private RecordInfo m_recordInfo;
    /// <summary>
    /// Set when the stored record started with "g"; SaveRecordInfo then writes that first character
    /// back, and OnWinSaveRecordInfo clears it.
    /// </summary>
    private bool saveAsNormal = false;
    /// <summary>
    /// Per-word tokens read from the stored record, in word order, before ParseRevealedInfo and
    /// ParseHintedInfo turn them into the m_recordInfo arrays.
    /// </summary>
    private List<string> hintedRecord = new List<string>();
    private List<string> revealedRecord = new List<string>();
    #endregion

    #region properties
    /// <summary>
    /// Parses the comma list into tutorialLevels. Empty items are skipped and an item that fails to
    /// parse is added as 0, so "3,5" gives [3, 5] and "3,x" gives [3, 0].
    /// </summary>
    private void Start()
    {
        string strs = AY_Data.GetString("gameparams", "tutorial_levels", ParamsUtils.GetDefault<string>("tutorial_levels"));
        string[] levelarr = strs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string text in levelarr)
        {
            int levelvalue;
            int.TryParse(text, out levelvalue);
            tutorialLevels.Add(levelvalue);
        }
    }
    public bool isTutorialLevel
    {
        get
        {
            return m_isTutorialLevel;
        }
        set
        {
            m_isTutorialLevel = value;
        }
    }
    private AnswerWordsMgr answerWordsMgr
    {
        get
        {
            return GameApp.answerWordsMgr;
        }
    }
    /// <summary>
    /// Rebuilds levelWords through SetAllLevelWords on every read, so the returned list reflects
    /// the record at the moment of the call.
    /// </summary>
    public List<List<string>> LevelWords
    {
        get
        {
            SetAllLevelWords();
            return levelWords;
        }
    }
    public List<string> CurLevelExtraList
    {
        get
        {
            return curLevelExtraList;
        }
    }
    public List<int> starSpecAnsIndex
    {
        get
        {
            return m_StarSpecAnsIndex;
        }
    }

    /// <summary>
    /// These views read from m_layoutAnswerGroup, which InitLevel assigns, so they are only valid
    /// after InitLevel has run.
    /// </summary>
    private List<List<LayoutAnswerGroupBase.AnswerInfo>> answerInfos
    {
        get
        {
            return m_layoutAnswerGroup.answerInfos;
        }
    }
    private List<List<AnswerBox>> answerBoxes
    {
        get
        {
            return m_layoutAnswerGroup.answerBoxes;
        }
    }
    private List<AnswerBox> allAnswerBoxes
    {
        get
        {
            return m_layoutAnswerGroup.allAnswerBoxes;
        }
    }
    private List<List<LayoutAnswerGroupBase.AnswerInfo>> allAnswerInfos
    {
        get
        {
            return m_layoutAnswerGroup.allAnswerInfos;
        }
    }
    /// <summary>
    /// Unlike the views above, answerLines and answerCloumns come from the normal layout group
    /// whatever the mode.
    /// </summary>
    private List<GameObject> answerLines
    {
        get
        {
            return m_normallayoutAnswerGroup.answerLines;
        }
    }
    private List<GameObject> answerCloumns
    {
        get
        {
            return m_normallayoutAnswerGroup.answerCloumns;
        }
    }

    private GameObject answerContainer
    {
        get
        {
            return m_layoutAnswerGroup.answerContainer;
        }
    }
    [SerializeField]
    LayoutNormalAnswerGroup m_normallayoutAnswerGroup;
    [SerializeField]
    LayoutCrossyAnswerGroup m_crossylayoutAnswerGroup;
    /// <summary>
    /// Active layout: the normal group unless the level is a crossword. InitLevel chooses it after
    /// the mode has been corrected to the level's type.
    /// </summary>
    LayoutAnswerGroupBase m_layoutAnswerGroup;
    public Transform answerAnimLayer
    {
        get 
        {
            return m_AnswerAnimLayer;
        }
    }
    #endregion
    #region methods
    #region Common

    /// <summary>
    /// Yields frameCount frames, then calls fuc. With frameCount 1 it runs on the next frame; with
    /// 0 or less it runs inside the StartCoroutine call itself.
    /// </summary>
    IEnumerator ToWaitForFramesDo(int frameCount, System.Action fuc)
    {
        while (frameCount-- > 0)
        {
            yield return null;
        }
        fuc();
    }
    void WaitForFramesDo(int frameCount = 1, System.Action fuc = null)
    {
        StartCoroutine(ToWaitForFramesDo(frameCount, fuc));
    }
    /// <summary>
    /// Calls fuc after the given seconds of scaled time, since WaitForSeconds follows
    /// Time.timeScale.
    /// </summary>
    IEnumerator ToWaitForSecondsDo(float seconds, System.Action fuc)
    {
        yield return new WaitForSeconds(seconds);
        fuc();
    }
    void WaitForSecondsDo(float seconds = 1, System.Action fuc = null)
    {
        StartCoroutine(ToWaitForSecondsDo(seconds, fuc));
    }

    #endregion
    /// <summary>
    /// Release is detected by polling Input.GetMouseButtonUp here rather than by a button event, so
    /// a drag also ends when the pointer is released away from the buttons.
    /// </summary>
    void Update()
    {
        OnFinishSelect();
    }
    /// <summary>
    /// On losing focus a mouse-up may never be seen, so one frame later the current drag is
    /// evaluated as if released.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            WaitForFramesDo(1, () => { OnFinishSelect(true); });
        }
    }
    /// <summary>
    /// Copies the map size's normal and pressed sprites into the char style, for example the "3-3"
    /// entry for a 3-letter wheel, then lets the answer group load its own sprites.
    /// </summary>
    void InitSprites(int mapSize)
    {
        LayoutParam param = m_LayoutParams[mapSize - 1];
        m_CharStyle.background = param.charNormal;
        m_CharStyle.pressedBackground = param.charSelected;

        m_layoutAnswerGroup.InitAnswerStyleSprites();
    }
    #region init common
    /// <summary>
    /// Names each pooled button "0" plus its index ("00", "01", ...), so the name reads as row 0
    /// and a column, which FindCharBtn(x, y) rebuilds by joining x and y. A press on either area
    /// starts a drag and entering the hover area extends it. This must run before LayoutCharButtons
    /// looks buttons up by name.
    /// </summary>
    public void Init()
    {
        // on character disable
        P_PoolHelper.InitPool(m_CharButtonPool, 7);
        for (int i = 0; i < m_CharButtonPool.Count; i++)
        {
            CharButton cb = m_CharButtonPool.Pool[i].GetComponent<CharButton>();
            string n = 0 + i.ToString();
            cb.name = n;
            cb.HoverArea.name = n;
            cb.ClickArea.name = n;

            CharButton cbbb = m_CharButtonPool.Pool[i].GetComponent<CharButton>();
            cbbb.ClickArea.Add(OnCharBtnClick, cb.name, P_EventType.OnDown);
            cbbb.HoverArea.Add(OnCharBtnClick, cb.name, P_EventType.OnDown);
            cbbb.HoverArea.Add(OnCharBtnPointerEnter, cb.name, P_EventType.OnEnter);
        }
    }
    #endregion

    #region  SetCharMofen

    public void SetMeshLineDepth(int sortingLayer,string layerName = "Default")
    {
        m_MeshLineRenderer.SetLayer(sortingLayer,layerName);
    }
    public void SetMeshLintToDefault()
    {
        m_MeshLineRenderer.SetLayerToDefault();
    }

    #endregion

    /// <summary>
    /// Tweens every button's local scale to zero.
    /// </summary>
    public void PlayCharExitAnim()
    {
        for (int i = 0; i < allCharButtons.Length; ++i)
        {
            RectTweenHelper.Tween(allCharButtons[i].GetComponent<RectTransform>(), Vector2.zero, RectTweenType.LocalScale, -1, AY_Tween.EaseType.linear, -1);
        }
    }

    /// <summary>
    /// Shuffles the wheel. First a random single cycle is built: slot 0 is taken out, each step
    /// jumps from the last chosen slot to a random remaining one, and 0 is put back for the final
    /// step, so with two or more buttons every button lands in a different slot. For three buttons,
    /// the draws 2, 1, 0 give 0→2, 2→1, 1→0.
    /// </summary>
    public IEnumerator ResetCharPosCor(float time = 0.2f, bool useClickMask = false, bool isShuffleClick = false)
    {
        int[] repeatIndex = new int[allCharButtons.Length];
        List<int> positionIndex = new List<int>();
        int randomIndex = 0;
        CharButton[] ResetCharButton = new CharButton[allCharButtons.Length];
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            positionIndex.Add(i);
        }
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            if (i == 0)
                positionIndex.Remove(0);
            if (i == allCharButtons.Length - 1)
                positionIndex.Add(0);
            int ind = UnityEngine.Random.Range(0, positionIndex.Count);
            repeatIndex[randomIndex] = positionIndex[ind];
            randomIndex = positionIndex[ind];
            positionIndex.Remove(positionIndex[ind]);
        }

        // Buttons straighten, shrink into the center over time, then fly to their new slots.
        // ResetCharButton records them by slot for ShuffleCanClick.
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            allCharButtons[i].TweenOnRevertAngle(0.1f);
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            allCharButtons[i].TweenOnMoveTo(Vector3.zero, time);
        }
        yield return new WaitForSeconds(time);

        for (int i = 0; i < allCharButtons.Length; i++)
        {
            ResetCharButton[repeatIndex[i]] = allCharButtons[i];
            allCharButtons[i].TweenOnMoveTo(allCharPotion[repeatIndex[i]], time);
        }
        // Both branches wait time in total; the non-shuffle branch splits it into two halves.
        if (isShuffleClick)
            yield return new WaitForSeconds(time);
        else
        {
            yield return new WaitForSeconds(time * 0.5f);
            yield return new WaitForSeconds(time * 0.5f);
        }

        // Spin direction by array position. For 7 letters, button 0 gets 0 and the rest alternate
        // +1 and -1. For other sizes they alternate and the second half is flipped, so 5 letters
        // give +1, -1, -1, +1, -1. Shuffle calls pass false as SevenTweenOnInit's extra argument.
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            if (_levelInfo.mapSize == 7)
            {
                int direction = 0;
                if (i != 0)
                {
                    if ((i % 2) == 0)
                        direction = 1;
                    else
                        direction = -1;
                }
                if (isShuffleClick)
                    allCharButtons[i].SevenTweenOnInit(direction, false);
                else
                    allCharButtons[i].SevenTweenOnInit(direction);
            }
            else if (_levelInfo.mapSize == 6)
            {
                int direction = 0;
                if ((i % 2) == 0)
                    direction = 1;
                else
                    direction = -1;
                if (i >= (_levelInfo.mapSize / 2))
                {
                    direction *= -1;
                }
                if (isShuffleClick)
                    allCharButtons[i].SevenTweenOnInit(direction, false);
                else
                    allCharButtons[i].SevenTweenOnInit(direction);
            }
            else
            {
                int direction = 0;
                if ((i % 2) == 0)
                    direction = 1;
                else
                    direction = -1;
                if (i >= (_levelInfo.mapSize / 2))
                {
                    direction *= -1;
                }
                if (isShuffleClick)
                    allCharButtons[i].SevenTweenOnInit(direction, false);
                else
                    allCharButtons[i].SevenTweenOnInit(direction);
            }
        }
        yield return new WaitForSeconds(time);
        // The array is replaced by the slot order only at this point, so the direction pattern
        // above still follows the old order.
        ShuffleCanClick(ResetCharButton);
        // For 7-letter wheels with useClickMask, a further transparent clickShader image is added.
        // Its zero color alpha hides it, and alphaHitTestMinimumThreshold 0.5 makes it take
        // raycasts only where the sprite's own alpha is at least 0.5.
        if (useClickMask && _levelInfo.mapSize > 6)
        {
            GameObject newClickShader = new GameObject("clickShader");
            newClickShader.transform.SetParent(m_CharContainer.transform);
            newClickShader.transform.localScale = Vector3.one;
            Image img = newClickShader.AddComponent<Image>();
            if (_levelInfo.mapSize == 7)
            {
                newClickShader.transform.localPosition = new Vector3(0, -10, 0);
                img.sprite = clickShaders[0];
            }

            img.color = new Color(1, 1, 1, 0);
            img.alphaHitTestMinimumThreshold = 0.5f;
            img.SetNativeSize();
        }
        // Input comes back only after the whole shuffle sequence has finished.
        interactable = true;
    }

    /// <summary>
    /// Adopts the slot-ordered array and makes the shuffle button take clicks again.
    /// </summary>
    private void ShuffleCanClick(CharButton[] resetChar)
    {
        allCharButtons = resetChar;
        m_ShuffleBtn.GetComponent<Image>().raycastTarget = true;
    }
    #region Press

    /// <summary>
    /// Starts a drag on the button named pos. While a drag is active it does nothing, so only the
    /// first button of a path comes through here; later buttons arrive through
    /// OnCharBtnPointerEnter. pos[0] is the row and pos[1] the column, each one digit.
    /// </summary>
    public void OnCharBtnClick(string pos)
    {
        if (!IsInteractable())
            return;

        if (!canSwipeChar || isMoving)
        {
            return;
        }

        if (currPressedButtonPos.x == -1 && currPressedButtonPos.y == -1)
        {
            onCharClick.Invoke();

            // The first press cancels the running tutorial demo and its guide line.
            if (m_isTutorialLevel)
            {
                StopSimulatePlay();
            }
            m_PointLine.DestoryTutorialLine(false);
            isMoving = true;
            // The click sound index is the position in the path, 0 for the first letter.
            AudioOnCBClicks(0);
            FindCharBtn(pos).OnEffectivePress();

            int x = int.Parse(pos[0].ToString());
            int y = int.Parse(pos[1].ToString());
            m_PointLine.OnBtnClick(FindCharBtn(x, y).gameObject);
            currPressedButtonPos = new CharVector2(x, y);
            pressedButtons.Add(new CharVector2(x, y));
            DisplayPressedText();
        }
    }
    /// <summary>
    /// Extends or trims the path while the pointer moves over buttons. Moving back onto the step
    /// before the last pops the last letter: for path 00, 01, 02, entering 01 removes 02 and leaves
    /// 01 as the end with 00 before it. Other buttons already in the path are ignored, and a new
    /// button is appended.
    /// </summary>
    void OnCharBtnPointerEnter(string pos)
    {
        if (!IsInteractable())
            return;

        if (!canSwipeChar)
        {
            return;
        }

        if (isMoving) //在按压中
        {
            if (currPressedButtonPos.x != -1 || currPressedButtonPos.y != -1) //上个按键没有结束
            {
                CharButton clickedBtn = FindCharBtn(pos);
                int x = int.Parse(pos[0].ToString());
                int y = int.Parse(pos[1].ToString());
                bool toPress = true;
                if (x == lastPressedButtonPos.x && y == lastPressedButtonPos.y)
                {
                    toPress = false;
                    // A one-letter path has no earlier step to return to, so nothing is removed.
                    if (pressedButtons.Count > 1)
                    {
                        AudioOnCBClicks(pressedButtons.Count - 2);
                        string posLast = pressedButtons[pressedButtons.Count - 1].x.ToString() + pressedButtons[pressedButtons.Count - 1].y.ToString();
                        FindCharBtn(posLast).OnCancelPress(false);
                        pressedButtons.RemoveAt(pressedButtons.Count - 1);
                        currPressedButtonPos = pressedButtons[pressedButtons.Count - 1];
                        if (pressedButtons.Count > 1)
                        {
                            lastPressedButtonPos = pressedButtons[pressedButtons.Count - 2];
                        }
                        else
                        {
                            lastPressedButtonPos = new CharVector2(-1, -1);
                        }
                        m_PointLine.OnBtnCancle();
                        DisplayPressedText();
                    }
                    return;
                }
                else
                {
                    toPress = !IsPressed(x, y);
                }

                if (toPress)
                {
                    AudioOnCBClicks(pressedButtons.Count);
                    lastPressedButtonPos = currPressedButtonPos;
                    currPressedButtonPos = new CharVector2(x, y);

                    pressedButtons.Add(new CharVector2(x, y));

                    CharButton btn = FindCharBtn(x, y);

                    m_PointLine.OnBtnClick(btn.gameObject);
                    clickedBtn.OnEffectivePress();
                    onCharClick.Invoke();
                    DisplayPressedText();
                }
            }
        }
        else //还没按
        {
            // When the pointer enters with the button held but no drag yet, the drag starts here,
            // so a press that began off the buttons still counts.
            if (Input.GetMouseButton(0))
            {
                OnCharBtnClick(pos);
            }
        }
    }

    /// <summary>
    /// Linear search by name; returns null when no current button has that name.
    /// </summary>
    CharButton FindCharBtn(string pos)
    {
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            if (allCharButtons[i].name == pos)
            {
                return allCharButtons[i];
            }
        }
        return null;
    }
    public CharButton FindCharBtn(int x, int y)
    {
        string pos = x.ToString() + y.ToString();
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            if (allCharButtons[i].name == pos)
            {
                return allCharButtons[i];
            }
        }
        return null;
    }

    bool ifNear(int a, int b)
    {
        return (Mathf.Abs(a - b) <= 1);
    }

    /// <summary>
    /// Searches the path from its end. A button appears at most once, since OnCharBtnPointerEnter
    /// only appends unpressed buttons.
    /// </summary>
    bool IsPressed(int x, int y)
    {
        for (int i = pressedButtons.Count - 1; i >= 0; i--)
        {
            if (pressedButtons[i].x == x && pressedButtons[i].y == y)
            {
                return true;
            }
        }
        return false;
    }
    public void SetRightStepUnlocked(bool value = true)
    {
        RightStepUnlocked = value;
    }
    /// <summary>
    /// Outside a tutorial any matching word counts. On an unsolved tutorial level with the tutorial
    /// active, only the word the demo is showing (gestureStr) counts, and only while
    /// RightStepUnlocked is set.
    /// </summary>
    private bool IsRightStep()
    {
        if (IsTutorialLevel(_level) && m_isTutorialLevel)
        {
            return pressedString == gestureStr && RightStepUnlocked;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Runs each frame from Update and acts only during a drag. On release it classifies the word,
    /// returns the pressed buttons with the style's tween, updates the repeat counter and then
    /// starts the right or error coroutine. IsShowPressRevealedAnsHint must come before
    /// OnRightAnswer starts, because the coroutine runs synchronously up to its first yield and its
    /// repeat branch reads pressRevealedAnsCount at once.
    /// </summary>
    public void OnFinishSelect(bool ignoreInput = false)
    {
        if (isMoving && canSwipeChar)
        {
            if (Input.GetMouseButtonUp(0) || ignoreInput)
            {
                TryPressCount++;
                hasCheckedRepeat = false;
                // Input stays off until the started coroutine turns it back on.
                interactable = false;

                int answerStyle = 0;
                int answerIndex = -1;
                // This call may already write the word into the record and the answer cells.
                answerIndex = GetRightAnswerIndex(pressedString, ref answerStyle);
                // Tutorial tracking fires only for levels listed in tutorialLevels and only for
                // answer indices 0 and 1.
                if (tutorialLevels.IndexOf(GameApp.player.SelectedLevel) > -1)
                {
                    if (answerIndex == 0)
                    {
                        AY_GTA.TrackeventTutorialView("howtoplay_2", string.Empty);
                    }
                    else if (answerIndex == 1)
                    {
                        AY_GTA.TrackeventTutorialView("howtoplay_4", string.Empty);
                    }
                }
                for (int i = 0; i < pressedButtons.Count; i++)
                {
                    CharButton cb = FindCharBtn(pressedButtons[i].x, pressedButtons[i].y);
                    cb.TweenOnCancelPress(answerStyle);
                }
                IsShowPressRevealedAnsHint(answerStyle);
                if (answerIndex > -1)
                {
                    if (IsRightStep())
                    {
                        StartCoroutine(OnRightAnswer(answerIndex, answerStyle));
                        m_PointLine.OnBtnOut(answerStyle);
                        // Style 2 is a new answer and style 1 a repeat; extra-word and error
                        // colors are set in OnErrorAnswer.
                        if (answerStyle == 2)
                        {
                            m_AnswerStrBg.color = m_AnsRightColor;
                        }
                        else if (answerStyle == 1)
                        {
                            m_AnswerStrBg.color = m_AnsRepeatColor;
                        }
                    }
                    else
                    {
                        // A word with an answer index that is not the tutorial's current step is
                        // handled as an error, and the demo restarts.
                        StartCoroutine(OnErrorAnswer(pressedString, answerStyle));
                        if (m_isTutorialLevel)
                        {
                            m_PointLine.DestoryTutorialLine(true);
                            StartSimulatePlay1(-1, false);
                        }
                    }
                }
                else
                {
                    StartCoroutine(OnErrorAnswer(pressedString, answerStyle));
                    if (m_isTutorialLevel)
                    {
                        m_PointLine.DestoryTutorialLine(true);
                        StartSimulatePlay1(-1, false);
                    }
                }
                // Ends the drag after the coroutines were started, resetting isMoving and both
                // path ends.
                SetPopUpObj(answerStyle, answerIndex);
                // The pressed-word display is kept while the tutorial dialog named
                // ExtraWordDialog(Clone) is open.
                if (TutorialManager.Instance.dlgView == null || TutorialManager.Instance.dlgView.name != "ExtraWordDialog(Clone)")
                {
                    onPressedStrDisAble.Invoke();
                }
            }
            else
            {
                m_AnswerStrBg.color =m_AnsNormalColor;
            }
        }
    }

    /// <summary>
    /// Updates the streak counters, may raise onShowEncouragement, then ends the drag. A new answer
    /// shows it when it is the third or later right word in a row, or when it follows four or more
    /// errors. Repeats and errors reset the right streak and add an error; a one-letter press and
    /// styles 3 and 4 leave the counters alone.
    /// </summary>
    private void SetPopUpObj(int answerStyle, int answerIndex)
    {
        bool showPop = false;
        if (answerStyle == 2)
        {
            pressRightCount++;
            if (pressErrorCount >= 4 || pressRightCount >= 3)
            {
                showPop = true;
            }
            pressErrorCount = 0;
            pressLenghtCount = 0;
        }
        else if (answerStyle == 1)
        {
            pressRightCount = 0;
            pressErrorCount++;
            bool flag = true;
            // pressLenghtCount counts failures in a row whose length fits no unsolved answer; any
            // failure with a fitting length resets it to 0.
            for (int i = 0; i < _levelInfo.words.Length; i++)
            {
                if (!answerInfos[i][0].revealed
                    && (_levelInfo.words[i].Length == pressedString.Length))
                {
                    flag = false;
                }
            }
            if (flag)
            {
                pressLenghtCount++;
            }
            else
            {
                pressLenghtCount = 0;
            }
        }
        else if (answerStyle == 0)
        {
            if (pressedString.Length != 1)
            {
                pressRightCount = 0;
                pressErrorCount++;
                bool flag = true;
                for (int i = 0; i < _levelInfo.words.Length; i++)
                {
                    if (!m_recordInfo.revealed[i]
                        && (pressedString.Length == _levelInfo.words[i].Length))
                    {
                        flag = false;
                    }
                }
                if (flag)
                {
                    pressLenghtCount++;
                }
                else
                {
                    pressLenghtCount = 0;
                }
            }
        }

        // A word whose index is listed in userStarIdx never shows the popup.
        for (int i = 0; i < recordInfo.userStarIdx.Count; i++)
        {
            if (answerIndex == recordInfo.userStarIdx[i])
            {
                showPop = false;
            }
        }

        if (showPop)
        {
            onShowEncouragement.Invoke();
        }

        isMoving = false;
        currPressedButtonPos = new CharVector2(-1, -1);
        lastPressedButtonPos = new CharVector2(-1, -1);
    }
    /// <summary>
    /// Counts how many times in a row the same found word was repeated. The first repeat, or the
    /// same word again, increments it; a repeat of a different word restarts it at 1; a plain error
    /// resets it and forgets the word. Repeating "cat" twice gives 1 then 2, and then repeating
    /// "dog" gives 1.
    /// </summary>
    private void IsShowPressRevealedAnsHint(int answerStyle)
    {
        if (answerStyle == 1)
        {
            if (string.IsNullOrEmpty(priorPressStr) || priorPressStr == pressedString)
            {
                pressRevealedAnsCount++;
            }
            else
            {
                pressRevealedAnsCount = 1;
            }
            priorPressStr = pressedString;
        }
        else if (answerStyle == 0)
        {
            pressRevealedAnsCount = 0;
            priorPressStr = string.Empty;
        }
    }

    /// <summary>
    /// Feedback for a word that is not a new right answer, after which the path is cleared and
    /// input returns after 0.1 seconds. A one-letter path is checked first and only gets the error
    /// color, with no sound and no extra-word check.
    /// </summary>
    IEnumerator OnErrorAnswer(string pressStr, int answerStyle)
    {
        if (pressedButtons.Count == 1) //只按了一个字母
        {
            m_PointLine.OnBtnOut(answerStyle);
            m_AnswerStrBg.color = m_AnsErrorColor;
        }
        else if (answerStyle == 3)
        {
            int levelValue = 0;

            // Master mode stores extra words under one fixed key instead of the level number.
            switch (gameMode)
            {
                case GameMode.Master:
                    levelValue = 3000000;
                    break;
                default:
                    levelValue = _level;
                    break;
            }
            // A result of 0 means a new extra word, which is saved, added to curLevelExtraList and
            // announced; 1 means an extra word found before. Any other result gives no feedback
            // beyond the path reset below.
            int isValidExtra = answerWordsMgr.IsValidHideWords(pressStr, levelValue.ToString());

            if (isValidExtra == 0)  //判断正确并未重复
            {
                answerWordsMgr.SaveHiddenWords(pressStr, levelValue.ToString());
                // Only unsolved levels also keep the word in the manager's current-level list.
                if (!recordInfo.isSolved)
                {
                    answerWordsMgr.SaveCurHiddenWords(pressStr, levelValue.ToString());
                }
                curLevelExtraList.Add(pressStr);
                onFindHideWord.Invoke();
                m_PointLine.OnBtnOut(answerStyle);
                m_AnswerStrBg.color = m_AnsExtraColor;
            }
            else if (isValidExtra == 1)           //找到extra
            {
                onFindHideWordRepeat.Invoke();
                AudioHelper.PlaySound("Highlight", string.Empty);
                m_PointLine.OnBtnOut(1);
                m_AnswerStrBg.color = m_AnsRepeatColor;
            }
        }
        else if (answerStyle == 4)
        {
            // Style 4: a valid word whose length fits no answer, on a level that classifies extra
            // words.
            onExtraLenghtError.Invoke();

            m_PointLine.OnBtnOut(0);
            m_AnswerStrBg.color = m_AnsErrorColor;
            AudioOnErrorAnswer();
        }
        else
        {
            // Style 0 (invalid, or off the tutorial step) and style 1 (a repeat off the tutorial
            // step) both end here.
            m_PointLine.OnBtnOut(answerStyle);
            if (answerStyle == 1)
            {
                m_AnswerStrBg.color = m_AnsRepeatColor;
            }
            else
            {
                m_AnswerStrBg.color = m_AnsErrorColor;
            }

            AudioOnErrorAnswer();
        }
        pressedButtons.Clear();
        yield return new WaitForSeconds(0.1f);
        interactable = true;
    }

    /// <summary>
    /// Handles a word that matched answer slot answerIdx: reveals its cells, pays rewards on a
    /// first solve, animates the letters into the boxes, saves, and then raises level-up or gives
    /// input back. isUsehint marks a hint-driven call, and checkLevelUp false marks a chained
    /// crossword word whose caller does the level-up check.
    /// </summary>
    IEnumerator OnRightAnswer(int answerIdx, int answerStyle = 2, bool isUsehint = false, bool checkLevelUp = true, bool isFristAnswer = true)
    {
        #region hint快速搜集答案
		// Lets the collection check use the hinted word, since nothing was swiped.
		if (isUsehint && m_IsShowCollection) {
			CollectionManager.Instance.PressWord = m_recordInfo.revaealedWords [answerIdx].ToLower ();
		}
        #endregion

        for (int i = 0; i < answerInfos[answerIdx].Count; i++)
        {
            LayoutAnswerGroupBase.AnswerInfo answerInfo = answerInfos[answerIdx][i];
            if (!answerInfo.revealed)  //防止之前已经被revealed  会把gold_letter覆盖
            {
                answerInfo.revealed = true;
            }
        }

        // Checked before any yield, so when this word completes the level the back action is told
        // false straight away.
        if (IsAllAnswerRight()) //过关
        {
            onBackInterfaceAction(false);
        }
        if (IsRightStep())
        {
            DoRightStepOnTutorial();
        }

        // Blocks new drags until this call finishes its bookkeeping.
        canSwipeChar = false;

        // A hint-driven call waits one frame before going on.
        if (isUsehint)
            yield return null;

        bool hasOtherReward = false;
        bool hasGoldLetterReward = false;
        bool isStarWord = false;
        // Star and golden-letter rewards are only paid for style 2 on a level whose record is not
        // solved yet.
        if (answerStyle == 2)
        {
            if (!m_recordInfo.isSolved)
            {
                if (gameMode != GameMode.Crossy)
                {
                    // The exact star word pays the CoinsMultiStar reward once per letter: a reward
                    // of 2 on a 5-letter word adds 10 coins.
                    if (answerIdx == m_layoutAnswerGroup.starIndex[0])    //exact match wordS
                    {
                        hasOtherReward = true;
                        int rewardCount = TaskManager.Instance.GetRewardByName("CoinsMultiStar");
                        if (gameMode != GameMode.Crossy)
                        {
                            rewardCount = _levelInfo.words[answerIdx].Length * rewardCount;
                            GoodsManager.IncreaseCoin(rewardCount, 106);
                        }
                        Transform fromTrans;
                        if (gameMode != GameMode.Crossy)
                        {
                            fromTrans =answerLines[answerIdx].transform.GetChild(0);
                        }
                        else
                        {
                            rewardCount = _levelInfo.solutionInfo[answerIdx].word.Length * rewardCount;
                            GoodsManager.IncreaseCoin(rewardCount, 106);
                            fromTrans = answerBoxes[answerIdx][0].transform;
                        }
                        isStarWord = true;
                        onStarRewardAction(fromTrans, 5, rewardCount, isUsehint);
                        if (!isUsehint)
                        {
                            onShowEncouragement.Invoke();
                        }
                    }
                    else if (answerIdx == m_layoutAnswerGroup.starIndex[1])         //half match words
                    {
                        // The half star word completes the CoinsSingleStar task and hands its
                        // reward to onStarRewardAction; no coins are added here.
                        hasOtherReward = true;
                        TaskManager.Instance.CompleteTask("CoinsSingleStar", true);
                        int rewardCount = TaskManager.Instance.GetRewardByName("CoinsSingleStar");
                        Transform fromTrans;
                        if (gameMode != GameMode.Crossy)
                        {
                            fromTrans = answerLines[answerIdx].transform.GetChild(0);
                        }
                        else
                        {
                            fromTrans = answerBoxes[answerIdx][0].transform;
                        }
                        isStarWord = true;
                        onStarRewardAction(fromTrans, 5, rewardCount, isUsehint);
                        if (!isUsehint)
                        {
                            onShowEncouragement.Invoke();
                        }
                    }

                }
                else //crossy
                {
                    // Crossword stars pay CoinsSingleStar per star cell of this word not yet
                    // rewarded. The first such cell is the animation origin, and the word is added
                    // to the star lists.
                    Transform fromTrans = null;
                    int starCount = GetStarCount(answerIdx, out fromTrans);
                    if (starCount > 0)
                    {
                        hasOtherReward = true;
                        int rewardCount = TaskManager.Instance.GetRewardByName("CoinsSingleStar");

                        rewardCount = rewardCount * starCount;

                        if (starCount > 1)
                        {
                            GoodsManager.IncreaseCoin(rewardCount, 106);
                        }
                        else
                        {
                            GoodsManager.IncreaseCoin(rewardCount, 107);
                        }
                        isStarWord = true;
                        if (isUsehint)
                        {
                            // The stored star word is the hint spelling for hint-driven calls and
                            // the swiped word otherwise.
                            recordInfo.userStarWord.Add(m_recordInfo.revaealedWords[answerIdx]);
                        }
                        else
                        {
                            recordInfo.userStarWord.Add(pressedString);
                        }
                        recordInfo.userStarIdx.Add(answerIdx);
                        onStarRewardAction(fromTrans, 5, rewardCount, isUsehint);
                    }

                }
                // A word can complete a crossing word through shared cells. The first such word
                // found is started as its own OnRightAnswer without the level-up check, and
                // hasCheckedRepeat stops that nested call from searching again.
                if (gameMode == GameMode.Crossy && !hasCheckedRepeat)
                {
                    int anotherWordIdx = GetAnotherWordRevealed(answerIdx, isUsehint);
                    hasCheckedRepeat = true;
                    if (anotherWordIdx >= 0)
                    {
                        StartCoroutine(OnRightAnswer(anotherWordIdx, 2, isUsehint, false, false));
                    }
                }

                float duration = 0;
                int wordlen = m_recordInfo.revaealedWords[answerIdx].Length;
                // Also records this word as the golden-letter word when it is the first recorded
                // word holding the letter.
                hasGoldLetterReward = CheckAndSetGoldenLetterState(answerIdx, isUsehint);


				// With a star reward, the golden-letter animation waits one second.
				if (hasOtherReward) {
					duration = 1.0f;
				}

                int goldReward = 0;
                // The golden-letter reward is 5 coins per letter of the recorded word, so a
                // 6-letter word pays 30.
                if (hasGoldLetterReward)
                {
                    int rewardCountPerChar = 5;
                    goldReward = wordlen * rewardCountPerChar;
                    GoodsManager.IncreaseCoin(goldReward, 119);
                }


                // The delayed block runs only after the rest of this method, so the
                // PressedCharBtnToAnswerBox decision below sees hasOtherReward as set by the star
                // checks alone.
                WaitForSecondsDo(duration, () =>
                {
					if (hasGoldLetterReward)
                    {
                        StartCoroutine(RevealedGoldLetterBoxes(answerIdx));
                        hasOtherReward = true;
                        Transform fromTrans = answerLines[answerIdx].transform.GetChild(0);
                        onStarRewardAction(fromTrans, 5, goldReward, isUsehint);

                        foreach (var c in allCharButtons)
                        {
                            c.RevertGoldLetterToNormal();
                        }
                    }
                });
            }
            if (m_IsShowCollection)
                DoPopCollectionDialog(true);

            HasReward = hasOtherReward;
            // Saved before the level-up check, so a won level is first saved with its answers and
            // then rewritten by OnWinSaveRecordInfo.
            SaveRecordInfo();
            // When only the golden letter paid, RevealedGoldLetterBoxes fills the boxes instead of
            // the normal reveal.
            if (!hasGoldLetterReward || hasOtherReward)
            {
                StartCoroutine(PressedCharBtnToAnswerBox(answerIdx, isUsehint, isStarWord));
            }

            pressedButtons.Clear();
            canSwipeChar = true;
            // A chained word stops here; its caller does the level-up check.
            if (!checkLevelUp)
            {

                yield break;
            }
            // Win: clears the golden-letter index and this level's extra-word recorder, saves the
            // reset record, and raises onLevelUp with 0.7 seconds, or 2.2 after a star reward.
            if (IsAllAnswerRight())  //一局完成
            {
                SetGoldLetterIdx(-1);
                answerWordsMgr.ClealLevelExtraRecorder(_level);
                OnWinSaveRecordInfo();
                float wait = 0.7f;
                if (hasOtherReward)
                {
                    wait += 1.5f;
                }


                onLevelUp.Invoke(wait);
                if (m_isTutorialLevel)
                {
                    m_isTutorialLevel = false;
                }
            }
			else {
				// Otherwise the back action gets true after 0.3 seconds, the demo is resumed, and
				// input returns unless isNeedStopTutorialAnim is set.
				yield return new WaitForSeconds(0.3f);
				onBackInterfaceAction(true);

                ResumeSimulatePlay();
                if (!isNeedStopTutorialAnim)
                {
                    interactable = true;
                }
			}
        }
        else
        {
            // Repeat path (style 1): the first repeat of a word flashes its boxes, later ones
            // raise onPressRevealedAns.
            if (pressRevealedAnsCount == 1)
            {
                PressCharRepeat(answerIdx);
            }
            else
            {
                PressCharRepeat(answerIdx, true);
            }
            pressedButtons.Clear();
            canSwipeChar = true;

            interactable = true;
            ResumeSimulatePlay();
        }
    }
	/// <summary>
	/// Uses the swiped word in lower case, or the collection press word when none is set; a swiped
	/// word also clears IsCollectionWord1. The dialog opens when the manager's
	/// IsCollectionWord(false) check passes, or when the word check passes and PopDlgNow is set.
	/// </summary>
	public void DoPopCollectionDialog(bool PopDlgNow = true)
	{
		string collWord;
		collWord = pressedString.ToLower ();
		if (string.IsNullOrEmpty (collWord)) {
			collWord = CollectionManager.Instance.PressWord;
		}
		else
		{
			CollectionManager.IsCollectionWord1 = false;
		}
		if (CollectionManager.Instance.IsCollectionWord(false))
		{
			PopUpCollectionDialog();
		}else if ( CollectionManager.Instance.IsCollectionWord(collWord) && PopDlgNow) //如果2次就是相同的词，则弹个直达
		{
			PopUpCollectionDialog();
		}
	}

    /// <summary>
    /// Adds the collection dialog to the play screen. When the manager's check passes with exactly
    /// one parsed entry, the collection button is shown and faded in from alpha 0 over 0.3 seconds.
    /// </summary>
    private void PopUpCollectionDialog()
    {
        PlayScreen playscreen = GameObject.FindObjectOfType<PlayScreen>();
        playscreen.AddView(AY_ViewType.Dialog, "CollectionDialog");
        List<string> strList = CollectionManager.Instance.ParseCollectionInfo();
        Debug.LogError(string.Empty);
        if (CollectionManager.Instance.IsCollectionWord(false) && strList.Count == 1)
        {
            playscreen.m_CollectionBtn.SetActive(true);
            CanvasGroup cg = playscreen.m_CollectionBtn.GetAddComponent<CanvasGroup>();
            playscreen.m_CollectionBtn.GetAddComponent<CanvasGroup>().alpha = 0f;
            playscreen.m_CollectionBtn.GetAddComponent<CanvasGroup>().DOFade(1, 0.3f);
        }
    }

    /// <summary>
    /// Crossword hint chaining: finds the other word that shares the hinted cell (the same
    /// AnswerInfo object sits in both words' lists). If that word has no recorded answer and every
    /// one of its cells is hinted or revealed, its solution is recorded and its index returned;
    /// otherwise -1. UseHint only calls this for shared cells.
    /// </summary>
    private int GetAnotherWordRevealedByHint(int thisAnsIdx, int thisWordIdx)
    {
        LayoutAnswerGroupBase.AnswerInfo ansinfo = answerInfos[thisAnsIdx][thisWordIdx];
        int anotherAnsIdx = -1;
        for (int i = 0; i < answerInfos.Count; i++)
        {
            if (i == thisAnsIdx)
                continue;
            if (answerInfos[i].Contains(ansinfo))
            {
                anotherAnsIdx = i;
                break;
            }
        }
        if (recordInfo.revaealedWords != null)
        {
            if (string.IsNullOrEmpty(recordInfo.revaealedWords[anotherAnsIdx]) || recordInfo.revaealedWords[anotherAnsIdx].Equals("0"))
            {
                bool bFinded = true;
                for (int i = 0; i < answerInfos[anotherAnsIdx].Count; i++)
                {
                    LayoutAnswerGroupBase.AnswerInfo ansInfo = answerInfos[anotherAnsIdx][i];
                    if (!ansInfo.hinted && !ansInfo.revealed)
                    {
                        bFinded = false;
                        break;
                    }
                }
                if (bFinded)
                {
                    recordInfo.revaealedWords[anotherAnsIdx] = _levelInfo.solutionInfo[anotherAnsIdx].word;
                    recordInfo.revealed[anotherAnsIdx] = true;
                    return anotherAnsIdx;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// After a crossword word is found, checks whether a crossing word is now complete. For each
    /// shared cell, every other word holding it passes when its cells after the shared cell are
    /// revealed and its cells before it are revealed or hinted. The first passing word without a
    /// recorded answer gets its solution recorded and its index returned; -1 means none.
    /// </summary>
    private int GetAnotherWordRevealed(int thisAnsIdx, bool useHint = false)
    {
        bool hasRepeatWord = false;
        List<LayoutAnswerGroupBase.AnswerInfo> repeatAnswerInfos = new List<LayoutAnswerGroupBase.AnswerInfo>();
        for (int i = 0; i < answerInfos[thisAnsIdx].Count; i++)
        {
            LayoutAnswerGroupBase.AnswerInfo ansInfo = answerInfos[thisAnsIdx][i];
            if (ansInfo.repeatWord)
            {
                hasRepeatWord = true;
                repeatAnswerInfos.Add(ansInfo);
            }
        }
        if (hasRepeatWord && repeatAnswerInfos.Count <= 0)
        {
            return -1;
        }

        for (int k = 0; k < repeatAnswerInfos.Count; k++)
        {
            for (int i = 0; i < answerInfos.Count; i++)
            {
                if (i == thisAnsIdx)
                    continue;
                int index = answerInfos[i].IndexOf(repeatAnswerInfos[k]);
                int length = answerInfos[i].Count;
                bool findedAnotherWord = true;
                for (int j = length - 1; j >= 0; j--)
                {
                    if (j == index)
                        continue;
                    LayoutAnswerGroupBase.AnswerInfo ansInfo = answerInfos[i][j];
                    if (j > index)
                    {
                        if (!ansInfo.revealed)
                        {
                            findedAnotherWord = false;
                            break;
                        }
                    }
                    else if (j < index)
                    {
                        if (ansInfo.revealed)
                        {
                            continue;
                        }
                        if (!ansInfo.hinted && !ansInfo.revealed)
                        {
                            findedAnotherWord = false;
                            break;
                        }
                    }

                }
                if (findedAnotherWord)
                {
                    // "0" or an empty string marks a word not yet answered in the record.
                    if (string.IsNullOrEmpty(recordInfo.revaealedWords[i]) || recordInfo.revaealedWords[i].Equals("0"))
                    {
                        recordInfo.revaealedWords[i] = _levelInfo.solutionInfo[i].word;
                        recordInfo.revealed[i] = true;
                        return i;
                    }
                }
            }
        }

        return -1;

    }
    /// <summary>
    /// List 0 holds the recorded answers. List 1 is curLevelExtraList on a replayed level; on a new
    /// level it is reloaded from the manager and filtered by IsExtraCurValid.
    /// </summary>
    private void SetAllLevelWords()
    {
        levelWords.Clear();
        List<string> theList = new List<string>();
        for (int i = 0; i < levelInfo.words.Length; i++)
        {
            if (!string.IsNullOrEmpty(recordInfo.revaealedWords[i]) && !recordInfo.revaealedWords[i].Equals("0"))
                theList.Add(recordInfo.revaealedWords[i]);
        }
        levelWords.Add(theList);

        // curLevel words
        if (!isNewLevel)
        {
            levelWords.Add(curLevelExtraList);
        }
        else
        {
			int tempLevel = _level;
			switch(gameMode)
			{
			case GameMode.Master:
				tempLevel=3000000;
				break;
			default:
				break;
			}
			List<string> hidenList = new List<string>();
			hidenList = answerWordsMgr.LevelExtraWordsCur (tempLevel.ToString());
			if (hidenList.Count > 0)
			{
				IsExtraCurValid(ref hidenList);
			}
			levelWords.Add (hidenList);


        }
    }

    /// <summary>
    /// Filters extra words in place: newExtraList is the same list object as extraList, so Remove
    /// changes the caller's list, and walking backwards keeps the remaining indices valid. A word
    /// stays only if it can be built from the level's letters and equals no recorded answer. With
    /// letters "tac", "cat" stays unless it is a recorded answer, and "dog" is removed.
    /// </summary>
    private void IsExtraCurValid(ref List<string> extraList)
    {
        List<string> newExtraList = new List<string>();
        newExtraList = extraList;
        for (int i = extraList.Count - 1; i >= 0; i--)
        {
            bool flag = true;
            if (isLoadAnswerRight(extraList[i]))
            {
                for (int j = 0; j < levelInfo.words.Length; j++)
                {
                    if (extraList[i].Equals(recordInfo.revaealedWords[j]))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else
            {
                flag = false;
            }
            if (!flag)
            {
                newExtraList.Remove(extraList[i]);
            }
        }
        extraList = newExtraList;

    }

    /// <summary>
    /// Counts star cells of the word that have not paid yet and marks them paid, so a star on a
    /// cell shared by two words pays once. starTF is the first such box; with no stars in the level
    /// the result is 0 and starTF stays null.
    /// </summary>
    private int GetStarCount(int answerIdx, out Transform starTF)
    {
        int _count = 0;
        starTF = null;
        int allwordsLength = answerInfos[answerIdx].Count;
        if (levelInfo.StarPos.Count > 0)
        {
            for (int i = 0; i < allwordsLength; i++)
            {
                if (answerInfos[answerIdx][i].isStar && !answerInfos[answerIdx][i].hasRewarded)
                {
                    answerInfos[answerIdx][i].hasRewarded = true;
                    if (starTF == null)
                    {
                        starTF = answerBoxes[answerIdx][i].transform;
                    }
                    _count++;
                }
            }
        }


        return _count;
    }

    public int GoldenLetterIdx
    {
        get
        {
            return m_GoldenLetterIdx;
        }
    }
    /// <summary>
    /// Normal mode only. New levels also persist the index with the selected level as
    /// "(level|idx)", for example "(12|3)"; -1 clears the index.
    /// </summary>
    public void SetGoldLetterIdx(int idx = -1)
    {
        if (GameApp.Mode != GameMode.Normal)
            return;

        string goldLetterLevelInfoStr = SerializeGoldLetterLevelInfo(GameApp.player.SelectedLevel, idx);
        if (isNewLevel)
        {
            AY_Data.SetString("apprecorder", "GoldLetterReachedLevelInfo", goldLetterLevelInfoStr, true);
        }
        m_GoldenLetterIdx = idx;
    }

    /// <summary>
    /// Reads "(level|idx)" back by splitting on the brackets and the bar: "(12|3)" gives 12 and 3,
    /// and "(12|-1)" gives 12 and -1. The "n" default means nothing stored and reads as the current
    /// level with no index.
    /// </summary>
    private void ParseGoldLetterLevelInfo(string goldLetterInfo, out int goldLetterLevel, out int goldLetterIdx)
    {
        if (goldLetterInfo == "n")
        {
            goldLetterLevel = GameApp.player.SelectedLevel;
            goldLetterIdx = -1;
            return;
        }
        string[] tempstr = goldLetterInfo.Split(new char[] { '(', ')', '|' }, StringSplitOptions.RemoveEmptyEntries);
        int.TryParse(tempstr[0], out goldLetterLevel);
        int.TryParse(tempstr[1], out goldLetterIdx);
    }
    private string SerializeGoldLetterLevelInfo(int level = -1, int GoldLetterIdx = -1)
    { 
        //序列化
        string serializeStr = "(" + level + "|" + GoldLetterIdx + ")";
        return serializeStr;
    }
    /// <summary>
    /// Restores the stored index only on an unsolved level and only when it was saved for the
    /// selected level; otherwise no golden letter is set.
    /// </summary>
    private void InitGoldLetterIdx()
    {
        int goldLetterLevel = -1;
        int goldLetterIdx = -1;

        string goldLetterInfoStr = AY_Data.GetString("apprecorder", "GoldLetterReachedLevelInfo", "n");
        ParseGoldLetterLevelInfo(goldLetterInfoStr, out goldLetterLevel, out goldLetterIdx);
        if (isNewLevel && goldLetterLevel == GameApp.player.SelectedLevel)
        { 
            m_GoldenLetterIdx = goldLetterIdx;
        }
        else
        {
            m_GoldenLetterIdx = -1;
        }
    }
    /// <summary>
    /// The word earns the golden letter when its recorded form contains the letter and
    /// CanSetGoldenLetter reports it as the only recorded word holding that letter.
    /// </summary>
    private bool CheckAndSetGoldenLetterState(int answerIdx, bool isUseHint = false)
    {
        bool hasGoldLetterReward = false;
        int indexLetter = recordInfo.revaealedWords[answerIdx].IndexOf(_levelInfo.goldenLetter);
		if (indexLetter >= 0 && !string.IsNullOrEmpty(_levelInfo.goldenLetter) && CanSetGoldenLetter(_levelInfo.goldenLetter))
        {
            hasGoldLetterReward = true;
            SetGoldLetterIdx(answerIdx);
        }
        return hasGoldLetterReward;
    }
    /// <summary>
    /// Relocks the tutorial step. When the hand tutorial dialog is open, it turns off _interactable
    /// directly, leaving the canvas group as it is, and tells the dialog a right word was found.
    /// </summary>
    private void DoRightStepOnTutorial()
    {
        RightStepUnlocked =false;
        bool flag = TutorialManager.Instance.dlgView is AY_HandTutorDialogView;
        AY_HandTutorDialogView handTutorDlg = null;
        if (flag)
        {
            handTutorDlg = (TutorialManager.Instance.dlgView as AY_HandTutorDialogView);
        }
        if (TutorialManager.Instance.dlgView != null && flag)
        {
            _interactable = false;
            handTutorDlg.OnClickRightWord();
        }
    }
    /// <summary>
    /// True when no answer cell is left unrevealed; see GetUnrevealedAnswerIndices for how each
    /// mode counts.
    /// </summary>
    public bool IsAllAnswerRight()
    {
        List<int> notRevealedIndices = new List<int>();
        GetUnrevealedAnswerIndices(ref notRevealedIndices);
        if (notRevealedIndices.Count < 1)
        {
            return true;
        }
        return false;
    }


    private bool IsStuck()
    {
        List<int> notRevealedIndices = new List<int>();
        GetUnrevealedAnswerIndices(ref notRevealedIndices);
        List<string> strList = new List<string>();
        foreach (int item in notRevealedIndices)
        {
            strList.Add(_levelInfo.words[item]);
        }
        return LevelFactory.ifMapStuck(map, _levelInfo.mapSize, strList);
    }
    /// <summary>
    /// Opens the word's boxes one after another, charRevealInterval apart, after waiting
    /// HintCorDuration for hint-driven calls. Each box also schedules its letter event through
    /// CharIntoBoxTween.
    /// </summary>
    private IEnumerator PressedCharBtnToAnswerBox(int answerIdx, bool isUsehint = false, bool isStarWord = false)
    {
        if (isUsehint)
        {
            yield return new WaitForSeconds(AnswerBox.HintCorDuration);
        }

        List<AnswerBox> selectedBoxes = new List<AnswerBox>(answerBoxes[answerIdx]);
        AudioOnRightAnswer(answerIdx);
        for (int i = 0; i < _levelInfo.words[answerIdx].Length; i++)
        {
            // Crossword boxes get the star flag when the level has a half star word and this is a
            // star word, or when the box's special image is shown.
            if (gameMode != GameMode.Crossy)
            {
                selectedBoxes[i].ToOpen(m_AnimParam.reavealAnswerUseAnim, answerInfos[answerIdx][i].value, isUsehint, isStarWord);
            }
            else
            {
                if (!string.IsNullOrEmpty(levelInfo.halfStarWord) && isStarWord)
                {
                    selectedBoxes[i].ToOpen(m_AnimParam.reavealAnswerUseAnim, answerInfos[answerIdx][i].value, isUsehint, isStarWord);
                }
                else if (selectedBoxes[i].SpecialImage.gameObject.activeSelf)
                {
                    selectedBoxes[i].ToOpen(m_AnimParam.reavealAnswerUseAnim, answerInfos[answerIdx][i].value, isUsehint, true);
                }
                else
                {
                    selectedBoxes[i].ToOpen(m_AnimParam.reavealAnswerUseAnim, answerInfos[answerIdx][i].value, isUsehint);

                }
            }
            CharIntoBoxTween(selectedBoxes[i]);
            yield return new WaitForSeconds(m_TweenParam.charRevealInterval);

        }
    }
    /// <summary>
    /// Golden variant: opens the boxes as golden letters, waits revealGoldLetterTime, starts the
    /// particle pass, and 0.2 seconds later the light wave.
    /// </summary>
    private IEnumerator RevealedGoldLetterBoxes(int answerIdx)
    {
        List<AnswerBox> selectedBoxes = new List<AnswerBox>(answerBoxes[answerIdx]);
        AudioOnRightAnswer(answerIdx);
        for (int i = 0; i < _levelInfo.words[answerIdx].Length; i++)
        {
                selectedBoxes[i].ToOpenGoldLetter(m_AnimParam.reavealAnswerUseAnim, answerInfos[answerIdx][i].value);
            yield return new WaitForSeconds(m_TweenParam.charRevealInterval);

        }
        yield return new WaitForSeconds(AnswerBox.revealGoldLetterTime);

        StartCoroutine(GoldLetterLightPariticleCor(selectedBoxes, answerIdx));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(GoldLetterLightWaveCor(selectedBoxes, answerIdx));


    }
    private IEnumerator GoldLetterLightWaveCor(List<AnswerBox> selectedBoxes, int answerIdx)
    {
        yield return null;
        for (int i = 0; i < _levelInfo.words[answerIdx].Length; i++)
        {
            selectedBoxes[i].DoFlowLightEffect();
            yield return new WaitForSeconds(0.08f);
        }
    }
    private IEnumerator GoldLetterLightPariticleCor(List<AnswerBox> selectedBoxes, int answerIdx)
    {
        yield return null;
        for (int i = 0; i < _levelInfo.words[answerIdx].Length; i++)
        {
            CharIntoBoxTween(selectedBoxes[i],true);
            yield return new WaitForSeconds(0.1f);

        }
    }
    /// <summary>
    /// Feedback for a repeated answer: either the prompt event or a flash of every box of the word.
    /// </summary>
    private void PressCharRepeat(int answerIdx, bool isShowPrompt = false)
    {
        AudioOnRepeatAnswer(1);

        if (isShowPrompt)
        {
            onPressRevealedAns.Invoke();
        }
        else
        {
            bool isShowSpecialEffect = true;

            if (isShowSpecialEffect)
            {
                List<AnswerBox> selectedBoxes = new List<AnswerBox>(answerBoxes[answerIdx]);
                for (int i = 0; i < _levelInfo.words[answerIdx].Length; i++)
                {
                    selectedBoxes[i].SetFlashImg();
                }
            }
        }
    }

    /// <summary>
    /// After charRevealTime, raises onLetterRevealed, and also onWordRevealed when the letter is
    /// the word's last; for a 3-letter word that is letter index 2.
    /// </summary>
    private IEnumerator HandleCharIntoBoxTween(int wordIdx, int letterIdx, bool isGoldletter = false)
    {
        yield return new WaitForSeconds(m_TweenParam.charRevealTime);
        onLetterRevealed.Invoke(wordIdx, letterIdx, isGoldletter);
        string word = _levelInfo.words[wordIdx];
        if (letterIdx >= word.Length - 1)
        {
            onWordRevealed.Invoke(wordIdx);
        }
    }
    void CharIntoBoxTween(AnswerBox answerBox, bool isGoldLetter = false)
    {
        StartCoroutine(HandleCharIntoBoxTween(answerBox.WordIndex, answerBox.CharIndex,isGoldLetter));
    }
    IEnumerator CharFall()
    {
        bool ifFall = false;

        // 更新map
        for (int i = 0; i < pressedButtons.Count; i++)
        {
            map[pressedButtons[i].x, pressedButtons[i].y] = '-';
        }
        // 字母下落
        for (int j = 0; j < _levelInfo.mapSize; j++)
        {
            for (int i = 0; i < _levelInfo.mapSize - 1; i++)
            {
                if (map[i, j] == '-')
                {
                    for (int k = i + 1; k < _levelInfo.mapSize; k++)
                    {
                        if (map[k, j] != '-')
                        {
                            // i行 j列的char 与 k行 j列的char交换
                            char temp = map[k, j];
                            map[k, j] = map[i, j];
                            map[i, j] = temp;
                            CharButton cb = FindCharBtn(k, j);
                            Vector3 newPos = FindCharBtn(i, j).mPos;
                            cb.TweenOnFall(newPos, m_TweenParam.charFallTime, m_AnimLayer.transform);
                            ifFall = true;
                            break;
                        }
                        else if (k == _levelInfo.mapSize - 1)
                        {
                            i = _levelInfo.mapSize;
                        }
                    }
                }
            }
        }


        if (ifFall)
        {
            yield return new WaitForSeconds(m_TweenParam.charFallTime);
        }
        else
        {
            yield return new WaitForSeconds(m_TweenParam.charRevealTime);
        }

    }

    /// <summary>
    /// Finds the first answer box showing a star and builds its path from the prefix, its
    /// grandparent's name, "/" and its parent's name; returns whether one was found.
    /// </summary>
    public bool CanGetStarWord(out string StarWordPath)
    {
        StarWordPath = string.Empty;
        for (int i = 0; i < allAnswerBoxes.Count; i++)
        {
            if (allAnswerBoxes[i].StarImage.gameObject.activeSelf)
            {
                StarWordPath = starWordPath
                    + allAnswerBoxes[i].transform.parent.parent.name + "/"
                    + allAnswerBoxes[i].transform.parent.name;
                break;
            }
        }

        return !string.IsNullOrEmpty(StarWordPath);
    }

    /// <summary>
    /// Index of the first solution that equals the star word or the half star word; -1 if none.
    /// </summary>
    public int GetStarWordIdx()
    {
        for (int i = 0; i < levelInfo.solutionInfo.Length; i++)
        {
            if (levelInfo.starWord == levelInfo.solutionInfo[i].word)
            {
                return i;
            }
            else if (levelInfo.halfStarWord == levelInfo.solutionInfo[i].word)
            {
                return i;
            }
        }
        return -1;
    }
    public void SetStarWordBg()
    {
        SetStarWordBg(GetStarIdx());
    }
    /// <summary>
    /// Index in words of the star word, or of the half star word when there is no star word; -1 if
    /// neither is found.
    /// </summary>
    private int GetStarIdx()
    {
        string starWord = levelInfo.starWord;
        if (string.IsNullOrEmpty(starWord))
        {
            starWord = levelInfo.halfStarWord;
        }
        int starWordIdx = -1;
        for (int i = 0; i < levelInfo.words.Length; i++)
        {
            if (levelInfo.words[i] == starWord)
            {
                starWordIdx = i;
                break;
            }
        }
        return starWordIdx;
    }
    /// <summary>
    /// Tints the star word's box backgrounds; the cached sprite ends up as that of the word's last
    /// box.
    /// </summary>
    private void SetStarWordBg(int starIdx)
    {
        if (starIdx < 0 || starIdx >= answerBoxes.Count)
            return;
        for (int j = 0; j < answerBoxes[starIdx].Count; j++)
        {
            starBgSprite = answerBoxes[starIdx][j].StarBgImage.sprite;
            answerBoxes[starIdx][j].StarBgImage.color = new Color(0.29803923f, 0.27058825f, 0.23137255f);
        }
    }
    public void BackStarWordBg()
    {
        BackStarWordBg(GetStarIdx());
    }

    /// <summary>
    /// Puts the cached sprite and plain white back on every box of the star word.
    /// </summary>
    private void BackStarWordBg(int starIdx)
    {
        if (starIdx < 0 || starIdx >= answerBoxes.Count)
            return;
        for (int j = 0; j < answerBoxes[starIdx].Count; j++)
        {
            answerBoxes[starIdx][j].StarBgImage.sprite = starBgSprite;
            answerBoxes[starIdx][j].StarBgImage.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// True if any current button carries the golden letter.
    /// </summary>
    public bool HasGoldLetter()
    {
        bool result =false;
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            if (allCharButtons[i].IsGoldLetter)
            {
                result = true;
                break;
            }
        }
        return result;
    }




    /// <summary>
    /// Classifies a released word and returns an answer index or -1. answerStyle ends as 0 for an
    /// invalid word or a right word off the tutorial step, 1 for an answer already found, 2 for a
    /// new answer (the record and cells are updated here), 3 for an extra word and 4 for a valid
    /// word whose length fits no answer. Two-letter words are checked against the hint word list
    /// and longer ones against the answer list; shorter paths are only valid in free style, which
    /// accepts any word.
    /// </summary>
    private int GetRightAnswerIndex(string word, ref int answerStyle)
    {
        int answerIndex = -1;
        answerStyle = 0;

        bool flag = false;
        if (word.Length == 2)
        {
            if (answerWordsMgr.IsValidHintWords(word))
            {
                flag = true;
            }
        }
        else if (word.Length >= 2)
        {
            if (answerWordsMgr.IsValidAnswerWords(word))
            {
                flag = true;
            }
        }
        if (GameApp.player._free_style)
        {
            flag = true;
        }
        if (flag)
        {
            #region 判断单词是不是在答案单词中
            // Normal mode matches by length, not spelling: any valid word of the right length
            // fills the first unsolved slot of that length. A repeat of a recorded answer is
            // detected first.
            if (gameMode != GameMode.Crossy)
            {
                for (int i = 0; i < _levelInfo.words.Length; i++)
                {
                    if (word.Length == _levelInfo.words[i].Length && word.Equals(m_recordInfo.revaealedWords[i]))
                    {
                        answerStyle = 1;

                        return i;
                    }
                }
                for (int i = 0; i < _levelInfo.words.Length; i ++)
                {
                    if (word.Length == _levelInfo.words[i].Length && !m_recordInfo.revealed[i])
                    {
                        // A partly hinted slot only takes words that start with its hinted
                        // letters: with 2 hinted letters of "tone", "note" is skipped because "no"
                        // differs from "to".
                        if (answerInfos[i][0].hinted && !word.Substring(0, m_recordInfo.hinted[i]).Equals(m_recordInfo.hintWords[i].Substring(0, m_recordInfo.hinted[i])))
                        {
                            continue;
                        }
                        if (IsRightStep())
                        {
                            answerIndex = i;
                            m_recordInfo.hintWords[answerIndex] = word;
                            m_recordInfo.revaealedWords[answerIndex] = word;
                            m_recordInfo.revealed[answerIndex] = true;
                            for (int k = 0; k < word.Length; k ++)
                            {
                                answerInfos[answerIndex][k].value = (word[k]).ToString();
                                allAnswerInfos[answerIndex][k].value = (word[k]).ToString();
                            }
                            answerStyle = 2;
                        }
                        else
                        {
                            // Off the tutorial step the result is -1 with style 0.
                            answerStyle = 0;
                        }
                        return answerIndex;
                    }
                }
                // Fallback: a slot whose first cell is still hidden and whose length fits takes
                // the word into hintWords, revaealedWords and its cells, without the hint-prefix
                // or tutorial test.
                for (int i = 0; i < _levelInfo.words.Length; i++)
                {
                    if (!answerInfos[i][0].revealed && answerInfos[i].Count == word.Length)
                    {
                        answerIndex = i;
                        m_recordInfo.hintWords[answerIndex] = word;
                        m_recordInfo.revaealedWords[answerIndex] = word;
                        for (int j = 0; j < word.Length; j ++)
                        {
                            answerInfos[answerIndex][j].value = (word[j]).ToString();
                            allAnswerInfos[answerIndex][j].value = (word[j]).ToString();
                        }
                        answerStyle = 2;
                        return answerIndex;
                    }
                }
            }
            else
            {
                // Crossword mode first looks for the exact solution: if already recorded it is
                // style 1, otherwise it is recorded and revealed as style 2. Off the tutorial step
                // it returns -1, with style 1 when the word was already recorded.
                for (int i = 0; i < _levelInfo.solutionInfo.Length; i++)
                {
                    if (word == _levelInfo.solutionInfo[i].word)
                    {
                        if (IsRightStep())
                        {
                            if (word.Equals(m_recordInfo.revaealedWords[i]))
                            {
                                answerStyle = 1;
                                return i;
                            }
                            else if (m_recordInfo.revaealedWords[i] == null || m_recordInfo.revaealedWords[i].Equals("0"))
                            {
                                m_recordInfo.revaealedWords[i] = word;
                                answerIndex = i;
                                for (int j = 0; j < word.Length; j ++)
                                {
                                    answerInfos[answerIndex][j].revealed = true;
                                    answerInfos[answerIndex][j].value = (word[j]).ToString();
                                    allAnswerInfos[answerIndex][j].value = (word[j]).ToString();
                                }
                                answerStyle = 2;
                                return i;
                            }
                        }
                        else//使用error  继续判断是否有重复word  
                        {
                            if (word.Equals(m_recordInfo.revaealedWords[i]))
                            {
                                answerStyle = 1;
                                return answerIndex;
                            }
                            answerStyle = 0;
                            return answerIndex;
                        }
                    }
                }

                // Then any same-length word that keeps the letters at the slot's shared cells fits
                // an open slot; a slot without crossings takes any valid word of its length.
                for (int i = 0; i < _levelInfo.solutionInfo.Length; i++)
                {
                    if (word.Length == _levelInfo.solutionInfo[i].word.Length && IsRightStep())
                    {
                        SolutionInfo si = _levelInfo.solutionInfo[i];
                        bool flag1 = true;
                        for (int j = 0; j < si.repeatIdxList.Count; j++)
                        {
                            int idx = si.repeatIdxList[j];
                            if (idx >= word.Length)
                            {
                                answerIndex = -1;
                                break;
                            }
                            if (word[idx] != si.word[idx])
                            {
                                flag1 = false;
                                break;
                            }
                        }
                        if (flag1)
                        {
                            if (word.Equals(m_recordInfo.revaealedWords[i]))
                            {
                                answerStyle = 1;
                                return i;
                            }
                            else if (m_recordInfo.revaealedWords[i] == null || m_recordInfo.revaealedWords[i].Equals("0"))
                            {
                                m_recordInfo.revaealedWords[i] = word;
                                answerIndex = i;
                                for (int j = 0; j < word.Length; j ++)
                                {
                                    answerInfos[answerIndex][j].revealed = true;
                                    answerInfos[answerIndex][j].value = (word[j]).ToString();
                                    allAnswerInfos[answerIndex][j].value = (word[j]).ToString();
                                }
                                answerStyle = 2;
                                return i;
                            }
                        }
                    }
                }
                if (!IsRightStep())
                {
                    answerStyle = 0;
                    return answerIndex;
                }

            }
            #endregion 

            #region 判断是不是单独二三四字母Word
            // Extra-word classification, reached when no answer matched, only on unsolved levels.
            // From m_ExtraShowLevel on, outside Master mode, a length shared with any solution
            // gives 3 and any other length 4; Master mode gives 3; below the threshold the style
            // stays 0. With threshold 11 on level 15 and answers of length 3 and 4, a valid
            // 5-letter word gives 4.
            if (isNewLevel)
            {
				if (_level >= (m_ExtraShowLevel) && gameMode != GameMode.Master) {
					bool flag1 = false;
					for (int i = 0; i < _levelInfo.solutionInfo.Length; i++) {
						if (word.Length == _levelInfo.solutionInfo [i].word.Length) {
							flag1 = true;
							break;
						}
					}
					if (flag1) {
						answerStyle = 3;
					} else {
						answerStyle = 4;
					}
				} else if (gameMode == GameMode.Master) {
					answerStyle = 3;
				} 
            }
            #endregion
        }
        return answerIndex;
    }

    /// <summary>
    /// Computes the circle slots for the map size, then places the buttons. When the size changed,
    /// the pool is reset and buttons "00" to "0(n-1)" are taken in order, so button i sits in slot
    /// i with sortIndex i, and 7-letter wheels also get a transparent clickShader sized 386 x 377.
    /// Otherwise the existing buttons are sorted back to slot order by sortIndex and repositioned.
    /// </summary>
    void LayoutCharButtons()
    {
        #region 返回对象值合理化排序
        // 传入mapSize, 然后根据mapSize来layout初始位置
        SetCharPosition(_levelInfo.mapSize, m_CharStyle.charDistance[_levelInfo.mapSize - 1]);

        if (_levelInfo.mapSize != lastMapSize)
        {
            P_PoolHelper.BackToPool(m_CharButtonPool);

            lastMapSize = _levelInfo.mapSize;
            allCharButtons = new CharButton[_levelInfo.mapSize];

            for (int i = 0; i < _levelInfo.mapSize; i++)
            {
                string n = 0 + i.ToString();
                GameObject getCharButton = null;
                for (int j = 0; j < m_CharButtonPool.Count; j++)
                {
                    if (m_CharButtonPool.Pool[j].name == n)
                    {
                        getCharButton = m_CharButtonPool.Pool[j];
                        break;
                    }
                }
                getCharButton.SetActive(true);
                getCharButton.transform.SetParent(m_CharPosition.transform, true);
                getCharButton.transform.localScale = Vector3.one;
                getCharButton.transform.localPosition = allCharPotion[i];
                allCharButtons[i] = getCharButton.GetComponent<CharButton>();
                allCharButtons[i].sortIndex = i;
            }
            if (_levelInfo.mapSize > 6)
            {
                GameObject newClickShader = new GameObject("clickShader");
                newClickShader.transform.SetParent(m_CharContainer.transform);
                newClickShader.transform.localScale = Vector3.one;
                Image img = newClickShader.AddComponent<Image>();
                if (_levelInfo.mapSize == 7)
                {
                    newClickShader.transform.localPosition = new Vector3(0, -14, 0);
                    img.sprite = clickShaders[0];
                }

                img.color = new Color(1, 1, 1, 0);
                img.alphaHitTestMinimumThreshold = 0.5f;
                newClickShader.GetComponent<RectTransform>().sizeDelta = new Vector2(386, 377);
            }
        }
        else
        {
            // Reparenting appends each button as the last child, so after both passes their
            // sibling order under m_CharPosition follows the sorted array.
            SortAllCharIndex();
            for (int i = 0; i < allCharButtons.Length; i++)
            {
                allCharButtons[i].transform.SetParent(m_AnimLayer.transform, true);
            }
            for (int i = 0; i < allCharButtons.Length; i++)
            {
                allCharButtons[i].gameObject.SetActive(true);
                allCharButtons[i].transform.SetParent(m_CharPosition.transform, true);
                allCharButtons[i].transform.localScale = Vector3.one;
                allCharButtons[i].transform.localPosition = allCharPotion[i];
            }
        }
        #endregion
    }
    /// <summary>
    /// Exchange sort by sortIndex, undoing the order a shuffle left in allCharButtons; button
    /// names, and so FindCharBtn lookups, are unaffected by either.
    /// </summary>
    private void SortAllCharIndex()
    {
        #region 排序
        CharButton cb;
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            for (int j = i + 1; j < allCharButtons.Length; j++)
            {
                if (allCharButtons[j].sortIndex < allCharButtons[i].sortIndex)
                {
                    cb = allCharButtons[j];
                    allCharButtons[j] = allCharButtons[i];
                    allCharButtons[i] = cb;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Places mapSize points evenly on a circle of radius distance, slot 0 at the top and going
    /// counterclockwise: 4 letters at 300 give (0, 300), (-300, 0), (0, -300), (300, 0), up to
    /// float rounding.
    /// </summary>
    void SetCharPosition(int mapSize, int distance)
    {
        allCharPotion.Clear();
        Vector3 startPot = Vector3.zero;
        for (int i = 0; i < mapSize; i++)
        {
            double angle = 360.0 / mapSize;
            startPot = GetNewPoint(angle * i, Vector3.zero, Vector3.up) * distance;
            allCharPotion.Add(startPot);
        }
    }

    //输入旋转角度获得一个新的坐标点
    Vector3 GetNewPoint(double Rate, Vector3 CirPoint, Vector3 MovePoint)
    {
        // Adding 90 degrees turns angle 0 to straight up. The result is a unit vector; the center
        // and move-point arguments are not used.
        double temp = (Rate + 90) / 180 * Mathf.PI;
        Vector3 result = new Vector3(Mathf.Cos((float)temp), Mathf.Sin((float)temp)).normalized;
        return result;
    }

    IEnumerator AutoEnable(float delay)
    {
        yield return new WaitForSeconds(delay);
        interactable = true;
    }
    void PlayCharContainerEnterAnim()
    {
        m_CharContainer.transform.DOLocalMoveX(0, 0.5f).SetEase(m_CharContainerEnterAnim);
        m_CharContainer.SetActive(true);
    }
    /// <summary>
    /// Entry animation: blocks input and the back action, straightens the buttons, waits 0.3
    /// seconds plus delay, spins active buttons with the alternating direction pattern, then after
    /// charInitTime + 0.1 seconds restores input and runs callback, or tells the back action true
    /// when there is none.
    /// </summary>
    IEnumerator CharEnterAnim(float delay, System.Action callback = null, bool playCharBoxAnim = false)
    {
        onBackInterfaceAction(false);
        interactable = false;

        for (int i = 0; i < allCharButtons.Length; i++)
        {
            allCharButtons[i].TweenOnRevertAngle(0.1f);
        }
        yield return new WaitForSeconds(0.3f + delay);
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            int direction = 0;
            if ((i % 2) == 0)
                direction = 1;
            else
                direction = -1;
            if (i >= (_levelInfo.mapSize / 2))
            {
                direction *= -1;
            }
            if (allCharButtons[i].gameObject.activeSelf)
                allCharButtons[i].SevenTweenOnInit(direction);

        }
        yield return new WaitForSeconds(m_TweenParam.charInitTime + 0.1f);
        interactable = true;
        if (callback != null)
        {
            callback();
        }
        else
        {
            onBackInterfaceAction(true);
        }
    }
    public void PlayCharEnterAnim(float delay = 0, System.Action callback = null)
    {
        StartCoroutine(CharEnterAnim(delay, callback));
    }
    /// <summary>
    /// Level-to-level wheel transition: gathers the buttons to the center and after 0.5 seconds
    /// takes fresh buttons from the pool when the map size differs from the lastMapSize argument.
    /// Each button then gets its letter and golden flag, new slot positions are computed and the
    /// buttons move out in 0.1 seconds. The parameter hides the field of the same name, which this
    /// method does not update.
    /// </summary>
    public IEnumerator SetPassCharAnim(int lastMapSize)
    {
        bool isRepeatLayoutPosition = false;
        if (levelInfo.mapSize != lastMapSize)
        {
            isRepeatLayoutPosition = true;
        }
        List<CharButton> lastCharButtons = new List<CharButton>();
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            lastCharButtons.Add(allCharButtons[i]);
            lastCharButtons[i].transform.DOLocalMove(Vector3.zero, 0.1f).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(0.5f);
        if (isRepeatLayoutPosition)
        {
            P_PoolHelper.BackToPool(m_CharButtonPool);
            allCharButtons = new CharButton[_levelInfo.mapSize];

            for (int i = 0; i < _levelInfo.mapSize; i++)
            {
                string n = 0 + i.ToString();
                GameObject getCharButton = null;
                for (int j = 0; j < m_CharButtonPool.Count; j++)
                {
                    if (m_CharButtonPool.Pool[j].name == n)
                    {
                        getCharButton = m_CharButtonPool.Pool[j];
                        break;
                    }
                }
                getCharButton.SetActive(true);
                getCharButton.transform.SetParent(m_CharPosition.transform, true);
                getCharButton.transform.localPosition = Vector3.zero;
                getCharButton.transform.localScale = Vector3.one;
                allCharButtons[i] = getCharButton.GetComponent<CharButton>();
            }
        }
        for (int i = 0; i < allCharButtons.Length; i++)
        {
			// The letter comes from the map column written as the second character of the button
			// name.
			string s = map[0, System.Int32.Parse(allCharButtons[i].name[1].ToString())].ToString();

            //判断金币字母是否为当前字母
			bool b = s.Equals(_levelInfo.goldenLetter) && !IsSolved() && m_GoldenLetterIdx<0;


            m_CharStyle.fontSize = m_CharStyle.fontSizes[_levelInfo.mapSize - 1];
            allCharButtons[i].Init(_levelInfo.mapSize,
            s,
				b && !IsSolved() && m_GoldenLetterIdx <0,
				m_CharStyle,
				m_LayoutParams[_levelInfo.mapSize - 1].charSize,
				-allCharPotion[i].normalized * m_LayoutParams[_levelInfo.mapSize - 1].clickDeviation);
        }
        SetCharPosition(_levelInfo.mapSize, m_CharStyle.charDistance[_levelInfo.mapSize - 1]);
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            allCharButtons[i].transform.DOLocalMove(allCharPotion[i], 0.1f).SetEase(Ease.Linear);
        }

    }
    /// <summary>
    /// Gives each button its letter from map[0, column], the column being the name's second digit,
    /// so "03" reads map[0, 3]. The golden flag is set when the letter is the level's golden letter
    /// on a new level with none earned yet. On a tutorial level, buttons whose columns do not
    /// appear in the first solution path are shown pressed and kept in disableButtonChar.
    /// </summary>
    private void SetCharButtonsInfo()
    {
        for (int i = 0; i < allCharButtons.Length; i++)
        {
            bool b = false;
            string c = map[0, System.Int32.Parse(allCharButtons[i].name[1].ToString())].ToString();
            b = c.Equals(_levelInfo.goldenLetter) 
                && GameApp.player.IsNewLevel()
                && m_GoldenLetterIdx < 0;
            m_CharStyle.fontSize = m_CharStyle.fontSizes[_levelInfo.mapSize - 1];
            allCharButtons[i].Init(_levelInfo.mapSize,
                                   c,b,
                                   m_CharStyle,
                                   m_LayoutParams[_levelInfo.mapSize - 1].charSize,
                                   -allCharPotion[i].normalized * m_LayoutParams[_levelInfo.mapSize - 1].clickDeviation);
        }

        if (m_isTutorialLevel)
        {
            tutorialSln = new List<List<CharVector2>>();
            LevelFactory.GetSimpleLevelSolutionEntrance(ref tutorialSln, levelInfo.words, map, levelInfo.mapSize);
            List<CharVector2> initSln = tutorialSln[0];
            for(int i = 0; i < levelInfo.mapSize; i++)
            {
                bool useInSolution = false;
                for(int j = 0; j < initSln.Count; j++)
                {
                    if (i == initSln[j].y)
                    {
                        useInSolution = true;
                        break;
                    }
                }
                if (!useInSolution)
                {
                    CharButton cb = FindCharBtn("0" + i);
                    cb.OnEffectivePress();
                    disableButtonChar.Add(cb);
                }
            }
        }
    }
    public void HintAnswerBox(AnswerBox box, string w = null, bool useAnim = false, bool hasStar = false)
    {
        box.ToHinted(w, useAnim, hasStar);
    }
    /// <summary>
    /// Picks the spelling a hint reveals. Normal mode returns the first level word with the target
    /// slot's length that is not already a recorded answer: with words "ten" and "net" and "net"
    /// recorded, hinting either 3-letter slot gives "ten". It returns null when all such words are
    /// recorded; crossword mode returns the slot's own solution.
    /// </summary>
    private string GetHintWord(int hintWordIndex)
    {
        if (gameMode != GameMode.Crossy)
        {
            for (int i = 0; i < _levelInfo.words.Length; i++)
            {
                //取得单词长度与提示单词相同的项
                if (_levelInfo.words[i].Length == _levelInfo.words[hintWordIndex].Length)
                {
                    bool flag = true;
                    for (int j = 0; j < _levelInfo.words.Length; j++)
                    {
                        if (_levelInfo.words[i].Equals(m_recordInfo.revaealedWords[j]))
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        return _levelInfo.words[i];
                    }
                }
            }
        }
        else
        {
            return _levelInfo.solutionInfo[hintWordIndex].word;
        }
        return null;
    }
    /// <summary>
    /// Checks that word can be built from the level's letters with each letter used once; every
    /// match marks the queue letter '-'. With letters "loop", "pool" and "polo" pass while "plop"
    /// fails for lack of a second "p"; an empty word passes.
    /// </summary>
    private bool isLoadAnswerRight(string word)
    {
        char[] tempOb = new char[_levelInfo.queue.Length];
        tempOb = _levelInfo.queue.ToCharArray();
        int isRight = 0;
        for (int i = 0; i < word.Length; i++)
        {
            for (int j = 0; j < tempOb.Length; j++)
            {
                if (word[i] == tempOb[j])
                {
                    isRight++;
                    tempOb[j] = '-';
                    break;
                }
            }
        }
        if (isRight == word.Length)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Non-golden reveals start the box coroutine with a delay of index × charRevealInterval + 0.3
    /// seconds (0.42 for index 2 at 0.06) and return at once. Golden reveals wait 0.5 seconds,
    /// start the box, and raise the golden letter event once the box's reveal time plus its stagger
    /// has passed.
    /// </summary>
    public IEnumerator RevealAnswerBox(AnswerBox box,string w = null,int index =0 ,bool isGoldLetter = false, bool isStarWord = false)
    {
        if (!isGoldLetter)
        {
            StartCoroutine(box.ToRevealed(w, false, index * m_TweenParam.charRevealInterval + 0.3f, false, isStarWord,isGoldLetter));
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(box.ToRevealGoldLetter(w, index * m_TweenParam.charRevealInterval));
            yield return new WaitForSeconds(AnswerBox.revealGoldLetterTime + index * m_TweenParam.charRevealInterval);
            onLetterRevealed.Invoke(box.WordIndex,box.CharIndex,true);
        }
    }

    private void LogAllBoxInfo()
    {
        int goldenLetterCount = 0;
        string[] wordOflevel = new string[10];
        for (int i = 0; i < allAnswerBoxes.Count; i++)
        {
            if (allAnswerBoxes[i].CharIndexOfAll > -1)
            {
                int wordIndex = allAnswerBoxes[i].WordIndex;
                int charIndex = allAnswerBoxes[i].CharIndexOfAll;
                wordOflevel[wordIndex] += allAnswerInfos[wordIndex][charIndex].value;
                if (allAnswerBoxes[i].isGoldenLetter)
                {
                    goldenLetterCount++;
                }
            }
        }
    }
    /// <summary>
    /// Turns the container and column layouts on for one frame and then off. The groups lay out the
    /// boxes during that frame; once disabled they no longer reposition children, so the computed
    /// positions stay.
    /// </summary>
    public void RebuildAnswerLayout()
    {
        if (gameMode == GameMode.Crossy)
        {
            return ;
        }
        answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;
        for (int i = 0; i < answerCloumns.Count; i++)
        {
            answerCloumns[i].GetComponent<VerticalLayoutGroup>().enabled = true;
        }
        WaitForFramesDo(1, () =>
        {
            answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
            for (int i = 0; i < answerCloumns.Count; i++)
            {
                answerCloumns[i].GetComponent<VerticalLayoutGroup>().enabled = false;
            }

        });
    }
    /// <summary>
    /// Disables the container, column and line layouts, then re-enables them all on the next frame,
    /// leaving them enabled so they lay the boxes out again.
    /// </summary>
    public void RebuildAnswerLayoutOnCycling()
    {
        if (gameMode == GameMode.Crossy)
        {
            return ;
        }
        answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
        for (int i = 0; i < answerCloumns.Count; i++)
        {
            answerCloumns[i].GetComponent<VerticalLayoutGroup>().enabled = false;
        }
        for (int i = 0; i < answerLines.Count; i++)
        {
            answerLines[i].GetComponent<HorizontalLayoutGroup>().enabled = false;
        }
        WaitForFramesDo(1, () =>
        {
            answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;
            for (int i = 0; i < answerCloumns.Count; i++)
            {
                answerCloumns[i].GetComponent<VerticalLayoutGroup>().enabled = true;
            }
            for (int i = 0; i < answerLines.Count; i++)
            {
                answerLines[i].GetComponent<HorizontalLayoutGroup>().enabled = true;
            }
        });
    }
    /// <summary>
    /// Re-reads the tutorial_levels parameter on each call; a listed level counts only while its
    /// record is not solved.
    /// </summary>
    public bool IsTutorialLevel(int level)
    {
        List<int> levelList = new List<int>();

        string[] levelarr;
        string strs = AY_Data.GetString("gameparams", "tutorial_levels", ParamsUtils.GetDefault<string>("tutorial_levels"));
        levelarr = strs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string text in levelarr)
        {
            int levelvalue;
            int.TryParse(text, out levelvalue);
            levelList.Add(levelvalue);
        }

        return ((levelList.IndexOf(level) > -1) && !m_recordInfo.isSolved);
    }
    /// <summary>
    /// DestroyImmediate removes the objects at once; the list keeps the destroyed references until
    /// InitAnswer clears it.
    /// </summary>
    public void DestroyAnswercloumn()
    {
        for (int i = 0; i < answerCloumns.Count; i++)
        {
            DestroyImmediate(answerCloumns[i]);
        }
    }
    public AnswerBox GetAnswerBox(int wordIdx, int charIdx)
    {
        return answerBoxes[wordIdx][charIdx];
    }
    public List<AnswerBox> GetAnswerBoxes(int wordIdx)
    {
        return answerBoxes[wordIdx];
    }

    public void PlayAnswerExitAnim()
    {
    }

    public void PlayAnswerEnterAnim()
    {
    }
    #endregion
    #region Level properties
    /// <summary>
    /// 取得关卡信息
    /// </summary>
    /// <value>The level info.</value>
    public LevelInfo levelInfo
    {
        get
        {
            return _levelInfo;
        }
    }

    /// <summary>
    /// 取得关卡ID
    /// </summary>
    /// <value>The level identifier.</value>
    public int Level
    {
        get
        {
            return _level;
        }
    }

    /// <summary>
    /// 答案区是否完成初始化
    /// </summary>
    public bool answerInited
    {
        get
        {
            return _answerInited;
        }
    }

    /// <summary>
    /// Normal mode lists each word whose first cell is hidden. Crossword mode adds one entry per
    /// hidden cell, counting a shared cell once under the first word that holds it, so an index can
    /// repeat: a word with two hidden cells of its own gives [i, i].
    /// </summary>
    private void GetUnrevealedAnswerIndices(ref List<int> indices)
    {
        indices.Clear();
        if (gameMode != GameMode.Crossy)
        {
            for (int i = 0; i < answerInfos.Count; i++)
            {
                if (!answerInfos[i][0].revealed)
                {
                    indices.Add(i);
                }
            }
        }
        else
        {
            Dictionary<LayoutAnswerGroupBase.AnswerInfo, int> dic = new Dictionary<LayoutAnswerGroupBase.AnswerInfo, int>();
            for (int i = 0; i < answerInfos.Count; i++)
            {
                for (int j = 0; j < answerInfos[i].Count; j++)
                {
                    LayoutAnswerGroupBase.AnswerInfo info = answerInfos[i][j];
                    if (!info.revealed && !dic.ContainsKey(info))
                    {
                        dic.Add(info, i);
                        indices.Add(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Joins the map letters along the path: with row "tca", the path (0, 2), (0, 0) gives "at".
    /// </summary>
    private string GetPressedString()
    {
        string resultStr = string.Empty;
        for (int i = 0; i < pressedButtons.Count; i++)
        {
            resultStr += map[pressedButtons[i].x, pressedButtons[i].y];
        }
        return resultStr;
    }

    public string pressedString
    {
        get
        {
            return _pressedString;
        }
    }

    /// <summary>
    /// recover false clears the text without raising onPressedStrChanged.
    /// </summary>
    public void DisplayPressedText(bool recover = true)
    {
        if (recover)
        {
            _pressedString = GetPressedString();
            onPressedStrChanged.Invoke();
        }
        else
        {
            _pressedString = string.Empty;
        }
    }

    /// <summary>
    /// 初始化关卡点击按钮(从对象池取出)
    /// </summary>
    public void InitCharacters()
    {
        // Vertical offset per map size; other sizes keep the current offset. LayoutCharButtons
        // must run before SetCharButtonsInfo, which reads the buttons and slot positions it sets.
        if (_levelInfo.mapSize == 3)
        {
            m_CharPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -60);
        }
        else if(_levelInfo.mapSize == 4)
        {
            m_CharPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        }
        else if (_levelInfo.mapSize == 5)
        {
            m_CharPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10);

        }
        else if (_levelInfo.mapSize == 6)
        {
            m_CharPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        }
        else if (_levelInfo.mapSize == 7)
        {
            m_CharPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10);

        }
        LayoutCharButtons();
        SetCharButtonsInfo();
    }

    /// <summary>
    /// 初始化答案区(从对象池取出)
    /// </summary>
    public void InitAnswer()
    {
        // Destroys the previous level's boxes, builds new ones through the active layout group and
        // restores the golden-letter index. It needs InitLevel first, for the layout group and for
        // isNewLevel.
        if (answerCloumns != null)
        {
            DestroyAnswercloumn();
        }
        if (m_crossylayoutAnswerGroup.transform.childCount > 0)
        {
            DestoryChilds(m_crossylayoutAnswerGroup.transform);
        }
        allAnswerBoxes.Clear();
        answerBoxes.Clear();
        answerLines.Clear();
        answerCloumns.Clear();
        m_layoutAnswerGroup.CreateAnswerPool(_levelInfo);
        if (gameMode != GameMode.Crossy)
        {
            RebuildAnswerLayoutOnCycling();
        }
        InitGoldLetterIdx();
        _answerInited = true;
    }
    /// <summary>
    /// Relies on DestroyImmediate detaching each child at once; with the deferred Destroy,
    /// childCount would not drop within the loop and it would not end.
    /// </summary>
    private void DestoryChilds(Transform transform)
    {
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    private void ParseJsonMapInfo(JSONNode levelJsn)
    {
        _levelInfo = new LevelInfo(levelJsn, _level);
    }

    /// <summary>
    /// 关卡地图创建
    /// </summary>
    void CreateMap()
    {
        // Clears any drag left from the previous level, then builds map as a single row from the
        // level's letter queue and builds the answer cells from the record.
        isMoving = false;
        canSwipeChar = true;
        currPressedButtonPos = new CharVector2(-1, -1);
        lastPressedButtonPos = new CharVector2(-1, -1);
        pressedButtons.Clear();

        map = new char[1, _levelInfo.mapSize];
        for (int i = 0; i < _levelInfo.mapSize; i++)
        {
            map[0, i] = _levelInfo.queue[i];
        }
        _answerInited = false;
        answerInfos.Clear();
        allAnswerInfos.Clear();
        string[] wordList = _levelInfo.words;
        // Normal mode: one cell per letter. A recorded answer fills and reveals all cells;
        // otherwise the first hinted[i] cells take their letters from hintWords, so 2 hints on
        // "stone" give hinted "s" and "t". Both cell lists hold the same objects.
        if (gameMode != GameMode.Crossy)
        {
            for (int i = 0; i < wordList.Length; i++)
            {
                answerInfos.Add(new List<LayoutAnswerGroupBase.AnswerInfo>());
                allAnswerInfos.Add(new List<LayoutAnswerGroupBase.AnswerInfo>());
                int tempHint = -1;
                for (int j = 0; j < wordList[i].Length; j++)
                {
                    LayoutAnswerGroupBase.AnswerInfo answerInfo = new LayoutAnswerGroupBase.AnswerInfo();
                    if (m_recordInfo.revealed[i] && m_recordInfo.revaealedWords[i] != null)
                    {
                        answerInfo.value = m_recordInfo.revaealedWords[i][j].ToString();
                    }
                    answerInfos[i].Add(answerInfo);
                    tempHint++;
                    if (m_recordInfo.revealed[i])
                    {
                        answerInfo.value = m_recordInfo.revaealedWords[i][j].ToString();
                        answerInfo.revealed = true;
                    }
                    else if (tempHint < m_recordInfo.hinted[i])
                    {
                        answerInfo.value = m_recordInfo.hintWords[i][j].ToString();
                        answerInfo.hinted = true;
                    }
                    allAnswerInfos[i].Add(answerInfo);
                }
            }
        }
        else
        {
            // Crossword mode: each grid cell gets the code y + x × maxLen, maxLen being the larger
            // grid side, so in a 5 × 4 grid column 2, row 3 maps to 13. A cell met a second time
            // reuses its object and is flagged repeatWord, which is how crossing words share
            // letters and star rewards.
            Dictionary<int, LayoutAnswerGroupBase.AnswerInfo> dic = new Dictionary<int, LayoutAnswerGroupBase.AnswerInfo>();
            int maxLen = Mathf.Max(_levelInfo.realMapsize.row, _levelInfo.realMapsize.column);
            for (int i = 0; i < levelInfo.solutionInfo.Length; i++)
            {
                SolutionInfo info = levelInfo.solutionInfo[i];
                string word = info.word;
                int col = info.col;
                int row = info.row;
                int dir = info.direction;
                answerInfos.Add(new List<LayoutAnswerGroupBase.AnswerInfo>());
                allAnswerInfos.Add(new List<LayoutAnswerGroupBase.AnswerInfo>());
                for (int j = 0; j < word.Length; j++)
                {
                    Vector2 pos = Vector2.zero;
                    if (dir == (int)LayoutDirection.right)
                    {
                        pos = new Vector2(col + j, row);
                    }
                    else if (dir == (int)LayoutDirection.down)
                    {
                        pos = new Vector2(col, row + j);
                    }
                    int code = (int)(pos.y + pos.x * maxLen);
                    if (dic.ContainsKey(code))
                    {
                        LayoutAnswerGroupBase.AnswerInfo ansInfo = dic[code];
                        ansInfo.repeatWord = true;
                        answerInfos[i].Add(ansInfo);
                        allAnswerInfos[i].Add(ansInfo);
                    }
                    else
                    {
                        LayoutAnswerGroupBase.AnswerInfo answerInfo = new LayoutAnswerGroupBase.AnswerInfo();
                        if (m_recordInfo.revealed[i])
                        {
                            if (m_recordInfo.revaealedWords[i] != null)
                            {
                                answerInfo.value = m_recordInfo.revaealedWords[i][j].ToString();
                            }
                            answerInfo.hasRewarded = true;
                        }
                        answerInfo.index = code;
                        for (int k = 0; k < _levelInfo.StarPos.Count; k++)
                        {
                            if (pos == _levelInfo.StarPos[k])
                            {
                                answerInfo.isStar = true;
                                break;
                            }
                        }
                        answerInfos[i].Add(answerInfo);
                        dic.Add(code, answerInfo);
                        // Hints are restored per cell from the codes saved in hintIdxs.
                        if (m_recordInfo.hintIdxs.Contains(code.ToString()))
                        {
                            answerInfo.hinted = true;
                            answerInfo.value = word[j].ToString();
                        }
                        allAnswerInfos[i].Add(answerInfo);
                    }
                }
                if (m_recordInfo.revealed[i])
                {
                    for (int k = 0; k < m_recordInfo.revaealedWords[i].Length; k++)
                    {
                        answerInfos[i][k].value = m_recordInfo.revaealedWords[i][k].ToString();
                        answerInfos[i][k].revealed = true;
                        answerInfos[i][k].hasRewarded = true;
                    }
                }
            }
            // repeatIdxList collects each word's positions of shared cells, which
            // GetRightAnswerIndex matches letters against.
            SolutionInfo[] solutionInfos = _levelInfo.solutionInfo;
            for (int i = 0; i < answerInfos.Count; i++)
            {
                solutionInfos[i].repeatIdxList.Clear();
                for (int j = 0; j < answerInfos[i].Count; j++)
                {
                    if (answerInfos[i][j].repeatWord)
                    {
                        solutionInfos[i].repeatIdxList.Add(j);
                    }
                }
            }
        }
    }
    private void ClearInfoCount()
    {
        clickCount = 0;
        wordRepeat = 1;
        pressRightCount = 0;
        pressErrorCount = 0;
        pressLenghtCount = 0;
    }
    /// <summary>
    /// 初始化关卡
    /// </summary>
    /// <param name="mapInfo">Map info.</param>
    public void InitLevel(GameMode mode, JSONNode mapInfo, int level)
    {
        // Order matters: the level must be parsed before ReDefineGameMode reads its type, the mode
        // must be final before the layout group and record key are chosen, and the record must be
        // loaded before CreateMap builds cells from it.
        gameMode = mode;
        _level = level;

        ParseJsonMapInfo(mapInfo);
        ReDefineGameMode();
        if (gameMode != GameMode.Crossy)
        {
            m_layoutAnswerGroup = m_normallayoutAnswerGroup;
        }
        else
        {
            m_layoutAnswerGroup = m_crossylayoutAnswerGroup;
        }
        m_layoutAnswerGroup.CalcAnswerLayout(levelInfo.words.Length,_levelInfo);

        InitSprites(_levelInfo.mapSize);


        TryPressCount = 0;
        _pressedString = string.Empty;
        DisplayPressedText(false);
        LoadRecordInfo();

        CreateMap();
        ClearInfoCount();
        ResetExtraList();
    }

    /// <summary>
    /// Level type 1 switches Normal to Crossy and type 0 switches Crossy to Normal, in GameApp.Mode
    /// too; other modes stay as they are.
    /// </summary>
    void ReDefineGameMode()
    {
        if (gameMode == GameMode.Normal)
        {
            if (_levelInfo.type == 1)
            {
                gameMode = GameMode.Crossy;
                GameApp.Mode = GameMode.Crossy;

            }
        }
        else if (gameMode == GameMode.Crossy)
        {
            if (_levelInfo.type == 0)
            {
                gameMode = GameMode.Normal;
                GameApp.Mode = GameMode.Normal;

            }
        }
    }

    /// <summary>
    /// Replaces curLevelExtraList with the manager's list for this level (Master mode uses its
    /// fixed key) and filters that list in place.
    /// </summary>
    private void ResetExtraList()
    {
        curLevelExtraList.Clear();
        int tempLevel = _level;
        switch (gameMode)
        {
            case GameMode.Master:
                tempLevel = 3000000;
                break;
            default:
                break;
        }
        List<string> hidenList = new List<string>();
        curLevelExtraList = answerWordsMgr.LevelExtraWordsCur(tempLevel.ToString());
        if (curLevelExtraList.Count > 0)
        {
            IsExtraCurValid(ref curLevelExtraList);
        }

    }

    public void UninitLevel()
    {
        // Stops every coroutine of this component, pending reveals and reward delays included,
        // before tearing down; _levelInfo stays null until the next InitLevel.
        StopAllCoroutines();

        StopSimulatePlay();

        if (allCharButtons != null)
        {
            for (int i = 0; i < allCharButtons.Length; i++)
            {
                allCharButtons[i].CharacterButtonDisable();
            }
        }
        _levelInfo = null;
    }

    /// <summary>
    /// Normal mode counts words with a revealed first cell; crossword mode needs every cell of
    /// every word revealed and returns false at the first gap. A level with no words is not solved.
    /// </summary>
    public bool IsSolved()
    {
        int revealedAnsCount = 0;
        if (gameMode != GameMode.Crossy)
        {
            for (int i = 0; i < answerInfos.Count; i++)
            {
                if (answerInfos[i][0].revealed)
                {
                    revealedAnsCount++;
                }
            }
        }
        else
        {
            for (int i = 0; i < answerInfos.Count; i++)
            {
                bool revealed = true;
                for (int j = 0; j < answerInfos[i].Count; j++)
                {
                    if (!answerInfos[i][j].revealed)
                    {
                        revealed = false;
                        break;
                    }
                }
                if (revealed)
                {
                    revealedAnsCount++;
                }
                else
                {
                    return false;
                }
            }
        }
        return answerInfos.Count > 0 && (revealedAnsCount >= answerInfos.Count);
    }

    #endregion  //Level properties
    #region 声音调用
    /// <summary>
    /// Sound hooks: presses pass the path position, and a right answer passes the word length minus
    /// one, 3 for a 4-letter word.
    /// </summary>
    private void AudioOnCBClicks(int index)
    {
        if (CharPressedSoundAction != null)
            CharPressedSoundAction(index);
    }
    private void AudioOnRightAnswer(int index = 1, bool ifLast = false)
    {
        if (WordRightSoundAction != null)
            WordRightSoundAction(_levelInfo.words[index].Length - 1, ifLast);
    }
    private void AudioOnRepeatAnswer(int index = 1)
    {
        if (WordRepeatSoundAction != null)
            WordRepeatSoundAction(index);
    }
    private void AudioOnErrorAnswer(int index = 1)
    {
        if (WordErrorSoundAction != null)
            WordErrorSoundAction(index);
    }
    #endregion

    #region hint
    /// <summary>
    /// First word with a cell neither hinted nor revealed; normal mode skips solved words. -1 when
    /// nothing is left to hint.
    /// </summary>
    private int GetNextHintWordIndex()
    {
        int index = -1;
        for (int i = 0; i < answerInfos.Count; i++)
        {
            if (gameMode != GameMode.Crossy && answerInfos[i][0].revealed)
            {
                continue;
            }
            for (int j = 0; j < answerInfos[i].Count; j++)
            {
                if (!answerInfos[i][j].hinted && !answerInfos[i][j].revealed)
                {
                    index = i;
                    return index;
                }
            }
        }
        return index;
    }

    public bool CanUseHint(int Count)
    {
        return GoodsManager.coinCount >= Count;
    }

    /// <summary>
    /// 使用提示
    /// </summary>
    /// <param name="useHintCount">Use hint.</param>
    public bool UseHint(int useHintCount,bool isReward = false , bool saveHintInfo = true)
    {
        // Reveals one letter; the coin check is skipped for reward hints. The chosen word keeps
        // its hint spelling or gets one from GetHintWord, and its first cell that is neither
        // hinted nor revealed is hinted, so 2 hints on "stone" lead to "o". Returns false when
        // coins are short or nothing can be hinted.
        if (!CanUseHint(useHintCount) && !isReward)
        {
            return false;
        }
        UseHintOnRightWord = false;
        AudioHelper.PlaySound("Usehints");

        int hintIndex = 0;
        bool renewLayout = false;
        int nextHintWordIndex = this.GetNextHintWordIndex();
        if (nextHintWordIndex == -1)
            return false;

        string str = string.Empty;
        if (answerInfos[nextHintWordIndex][0].hinted)
        {
            str = m_recordInfo.hintWords[nextHintWordIndex];
        }
        else
        {
            str = GetHintWord(nextHintWordIndex);
        }
        if (str == null)
            return false;
        m_recordInfo.hintWords[nextHintWordIndex] = str;

        for (int IndexLength = 0; IndexLength < _levelInfo.words[nextHintWordIndex].Length; IndexLength ++)
        {
            //如果hint字母不是之前已有字母
            if (!answerInfos[nextHintWordIndex][IndexLength].hinted && !answerInfos[nextHintWordIndex][IndexLength].revealed)
            {
                LayoutAnswerGroupBase.AnswerInfo theInfo = answerInfos[nextHintWordIndex][IndexLength];
                theInfo.hinted = true;
                if (gameMode == GameMode.Crossy)
                {
                    // Crossword hints store the cell code so CreateMap can restore them, and take
                    // the letter from the level word.
                    m_recordInfo.hintIdxs.Add(theInfo.index.ToString());
                    theInfo.value = _levelInfo.words[nextHintWordIndex][IndexLength].ToString();
                }
                // When this hint completes the word and auto-show is on, the word is recorded with
                // the hint spelling and finished through OnRightAnswer as a hint-driven call.
                if (WillUseHintAutoShowAnswer(IndexLength, answerInfos[nextHintWordIndex])
                    && m_UseHintAutoShowAnswer)
                {
                    hasCheckedRepeat = false;
                    interactable = false;
                    m_recordInfo.revaealedWords[nextHintWordIndex] = str;
                    StartCoroutine(OnRightAnswer(nextHintWordIndex, 2, true, true, true));
                    renewLayout = true;
                    answerInfos[nextHintWordIndex][IndexLength].value = m_recordInfo.hintWords[nextHintWordIndex][IndexLength].ToString();
                    // The golden-letter check here looks at the hinted letter alone.
                    if (CanSetGoldenLetter(answerInfos[nextHintWordIndex][IndexLength].value))
                    {
                        SetGoldLetterIdx(nextHintWordIndex);
                    }
                    HintAnswerBox(answerBoxes[nextHintWordIndex][IndexLength], answerInfos[nextHintWordIndex][IndexLength].value,true,false);
                    UseHintOnRightWord = true;
                }
                else
                {
                    answerInfos[nextHintWordIndex][IndexLength].value = m_recordInfo.hintWords[nextHintWordIndex][IndexLength].ToString();
                    HintAnswerBox(answerBoxes[nextHintWordIndex][IndexLength], answerInfos[nextHintWordIndex][IndexLength].value,true,false);
                    // In crossword mode a shared cell can complete the crossing word, which is
                    // then finished without a level-up check.
                    if (gameMode == GameMode.Crossy && theInfo.repeatWord)
                    {
                        int aw = GetAnotherWordRevealedByHint(nextHintWordIndex, IndexLength);
                        if (aw >= 0)
                        {
                            StartCoroutine(OnRightAnswer(aw, 2, true, false));
                        }
                    }
                }
                hintIndex = IndexLength;
                break;
            }
        }

        // Every call that hinted a letter saves the record and reports the hint through
        // SetHintGTA.
        SaveRecordInfo();
        SetHintGTA(nextHintWordIndex, hintIndex, useHintCount, isReward);
        // Normal mode returns true while the level is unsolved and this word is not recorded as
        // revealed, or when the hint finished the word; crossword mode returns true.
        if (gameMode != GameMode.Crossy)
        {
            if (!IsSolved() && !m_recordInfo.revealed[nextHintWordIndex] || renewLayout)
            {
                return true;
            }
        }
        else 
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Normal mode: only the last letter completes a word. Crossword mode: also true when every
    /// later cell is already hinted or revealed, so hinting cell 1 of a word whose cells 2 and 3
    /// are revealed completes it.
    /// </summary>
    private bool WillUseHintAutoShowAnswer(int index,List<LayoutAnswerGroupBase.AnswerInfo> list)
    {
        if (gameMode != GameMode.Crossy)
        {
            return index == (list.Count - 1);
        }
        else
        {
            if (index == (list.Count - 1))
                return true;

            for (int i = index + 1; i < list.Count; i++)
            {
                if (!list[i].revealed
                    && !list[i].hinted)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Only in Normal mode, on a new level and for a string containing the golden letter: true when
    /// exactly one recorded word contains it. Callers record the current word first, so a count of
    /// one means no other word holds the letter.
    /// </summary>
    private bool CanSetGoldenLetter(string str)
    {
        if (GameApp.Mode == GameMode.Normal
                        && GameApp.player.IsNewLevel()
                        && str.Contains(_levelInfo.goldenLetter))
        {
            bool flag = false;
            int count = 0;
            for (int i = 0; i < recordInfo.revaealedWords.Length; i ++)
            {
                if (!string.IsNullOrEmpty(_levelInfo.goldenLetter) && recordInfo.revaealedWords[i].Contains(_levelInfo.goldenLetter))
                {
                    count++;
                }
            }
            if (count == 1)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }
        return false;
    }


    /// <summary>
    /// Reports the hint through ConsumeItem with a title of word number, letter number (both
    /// counted from 1), recorded answers longer than one character, and word count. A hint on the
    /// third letter of word 1 with answers "cat", "0", "dog" gives "1|3|cat,dog|3".
    /// </summary>
    private void SetHintGTA(int hintWordIndex, int charIndex, int useHintCount, bool isreward)
    {
        string consumeOtherTitle = string.Empty;
        string hintwordAnswer = string.Empty;
        for (int i = 0; i < _levelInfo.words.Length; i++)
        {

            if (m_recordInfo.revaealedWords[i].Length >= 2)
            {
                hintwordAnswer = hintwordAnswer + "," + m_recordInfo.revaealedWords[i];
            }

        }
        if (hintwordAnswer.Length > 1)
        {
            hintwordAnswer = hintwordAnswer.Substring(1, hintwordAnswer.Length - 1);
        }
        consumeOtherTitle = (hintWordIndex + 1).ToString()
            + "|" + (charIndex + 1) + "|" + hintwordAnswer + "|" + levelInfo.words.Length;
        RalbeVex.Public.AY_ItemMgr.ConsumeItem ("coin", useHintCount, null, consumeOtherTitle, "hint");

    }
    #endregion

    #region Save&Get Info
    public RecordInfo recordInfo
    {
        get
        {
            return m_recordInfo;
        }
    }

    /// <summary>
    /// Clears saveAsNormal so the winning save keeps the "v" prefix, then saves with the level-up
    /// reset.
    /// </summary>
    public void OnWinSaveRecordInfo()
    {
        saveAsNormal = false;
        SaveRecordInfo(true);
    }
    /// <summary>
    /// Each mode has its own storage section; Fetched mode is keyed by puzzle id and the others by
    /// level. Modes outside these four are not saved.
    /// </summary>
    private void SaveRecordInfo(bool isLevelUp = false)
    {
		
		string str = FromatRecordInfo(isLevelUp);
        // A record loaded with the "g" prefix keeps it: "v=2|..." is written as "g=2|...".
        if (saveAsNormal)
        {
            str = "g" + str.Substring(1);
        }
        if (gameMode == GameMode.Normal || gameMode == GameMode.Crossy)
        {
            RalbeVex.Public.AY_Data.SetString("hintrecorder", _level.ToString(), str,true);
        }
        else if (gameMode == GameMode.Daily)
        {
            RalbeVex.Public.AY_Data.SetString("dailyrecorder", _level.ToString(), str,true);
        }
        else if (gameMode == GameMode.Fetched)
        {
            RalbeVex.Public.AY_Data.SetString("create_puzzle_recorder", GameApp.player.fetchedPuzzleID, str,true);
        }
        else if (gameMode == GameMode.Master)
        {
            RalbeVex.Public.AY_Data.SetString("masterrecorder", _level.ToString(), str,true);
        }

    }

    /// <summary>
    /// Builds the stored string. isSolved only moves from false to true. On level-up every word's
    /// hints and answer are reset; otherwise hint counts only grow to the number of hinted cells,
    /// and a revealed first cell marks the word revealed. For letters "tac", words "cat" and "act"
    /// with "cat" found, the result is "v=2|t=0|h=0,0|r=cat,0|c=act@3:2|s=00".
    /// </summary>
    private string FromatRecordInfo(bool isLevelUp = false)
    {
        if (!m_recordInfo.isSolved)
        {
            m_recordInfo.isSolved = IsSolved();
        }
        // isSolutioned is cleared on every save.
        m_recordInfo.isSolutioned = false;
        int[] tempLoadHintArray = new int[levelInfo.words.Length];
        for (int IndexPressed = 0; IndexPressed < answerInfos.Count; IndexPressed ++)
        {
            if (isLevelUp)
            {
                m_recordInfo.hinted[IndexPressed] = 0;
                bool allRevealed = true;
                if (allRevealed)
                {
                    m_recordInfo.revealed[IndexPressed] = false;
                    m_recordInfo.revaealedWords[IndexPressed] = "0";
                }
            }
            else
            {
                for (int j = 0; j < answerInfos[IndexPressed].Count; j ++)
                {
                    if (answerInfos[IndexPressed][j].hinted)
                    {
                        tempLoadHintArray[IndexPressed] ++;
                    }
                }
                if (m_recordInfo.hinted[IndexPressed] < tempLoadHintArray[IndexPressed])
                {
                    m_recordInfo.hinted[IndexPressed] = tempLoadHintArray[IndexPressed];
                }
                if (!m_recordInfo.revealed[IndexPressed] && answerInfos[IndexPressed][0].revealed)
                {
                    m_recordInfo.revealed[IndexPressed] = true;
                }
            }
        }

        RecordInfo ri = new RecordInfo();
        int count = m_recordInfo.hinted.Length;
        ri.hinted = new int[count];
        ri.revaealedWords = new string[count];
        for (int i = 0; i < m_recordInfo.hinted.Length; i++)
        {
            if (isLevelUp)
            {
                ri.hinted[i] = 0;
            }
            else
            {
                ri.hinted[i] = m_recordInfo.hinted[i];
            }
        }
        for (int i = 0; i < m_recordInfo.revealed.Length; i++)
        {
            // Tutorial levels store "0" for every answer.
            if (!isTutorialLevel)
            {
                ri.revaealedWords[i] = m_recordInfo.revealed[i] ? m_recordInfo.revaealedWords[i] : "0";
            }
            else
            {
                ri.revaealedWords[i] = "0";
            }
        }
        ri.isSolutioned = m_recordInfo.isSolutioned;
        ri.isSolved = m_recordInfo.isSolved;
        if (gameMode == GameMode.Crossy)
        {
            if (isLevelUp)
            {
                ri.hintIdxs = new List<string>();
            }
            else
            {
                ri.hintIdxs = m_recordInfo.hintIdxs;
            }
        }
        ri.ver = "2";
        ri.type = gameMode == GameMode.Crossy ? "1" : "0";
        // The code is compared on the next load to detect changed level data.
        ri.code = GetLevelStatus(_levelInfo);
        ri.userStarWord = m_recordInfo.userStarWord;
        ri.userStarIdx = m_recordInfo.userStarIdx;
        return ri.ToString();
    }
    /// <summary>
    /// Loads the record for this level and mode, "n" when none. Strings starting "v=" or "g=" use
    /// the field format of RecordInfo.ToString, others the older underscore format. Both paths fill
    /// hintedRecord and revealedRecord, which ParseRevealedInfo and then ParseHintedInfo turn into
    /// arrays; that order matters because the hint spelling depends on the recorded answers.
    /// </summary>
    private void LoadRecordInfo()
    {
        m_recordInfo = new RecordInfo();
        string recordInfoStr = null;
        if (gameMode == GameMode.Normal || gameMode == GameMode.Crossy)
        {
            recordInfoStr = RalbeVex.Public.AY_Data.GetString("hintrecorder", _level.ToString(), "n");
        }
        else if (gameMode == GameMode.Daily)
        {
            recordInfoStr = RalbeVex.Public.AY_Data.GetString("dailyrecorder", _level.ToString(), "n");
        }
        else if (gameMode == GameMode.Fetched)
        {
            recordInfoStr = RalbeVex.Public.AY_Data.GetString("create_puzzle_recorder", GameApp.player.fetchedPuzzleID, "n");
        }
        else if (gameMode == GameMode.Master)
        {
            recordInfoStr = RalbeVex.Public.AY_Data.GetString("masterrecorder", _level.ToString(), "n");
        }
        bool isNewVersion = CheckRecordType(recordInfoStr);
        // A reset record takes the old-format path and becomes a fresh record.
        if (NeedResetRecord(isNewVersion))
        {
            recordInfoStr = "n";
            isNewVersion = false;
        }
        // A record starting with "g" drops the golden letter for this level and keeps the prefix
        // on later saves.
        if (recordInfoStr.StartsWith("g"))
        {
            _levelInfo.goldenLetter = string.Empty;
            SetGoldLetterIdx(-1);
            saveAsNormal = true;
        }

        if (isNewVersion)
        {
            #region version 2
            // Fields by position: 0 version, 1 type, 2 hints, 3 answers, 4 level code, 5 flags.
            string[] tempLoadRecordArray = recordInfoStr.Split('|');

            hintedRecord.Clear();
            revealedRecord.Clear();

            string tempStr = tempLoadRecordArray[0];
            string[] tempStrArray = tempStr.Split('=');
            if (tempStrArray[0] == "v" || tempStrArray[0] == "g")
            {
                recordInfo.ver = tempStrArray[1];
            }
            tempStr = tempLoadRecordArray[1];
            tempStrArray = tempStr.Split('=');
            if (tempStrArray[0] == "t")
            {
                recordInfo.type = tempLoadRecordArray[1].Split('=')[1];
            }
            tempStr = tempLoadRecordArray[4];
            tempStrArray = tempStr.Split('=');
            string prevLevelInfo = string.Empty;
            if (tempStrArray[0] == "c")
            {
                prevLevelInfo = tempStrArray[1];
            }

            tempStr = tempLoadRecordArray[5];
            tempStrArray = tempStr.Split('=');
            // The second flag digit sets isSolved, which is then forced true when the selected
            // level is below the top level or not above the stored LevelFinished value; the first
            // digit is isSolutioned.
            if (tempStrArray[0] == "s")
            {
                recordInfo.isSolutioned = tempStrArray[1][0] == '1';
                #region----蛋疼的状态取得(因为handle全用回以前的，所以由isSolved取代以前r=里面的)
                int tempValue = RalbeVex.Public.AY_Data.GetInt("apprecorder", "LevelFinished", -1);
                if (tempValue > -1)
                {
                    recordInfo.isSolved = GameApp.player.SelectedLevel <= tempValue;
                }
                #endregion
                recordInfo.isSolved = tempStrArray[1][1] == '1';
                if (GameApp.player.SelectedLevel < GameApp.player.TopLevel || GameApp.player.SelectedLevel <= tempValue)
                {
                    m_recordInfo.isSolved = true;
                }
            }

            // Stored progress is migrated instead of read when the stored type disagrees with the
            // mode or the stored level code differs from the current level's.
            bool isNewLevelInfo = (gameMode == GameMode.Crossy && recordInfo.type != "1")
                || (gameMode != GameMode.Crossy && recordInfo.type != "0");
            if (!isNewLevelInfo)
            {
                isNewLevelInfo = GetCurLevelStatus() != prevLevelInfo;
            }

            tempStr = tempLoadRecordArray[2];
            tempStrArray = tempStr.Split('=');
            if (!isNewLevelInfo)
            {
                if (tempStrArray[0] == "h")
                {
                    // Hints are comma counts per word, and crossword records add cell codes after
                    // "@". Answers may carry star entries after "@" as index_word, so
                    // "r=cat,0@2_dog" gives answers cat and 0 and the star word dog at index 2.
                    string[] hintinfo = tempStrArray[1].Split('@');
                    hintedRecord.AddRange(hintinfo[0].Split(','));
                    if (recordInfo.type == "1")
                    {
                        string[] hintIdxs = hintinfo[1].Split(',');
                        recordInfo.hintIdxs.AddRange(hintIdxs);

                    }
                }

                tempStr = tempLoadRecordArray[3];
                tempStrArray = tempStr.Split('=');
                if (tempStrArray[0] == "r")
                {
                    string infoStr = tempStrArray[1];
                    if (infoStr.Contains("@"))
                    {
                        string[] allinfoStr = infoStr.Split('@');
                        revealedRecord.AddRange(allinfoStr[0].Split(','));
                        if (allinfoStr.Length > 1)
                        {
                            string[] starStrs = allinfoStr[1].Split(',');
                            for (int i = 0; i < starStrs.Length; i++)
                            {
                                string[] star = starStrs[i].Split('_');
                                recordInfo.userStarWord.Add(star[1]);
                                recordInfo.userStarIdx.Add(int.Parse(star[0]));
                            }
                        }
                    }
                    else
                    {
                        revealedRecord.AddRange(tempStrArray[1].Split(','));
                    }
                }
            }
            else
            {//答案信息不同新算法


                //记录迁移算法
                int hintTotalCount = 0;

                #region get hintTotalCount
                // The hint total is the number of stored cell codes for crossword records,
                // otherwise the sum of the per-word counts.
                if (tempStrArray[0] == "h")
                {
                    string[] hintinfo = tempStrArray[1].Split('@');
                    if (recordInfo.type == "1")
                    {
                        if (hintinfo.Length > 1)
                        {
                            string hintInfoIndexs = hintinfo[1];
                            if (!string.IsNullOrEmpty(hintInfoIndexs))
                            {
                                string[] idxs = hintInfoIndexs.Split(',');
                                hintTotalCount = idxs.Length;
                            }
                            else
                            {
                                hintTotalCount = 0;
                            }
                        }
                    }
                    else
                    {
                        string[] strs = tempStrArray[1].Split(',');
                        for (int i = 0; i < strs.Length; i++)
                        {
                            int hintValue = 0;
                            if (int.TryParse(strs[i], out hintValue))
                            {
                                hintTotalCount += hintValue;
                            }
                        }
                    }
                }
                #endregion
                // Normal mode spreads the total over the words in order: fully covered words
                // become answered with all letters hinted, the first partly covered word gets the
                // rest, and a fully covered last word keeps one letter open. For "cat", "dog",
                // "bird" and 7 hints, cat and dog are answered and bird gets 1 hint; with 10 hints
                // bird gets 3 hints and stays open.
                if (gameMode != GameMode.Crossy)
                {
                    for (int i = 0; i < _levelInfo.words.Length; i++)
                    {
                        int wordLength = _levelInfo.words[i].Length;
                        if (hintTotalCount >= wordLength)
                        {
                            hintTotalCount -= wordLength;
                            if (i == _levelInfo.words.Length - 1)
                            {
                                hintedRecord.Add((wordLength - 1).ToString());
                                revealedRecord.Add("0");
                            }
                            else
                            {

                                hintedRecord.Add(wordLength.ToString());
                                revealedRecord.Add(_levelInfo.words[i]);
                            }
                        }
                        else if (hintTotalCount > 0)
                        {
                            hintedRecord.Add(hintTotalCount.ToString());
                            revealedRecord.Add("0");
                            hintTotalCount = 0;
                        }
                        else
                        {
                            hintedRecord.Add("0");
                            revealedRecord.Add("0");
                        }
                    }
                }
                else //crossword
                {
                    // Crossword mode hands out the total as cell codes word by word, skipping
                    // codes already present. A word walked to its last cell is recorded as
                    // answered, and one where the hints run out is recorded as partly hinted.
                    for (int i = 0; i < levelInfo.solutionInfo.Length; i++)
                    {
                        SolutionInfo info = levelInfo.solutionInfo[i];
                        string word = info.word;
                        int col = info.col;
                        int row = info.row;
                        int dir = info.direction;
                        int maxLen = Mathf.Max(_levelInfo.realMapsize.row, _levelInfo.realMapsize.column);
                        if (hintTotalCount > 0)
                        {
                            for (int j = 0; j < word.Length; j++)
                            {
                                int hintCount = 0;
                                Vector2 pos = Vector2.zero;
                                if (dir == (int)LayoutDirection.right)
                                {
                                    pos = new Vector2(col + j, row);
                                }
                                else if (dir == (int)LayoutDirection.down)
                                {
                                    pos = new Vector2(col, row + j);
                                }
                                int code = (int)(pos.y + pos.x * maxLen);
                                if (recordInfo.hintIdxs.IndexOf(code.ToString()) < 0)
                                {
                                    recordInfo.hintIdxs.Add(code.ToString());
                                    hintTotalCount--;
                                    hintCount++;
                                }
                                if (j == word.Length - 1)
                                {
                                    hintedRecord.Add(hintCount.ToString());
                                    revealedRecord.Add(word);
                                }
                                if (hintTotalCount <= 0 && hintCount > 0)
                                {
                                    hintedRecord.Add(hintCount.ToString());
                                    revealedRecord.Add("0");
                                    break;
                                }
                            }

                        }
                        else if (hintTotalCount <= 0)
                        {
                            hintedRecord.Add("0");
                            revealedRecord.Add("0");
                        }
                    }
                    // Migration leaves the last word open: if it was recorded as answered it
                    // reverts to "0" with one hint fewer.
                    if (revealedRecord[revealedRecord.Count - 1] != "0")
                    {
                        revealedRecord[revealedRecord.Count - 1] = "0";
                        int num = int.Parse(hintedRecord[revealedRecord.Count - 1]);
                        hintedRecord[revealedRecord.Count - 1] = (num - 1).ToString();
                    }
                }
            }

            #endregion
        }
        else
        {
            #region version 1
            // Old format: an "s" record becomes a fresh solved record, and "n" or anything not
            // starting with "q" or "g" a fresh unsolved one; other records are read and rebuilt
            // when IsRecordStrange finds them inconsistent.
            bool loadFetchData = false;
            if (recordInfoStr.StartsWith("s"))
            {
                recordInfoStr = CreateNewRecordInfo(true);
            }
            else if (recordInfoStr == "n" || (recordInfoStr[0] != 'q' && recordInfoStr[0] != 'g'))
            {
                recordInfoStr = CreateNewRecordInfo();
            }
            else
            {
                loadFetchData = true;
            }
            m_recordInfo.valueString = recordInfoStr;
            string[] tempLoadRecordArray = m_recordInfo.valueString.Split('_');

            if (loadFetchData)
            {
                bool recordStrange = IsRecordStrange(tempLoadRecordArray);
                if (recordStrange)
                {
                    tempLoadRecordArray = CreateNewsplittedInfo(tempLoadRecordArray);
                }
            }

            hintedRecord.Clear();
            revealedRecord.Clear();
            //记录提示数据 记录已经揭开的数据
            for (int i = 1; i < tempLoadRecordArray.Length - 2; i ++)
            {
                if (i - 1 < (tempLoadRecordArray.Length - 3) / 2)
                {
                    hintedRecord.Add(tempLoadRecordArray[i]);
                }
                else
                {
                    revealedRecord.Add(tempLoadRecordArray[i]);
                }
            }

            //根据记录增加相应的statue
            int tempValue = RalbeVex.Public.AY_Data.GetInt("apprecorder", "LevelFinished", -1);
            // The last token is the solved flag, forced true as in the new format; the one before
            // it is isSolutioned.
            m_recordInfo.isSolved = tempLoadRecordArray[tempLoadRecordArray.Length - 1] == "1";
            if (GameApp.player.SelectedLevel < GameApp.player.TopLevel || GameApp.player.SelectedLevel <= tempValue)
            {
                m_recordInfo.isSolved = true;
            }
            m_recordInfo.isSolutioned = tempLoadRecordArray[tempLoadRecordArray.Length - 2] == "1";
            #endregion
        }
        // A level counts as new until its record says solved.
        isNewLevel = !recordInfo.isSolved;

        ParseRevealedInfo(revealedRecord);
        ParseHintedInfo(hintedRecord);
    }
    /// <summary>
    /// Progress is discarded when the crossword tutorial has not been shown and the player is on
    /// the crossword tutorial level (default 60) as both top and selected level, or when a
    /// crossword level has an old-format record.
    /// </summary>
    private bool NeedResetRecord(bool isNewVersion = false)
    {
        if (!RalbeVex.Public.AY_Data.GetBool("eventrecorder", "ShowCrossyTutorial", false))
        {
            int crossyLevel = RalbeVex.Public.AY_Data.GetInt("gameparams", "crossy_tutorial_level", 60);
            if (GameApp.player.TopLevel == crossyLevel && GameApp.player.SelectedLevel == crossyLevel)
            {
                return true;
            }
        }
        if (gameMode == GameMode.Crossy && !isNewVersion)
        {
            return true;
        }
        return false;
    }
    private bool CheckRecordType(string recordInfoStr)
    {
        if (recordInfoStr.StartsWith("v=") || recordInfoStr.StartsWith("g="))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Fingerprint for detecting changed level data: the level's letters sorted, "@", then either
    /// runs of equal consecutive word lengths as length:count or the current level's crossword
    /// layout. Letters "tca" with words "at", "ta", "cat" give "act@2:2,3:1".
    /// </summary>
    private string GetLevelStatus(LevelInfo curlevelInfo)
    {
        char[] arr = curlevelInfo.queue.ToCharArray();
        System.Array.Sort(arr);
        string infoStr = new string(arr);
        if (curlevelInfo.type != 1)
        {
            string[] words = curlevelInfo.words;
            int len = 0;
            string str = string.Empty;
            int count = 0;
            for (int i = 0; i < words.Length; i++)
            {
                int wordLen = words[i].Length;
                if (len != wordLen)
                {
                    if (len > 0)
                    {
                        str += count.ToString();
                    }
                    count = 1;
                    len = wordLen;
                    if (i != 0)
                    {
                        str += ",";
                    }
                    str += wordLen.ToString() + ":";
                    if (i == words.Length - 1)
                    {
                        str += count.ToString();
                    }
                }
                else
                {
                    count++;
                    if (i == words.Length - 1)
                    {
                        str += count.ToString();
                    }
                }
            }
            infoStr += "@" + str;
        }
        else
        {
            infoStr += "@" + _levelInfo.layout;
        }
        return infoStr;
    }
    private string GetCurLevelStatus()
    {
        return GetLevelStatus(_levelInfo);
    }

    private void PrintRecordInfoDetailList(List<RecordInfoDetail> list)
    {
        string str = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            str += list[i].ToString() + "|";
        }

    }


    /// <summary>
    /// Rebuilds an inconsistent old-format record for the current words. Stored answers that fit
    /// the letters keep their hint counts, and hints of other entries go to a pool. Each level word
    /// then takes a matching stored answer with its hints, else a stored answer of the same length
    /// with 0 hints, else "0". Leftover answers add their hints to the pool, which fills open words
    /// in order, whole words first and then a partial hint.
    /// </summary>
    private string[] CreateNewsplittedInfo(string[] splittedInfo)
    {
        List<RecordInfoDetail> revealedWordsLeft = new List<RecordInfoDetail>();
        List<string> hintedStr = new List<string>();
        int hintCountLeft = 0;
        int wordStart = (splittedInfo.Length - 3) / 2 + 1;
        for (int i = wordStart; i < splittedInfo.Length - 2; i++)
        {
            string word = splittedInfo[i];
            if (word.Length > 1 && isLoadAnswerRight(word))
            {
                RecordInfoDetail rid = new RecordInfoDetail(word);
                int hintcount = 0;
                if (int.TryParse(splittedInfo[i - wordStart + 1], out hintcount))
                {
                    rid.hintCount = hintcount;
                }
                revealedWordsLeft.Add(rid);
            }
            else
            {
                int hintcount = 0;
                if (int.TryParse(splittedInfo[i - wordStart + 1], out hintcount))
                {
                    hintCountLeft += hintcount;
                }
            }
        }
        List<string> revealedWords = new List<string>();
        int finishWord = 0;
        int lastMatchIdx = 0;
        for (int i = 0; i < levelInfo.words.Length; i++)
        {
            string word = levelInfo.words[i];
            RecordInfoDetail rid = revealedWordsLeft.Find(p => { return p.word == word; });
            if (rid != null)
            {
                revealedWords.Add(word);
                hintedStr.Add(rid.hintCount.ToString());
                revealedWordsLeft.Remove(rid);
                finishWord++;
            }
            else
            {
                RecordInfoDetail rid2 = revealedWordsLeft.Find(p => { return p.word.Length == word.Length; });
                if (rid2 == null)
                {
                    revealedWords.Add("0");
                    hintedStr.Add("0");
                }
                else
                {
                    revealedWords.Add(rid2.word);
                    finishWord++;
                    hintedStr.Add("0");
                    revealedWordsLeft.Remove(rid2);
                }
            }
        }
        for (int i = 0; i < revealedWordsLeft.Count; i++)
        {
            hintCountLeft += revealedWordsLeft[i].hintCount;
        }
        for (int i = 0; i < levelInfo.words.Length; i ++)
        {
            if (revealedWords[i].Equals("0"))
            {
                string leftWord = levelInfo.words[i];
                if (hintCountLeft <= 0)
                {
                    break;
                }
                lastMatchIdx = i;
                if (hintCountLeft >= leftWord.Length)
                {
                    hintCountLeft -= leftWord.Length;
                    revealedWords[i] = leftWord;
                    hintedStr[i] = leftWord.Length.ToString();
                    finishWord++;
                }
                else
                {
                    hintedStr[i] = hintCountLeft.ToString();
                    hintCountLeft = 0;
                    break;
                }
            }
        }
        // If every word ended up answered, one is reopened: the last pool-filled word with all but
        // one letter hinted, or, when lastMatchIdx is 0, the last word with the leftover pool or
        // all but one letter hinted.
        if (finishWord >= levelInfo.words.Length)
        {
            if (lastMatchIdx == 0)
            {
                revealedWords[revealedWords.Count - 1] = "0";
                int last = levelInfo.words.Length;
                if (hintCountLeft >= levelInfo.words[last - 1].Length)
                {
                    hintedStr[last - 1] = (levelInfo.words[last - 1].Length - 1).ToString();
                }
                else
                {
                    hintedStr[last - 1] = hintCountLeft.ToString();
                }
            }
            else
            {
                hintedStr[lastMatchIdx] = (levelInfo.words[lastMatchIdx].Length - 1).ToString();
                revealedWords[lastMatchIdx] = "0";
            }
        }
        // The output keeps the old token layout and the original two flags.
        List<string> result = new List<string>();
        result.Add("q");
        result.AddRange(hintedStr);
        result.AddRange(revealedWords);
        int len = splittedInfo.Length;
        result.Add(splittedInfo[len - 2]);
        result.Add(splittedInfo[len - 1]);
        return result.ToArray();
    }
    /// <summary>
    /// Inconsistent when the word count differs, a hint count exceeds its word's length, or a
    /// stored answer longer than one letter cannot be built from the level's letters.
    /// </summary>
    private bool IsRecordStrange(string[] splittedInfo)
    {
        if ((splittedInfo.Length - 3) / 2 != levelInfo.words.Length)
        {
            return true;
        }
        int wordStart = (splittedInfo.Length - 3) / 2;
        for (int i = 0, len = _levelInfo.words.Length; i < len; i++)
        {
            int wordHintCount = 0;
            if (int.TryParse(splittedInfo[i + 1], out wordHintCount) && wordHintCount > _levelInfo.words[i].Length)
            {
                return true;
            }
            string w = splittedInfo[i + 1 + wordStart];
            if (w.Length > 1 && !isLoadAnswerRight(w))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fresh old-format record: "q", a "_0_0" pair per word (giving N hint zeros then N answer
    /// zeros), then the flags "_0_0", or "_0_1" for solved. Two unsolved words give
    /// "q_0_0_0_0_0_0".
    /// </summary>
    private string CreateNewRecordInfo(bool solved = false)
    {
        string str = "q";
        for (int i = 0; i < _levelInfo.words.Length; i++)
        {
            str += "_0_0";
        }
        if (solved)
        {
            str += "_0_1";
        }
        else
        {
            str += "_0_0";
        }
        return str;
    }

    /// <summary>
    /// Hint counts are padded with "0" for missing words and capped at the word length. Normal and
    /// Master modes hint with the word's recorded answer when there is one and otherwise with
    /// GetHintWord; Daily and Fetched always use GetHintWord. Crossword mode points hintWords at
    /// the level's word array and leaves all counts at 0.
    /// </summary>
    private bool ParseHintedInfo(List<string> splittedInfo)
    {
        m_recordInfo.hinted = new int[_levelInfo.words.Length];
        m_recordInfo.hintWords = new string[_levelInfo.words.Length];
        int hint = 0;
        for (int i = 0; i < _levelInfo.words.Length; i ++)
        {
            if (i >= splittedInfo.Count)
            {
                splittedInfo.Add("0");
            }
            if (gameMode == GameMode.Normal || gameMode == GameMode.Master)
            {
                hint = int.Parse(splittedInfo[i]);
                if (hint > _levelInfo.words[i].Length)
                {
                    hint = _levelInfo.words[i].Length;
                }
                m_recordInfo.hinted[i] = hint;
                if (hint != 0)
                {
                    if (m_recordInfo.revaealedWords[i].Length > 1)
                    {
                        m_recordInfo.hintWords[i] = m_recordInfo.revaealedWords[i];
                    }
                    else
                    {
                        string word = GetHintWord(i);
                        if (word != null)
                        {
                            m_recordInfo.hintWords[i] = word;
                        }
                    }
                }
            }
            else if (gameMode == GameMode.Daily)
            {
                hint = int.Parse(splittedInfo[i]);
                if (hint > _levelInfo.words[i].Length)
                {
                    hint = _levelInfo.words[i].Length;
                }
                m_recordInfo.hinted[i] = hint;
                if (hint != 0)
                {
                    string word = GetHintWord(i);
                    if (word != null)
                    {
                        m_recordInfo.hintWords[i] = word;
                    }
                }
            }
            else if (gameMode == GameMode.Fetched)
            {
                hint = int.Parse(splittedInfo[i]);
                if (hint > _levelInfo.words[i].Length)
                {
                    hint = _levelInfo.words[i].Length;
                }
                m_recordInfo.hinted[i] = hint;
                if (hint != 0)
                {
                    string word = GetHintWord(i);
                    if (word != null)
                    {
                        m_recordInfo.hintWords[i] = word;
                    }
                }
            }
            else if (gameMode == GameMode.Crossy)
            {
                m_recordInfo.hintWords = levelInfo.words;
            }
        }

        return true;
    }

    /// <summary>
    /// An entry longer than one character is kept only when it has the slot's length and can be
    /// built from the level's letters; otherwise it becomes "1". "1" stores the level's own word as
    /// answered and "0" an open word. Missing entries are open, and any other one-character entry
    /// leaves the slot unrevealed with no word.
    /// </summary>
    private void ParseRevealedInfo(List<string> splittedInfo)
    {
        m_recordInfo.revealed = new bool[_levelInfo.words.Length];
        m_recordInfo.revaealedWords = new string[_levelInfo.words.Length];
        //记录提示数据 记录已经揭开的数据
        //不区别是新版还是老版，都再判断一次记录的数据是不是正确
        for (int i = 0; i < _levelInfo.words.Length; i ++)
        {
            if (splittedInfo.Count > i)
            {
                if (splittedInfo[i].Length > 1)
                {
                    if (splittedInfo[i].Length == _levelInfo.words[i].Length)
                    {
                        if (isLoadAnswerRight(splittedInfo[i]))
                        {
                            m_recordInfo.revaealedWords[i] = splittedInfo[i];
                            m_recordInfo.revealed[i] = true;
                        }
                        else
                        {
                            splittedInfo[i] = "1";
                        }
                    }
                    else
                    {
                        splittedInfo[i] = "1";
                    }
                }
                if (splittedInfo[i] == "1")
                {
                    m_recordInfo.revaealedWords[i] = _levelInfo.words[i];
                    m_recordInfo.revealed[i] = true;
                }
                else if (splittedInfo[i] == "0")
                {
                    m_recordInfo.revealed[i] = false;
                    m_recordInfo.revaealedWords[i] = "0";
                }
            }
            else
            {
                m_recordInfo.revealed[i] = false;
                m_recordInfo.revaealedWords[i] = "0";
            }
        }
    }

    /// <summary>
    /// In-memory progress for one level; ToString writes the version-2 stored form.
    /// </summary>
    public class RecordInfo
    {
        public string valueString;
        public int[] hinted; // 记录提示了多少个字母(-1表示节点，0-这个词没有提示过，1-1个)
        public bool[] revealed; // 记录某个关的某个单词是否被解决
        public bool isSolutioned;
        public bool isSolved;
        public List<string> hintIdxs = new List<string>();
        public string[] hintWords; // 记录提示的单词
        /// <summary>
        /// Answer per word, "0" while the word is open.
        /// </summary>
        public string[] revaealedWords;
        public string ver;
        public string type;
        public string code;
        public List<string> userStarWord = new List<string>();
        public List<int> userStarIdx = new List<int>();
        /// <summary>
        /// Format: v=ver|t=type|h=hints|r=answers|c=code|s=flags. Star words follow the answers
        /// after "@" as index_word entries, and crossword hints add cell codes after "@".
        /// </summary>
        public override string ToString()
        {
            string hintStr = string.Empty;
            for (int i = 0; i < hinted.Length; i++)
            {
                hintStr += hinted[i].ToString();
                if (i != hinted.Length - 1)
                {
                    hintStr += ",";
                }
            }
            string revealed = string.Join(",", revaealedWords);
            if (userStarWord.Count > 0)
            {
                revealed += "@";
                for (int i = 0; i < userStarWord.Count; i++)
                {
                    revealed += userStarIdx[i] + "_" + userStarWord[i];
                    if (i != userStarWord.Count - 1)
                    {
                        revealed += ",";
                    }
                }
            }
            if (type == "1")
            {
                hintStr += "@" + string.Join(",", hintIdxs.ToArray());
            }
            return "v=" + ver
            + "|t=" + type
            + "|h=" + hintStr
            + "|r=" + revealed
            + "|c=" + code
            + "|s=" + (isSolutioned ? "1" : "0") + (isSolved ? "1" : "0");
        }

    }
    /// <summary>
    /// A stored answer and its hint count while an old record is rebuilt.
    /// </summary>
    public class RecordInfoDetail
    {
        public int hintCount;
        public string word;
        public RecordInfoDetail(string word, int hintCount = 0)
        {
            this.word = word;
            this.hintCount = hintCount;
        }
        public override string ToString()
        {
            return word + "," + hintCount;
        }
    }
    #endregion

    #region 回退
    private CanvasGroup _canvasGroup;
    private RectTransform guideHand;
    private Transform handImage;
    private List<List<CharVector2>> tutorialSln;
    private Coroutine simulateCoroutine = null;
    private bool simulatePlaying = false;
    public bool isNeedStopTutorialAnim = false;
    // 记录每次从白板进入关卡界面时，用于判断是否在教程关中是否使用hint一次性过关
    private int m_openWordsCount;
    private List<CharButton> disableButtonChar = new List<CharButton>();
    /// <summary>
    /// Gets or adds the CanvasGroup on first use and syncs it with the current interactable value.
    /// </summary>
    public CanvasGroup canvasGroup
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
                _canvasGroup.interactable = interactable;
                _canvasGroup.blocksRaycasts = interactable;
            }
            return _canvasGroup;
        }
    }
    /// <summary>用来标识该窗体是否可交互。当设置为不可交互时，其他地方可通过判断此值是否为true加以判别。
    /// 例如，打开菜单窗体前，设为false, 菜单打开后，游戏窗体可根据此值停止刷新画面，降低游戏性能消耗。</summary>
    private bool _interactable = true;
    /// <summary>
    /// Setting it pushes the value into the canvas group, so false also blocks raycasts to all
    /// child buttons.
    /// </summary>
    public virtual bool interactable
    {
        get
        {
            return _interactable;
        }

        // 这个值可用来设置窗体不可交互。例如，打开模态窗体后，其他其他窗体可暂时设为不可交互。
        set
        {
            _interactable = value;
            canvasGroup.interactable = value;
            canvasGroup.blocksRaycasts = value;
        }
    }
    private bool m_GroupsAllowInteraction = true;
    readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();
    public virtual bool IsInteractable()
    {
        return m_GroupsAllowInteraction && interactable;
    }
    /// <summary>
    /// Letters of the path the demo is showing; IsRightStep compares the swiped word with it.
    /// </summary>
    string gestureStr = string.Empty;
    int gestureWordIdx = -1;
    /// <summary>
    /// One demo loop: fades the guide hand in on the first letter, moves it 0.5 seconds per letter
    /// while pressing each button and drawing the line, releases, fades out and waits, then starts
    /// itself again while the demo runs. Three letters take 2.8 seconds, plus the line-cancel wait
    /// unless playGestureRightNow skips it. Setting RightStepUnlocked here is what lets the shown
    /// word count.
    /// </summary>
    private IEnumerator PlayGestureAnim(List<CharVector2> charList, bool playGestureRightNow = false)
    {
        gestureStr = GetGetstureAnimStr(charList);
        if (!playGestureRightNow)
        {
            yield return new WaitForSeconds(BezierPathGraphic.lineCancelUseTime);
        }
        RightStepUnlocked = true;
        CharButton charBtn = FindCharBtn(charList[0].x, charList[0].y);
        m_PointLine.OnBtnClick(charBtn.gameObject);
        guideHand.localPosition = charBtn.transform.localPosition;
        guideHand.transform.localScale = Vector3.one;
        guideHand.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        guideHand.GetComponent<CanvasGroup>().alpha = 0f;
        guideHand.gameObject.SetActive(true);
        m_PointLine.ShowTutorialLine(true, guideHand.gameObject);
        CanvasGroup group2 = guideHand.GetComponent<CanvasGroup>();
        group2.DOFade(1.0f, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);
        charBtn.OnEffectivePress();
        for (int i = 1; i < charList.Count; i++)
        {
            charBtn = FindCharBtn(charList[i].x, charList[i].y);
            Vector3 newPos = charBtn.transform.localPosition;
            guideHand.DOLocalMove(newPos, 0.5f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.5f);
            m_PointLine.OnBtnClick(charBtn.gameObject);
            charBtn.OnEffectivePress();
        }
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < charList.Count; i++)
        {
            charBtn = FindCharBtn(charList[i].x, charList[i].y);
            charBtn.TweenOnCancelPress(3);
        }
        CanvasGroup group = guideHand.GetComponent<CanvasGroup>();
        group.DOFade(0.0f, 0.3f);
        yield return new WaitForSeconds(0.1f);
        m_PointLine.OnBtnOut(2);
        yield return new WaitForSeconds(0.4f);
        guideHand.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // The restart uses the default argument, so every later loop waits for the line-cancel
        // time first.
        if (simulatePlaying)
        {
            simulateCoroutine = StartCoroutine(PlayGestureAnim(charList));
        }
    }
    string GetGetstureAnimStr(List<CharVector2> charList)
    {
        string str = string.Empty;
        for (int i = 0; i < charList.Count; i++)
        {
            CharButton charBtn = FindCharBtn(charList[i].x, charList[i].y);
            str += charBtn.CharacterText;
        }
        return str;
    }
    /// <summary>
    /// Stops the demo loop: removes the tutorial line, stops the coroutine, cancels pressed
    /// buttons, destroys the AY_Tween components on the hand and its image, and hides the hand.
    /// </summary>
    void PauseSimulatePlay()
    {
        m_PointLine.DestoryTutorialLine(true);
        if (simulateCoroutine != null)
        {
            StopCoroutine(simulateCoroutine);
            for (int i = 0; i < allCharButtons.Length; i++)
            {
                for (int j = 0; j < disableButtonChar.Count; j++)
                {
                    if (allCharButtons[i] != disableButtonChar[j])
                    {
                        allCharButtons[i].OnCancelPress(true);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            AY_Tween[] tweens1 = handImage.GetComponents<AY_Tween>();
            List<AY_Tween> tweenList1 = new List<AY_Tween>(tweens1);
            while(tweenList1.Count > 0)
            {
                tweenList1[0].enabled = false;
                Destroy(tweenList1[0]);
                tweenList1.RemoveAt(0);
            }
            tweens1 = null;
            AY_Tween[] tweens = guideHand.GetComponents<AY_Tween>();
            List<AY_Tween> tweenList = new List<AY_Tween>(tweens);
            while (tweenList.Count > 0)
            {
                tweenList[0].enabled = false;
                Destroy(tweenList[0]);
                tweenList.RemoveAt(0);
            }
            tweens = null;
            guideHand.gameObject.SetActive(false);
            simulateCoroutine = null;
        }
    }
    /// <summary>
    /// Restarts the demo only when no demo coroutine is stored, the demo is marked playing and the
    /// level is unsolved. It shows the first unrevealed answer and, unlike StartSimulatePlay1, does
    /// not read gestureWordIdx.
    /// </summary>
    void ResumeSimulatePlay()
    {
        if (simulateCoroutine == null && simulatePlaying && !IsSolved())
        {
            List<int> indices = new List<int>();
            GetUnrevealedAnswerIndices(ref indices);
            int unrevealedIndex = indices[0];
            simulateCoroutine = StartCoroutine(PlayGestureAnim(tutorialSln[unrevealedIndex]));
            List<Vector3> tempTutorSln = new List<Vector3>();
            for (int i = 0; i < tutorialSln[unrevealedIndex].Count; i++)
            {
                CharButton charBtn = FindCharBtn(tutorialSln[unrevealedIndex][i].x, tutorialSln[unrevealedIndex][i].y);
                tempTutorSln.Add(charBtn.transform.localPosition);
            }
        }
    }
    /// <summary>
    /// Starts the tutorial demo. wordIdx, when given, is remembered until the demo stops and used instead of the first
    /// unfinished answer. A new hand object is made on every call.
    /// </summary>
    public void StartSimulatePlay1(int wordIdx = -1,bool playGestureRightNow = false)
    {
        // StopSimulatePlay resets the remembered index to -1. tutorialSln is rebuilt from the
        // current map and read at the chosen answer index.
        if (wordIdx > -1)
        {
            gestureWordIdx = wordIdx;
        }
        m_isTutorialLevel = true;
        tutorialSln = new List<List<CharVector2>>();
        LevelFactory.GetSimpleLevelSolutionEntrance(ref tutorialSln, levelInfo.words, map, levelInfo.mapSize);

        GameObject handObj = Instantiate(m_GuideHandPrefab) as GameObject;
        handObj.name = "GuideHand";
        guideHand = handObj.GetComponent<RectTransform>();
        handImage = handObj.transform.GetChild(0);
        guideHand.SetParent(m_AnimLayer.transform);
        guideHand.localScale = Vector3.one;
        handObj.AddComponent<CanvasGroup>().alpha = 0f;
        simulatePlaying = true;
        if (!IsSolved())
        {
            List<int> indices = new List<int>();
            GetUnrevealedAnswerIndices(ref indices);
            int unrevealedIndex = indices[0];
            if (gestureWordIdx > -1)
            {
                unrevealedIndex = gestureWordIdx;
            }
            simulateCoroutine = StartCoroutine(PlayGestureAnim(tutorialSln[unrevealedIndex], playGestureRightNow));
            List<Vector3> tempTutorSln = new List<Vector3>();
            for (int i = 0; i < tutorialSln[unrevealedIndex].Count; i++)
            {
                CharButton charBtn = FindCharBtn(tutorialSln[unrevealedIndex][i].x, tutorialSln[unrevealedIndex][i].y);
                tempTutorSln.Add(charBtn.transform.localPosition);
            }
        }
    }

    private List<GameObject> tutorialPopLayerGameObjs = new List<GameObject>();

    /// <summary>
    /// 令目标对象的Canvas和GraphicsRaycaster生效，使得这个对象能获取到点击来拦截UI
    /// </summary>
    public void SetMaskShowDepth(GameObject go, int depth = 1,bool isPress = false)
    {
        // Records go for BackTutorialGos, gives it an overriding canvas at the given sorting
        // order, and enables a raycaster only when isPress is set, disabling an existing one
        // otherwise.
        tutorialPopLayerGameObjs.Add(go);
        Canvas canvas = go.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = go.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = depth;
        GraphicRaycaster gRaycaster = go.GetComponent<GraphicRaycaster>();
        if (isPress)
        {
            if (gRaycaster == null)
            {
                gRaycaster = go.AddComponent<GraphicRaycaster>();
            }
            else
            {
                gRaycaster.enabled = true;
            }
        }
        else
        {
            if (gRaycaster != null)
            {
                gRaycaster.enabled = false;
            }
        }
    }
    /// <summary>
    /// Undoes SetMaskShowDepth on every recorded object still alive by destroying its raycaster and
    /// canvas, then empties the list.
    /// </summary>
    public void BackTutorialGos()
    {
        foreach (var go in tutorialPopLayerGameObjs)
        {
            if (go == null)
            {
                continue;
            }
            GraphicRaycaster gRaycaster = go.GetComponent<GraphicRaycaster>();
            if (gRaycaster != null)
            {
                Destroy(gRaycaster);
            }
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.overrideSorting = false;
                Destroy(canvas);
            }
        }
        while (tutorialPopLayerGameObjs.Count > 0)
        {
            tutorialPopLayerGameObjs.RemoveAt(0);
        }
    }
    /// <summary>
    /// Full stop: pauses the demo, destroys the guide hand, marks the demo off and forgets the
    /// requested word.
    /// </summary>
    public void StopSimulatePlay()
    {
        PauseSimulatePlay();
        if (guideHand != null)
        {
            DestroyObject(guideHand.gameObject);
        }
        simulatePlaying = false;
        gestureWordIdx = -1;
    }
    #endregion

    #region hintUse

    public int openWordsCount
    {
        get
        {
            return m_openWordsCount;
        }
        set
        {
            m_openWordsCount = value;
        }
    }
    /// <summary>
    /// Skips the level when openWordsCount reaches the total letter count of the level's words;
    /// "cat" and "dog" need 6.
    /// </summary>
    public void IsUseHintLevelUp()
    {
        int count = 0;
        for (int i = 0; i < _levelInfo.words.Length; i++)
        {
            count += _levelInfo.words[i].Length;
        }
        if (m_openWordsCount >= count)
        {
            SkipCourseLevel();
        }
    }

    /// <summary>
    /// Ends a tutorial level at once: stops the demo, re-enables the buttons the tutorial disabled,
    /// saves the level as won if it was not, and raises onLevelUp with no delay.
    /// </summary>
    public void SkipCourseLevel()
    {
        StopSimulatePlay();
        for (int i = 0; i < disableButtonChar.Count; i++)
        {
            disableButtonChar[i].OnCancelPress(true);
            disableButtonChar[i].CharEnable();
        }
        disableButtonChar.Clear();
        if (!m_recordInfo.isSolved)
        {
            m_recordInfo.isSolved = true;
            OnWinSaveRecordInfo();
        }
        onLevelUp.Invoke(0f);
        if (m_isTutorialLevel)
        {
            m_isTutorialLevel = false;
        }
    }

    public UnityEngine.GameObject SetCrossWordPopUpWordsPath(int wordIdx, Sprite dashLine = null, Material mat = null, int depth = 1)
    {
        var go = m_crossylayoutAnswerGroup.SetCrossWordPopUpWordsPath(wordIdx,dashLine,mat,depth);
        return go;

    }
    public UnityEngine.GameObject SetCrossWordPopUpWordsPath(int wordIdx, GameObject dashLineObj)
    {
        var go = m_crossylayoutAnswerGroup.SetCrossWordPopUpWordsPath(wordIdx, dashLineObj);
        return go;
    }

    public void DestroyCrossWordDashLines(bool isStarTutorial = false)
    {
        if (isStarTutorial)
        {
            m_crossylayoutAnswerGroup.DestroyStarDashLines();
        }
        else
        {
            m_crossylayoutAnswerGroup.DestroyDashLines();
        }

    }
    #endregion
    #region struct
    /// <summary>
    /// Layout entry per map size. charSize and clickDeviation go to CharButton.Init, where the
    /// deviation scales a vector pointing from the button toward the center: a button at (0, 300)
    /// with deviation 20 gets (0, -20).
    /// </summary>
    [Serializable]
    public class LayoutParam
    {
        public string name;
        public Vector2 charSize = new Vector2(420, 420);
        public int clickDeviation = 0;

        public Sprite charNormal;
        public Sprite charSelected;

        public LayoutParam(string name = "0-0",
                           Vector2 charSize = new Vector2())
        {
            this.name = name;
            this.charSize = charSize;
        }
    }
    /// <summary>
    /// fontSizes and charDistance are indexed by mapSize - 1, so a 4-letter wheel uses font size
    /// 135 and radius 300.
    /// </summary>
    [Serializable]
    public class CharStyle
    {
        [NonSerialized]
        public Sprite background = null;
        [NonSerialized]
        public Sprite pressedBackground = null;
        public Color textColor = Color.black;
        public Color pressedTextColor = Color.white;
        public int[] fontSizes = { 60, 255, 170,135, 115, 75, 60 };
        public int[] charDistance = { 300, 300, 300, 300, 300, 300, 300 };
        [NonSerialized]
        public int fontSize = 10;
    }

    /// <summary>
    /// charInitTime is waited in CharEnterAnim, charRevealInterval staggers answer boxes,
    /// charRevealTime delays letter events, and charFallTime paces fall tweens.
    /// </summary>
    [Serializable]
    public class TweenParam
    {
        public float charInitTimeAll = 0.6f;
        public float charInitTime = 0.15f;
        //0~1
        public AnimationCurve charInitCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        public float charRevealTime = 0.3f;
        public float charRevealInterval = 0.06f;
        //0~1
        public AnimationCurve charRevealPosCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        //0.5~1
        public AnimationCurve charRevealScaCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        public float charFallTime = 0.4f;
        public AnimationCurve charFallCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        public float charReleaseTime = 0.4f;
        public AnimationCurve charReleaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// reavealAnswerUseAnim is passed to every AnswerBox open call.
    /// </summary>
    [Serializable]
    public class AnimParam
    {
        //使用动画作为单词拼出后的字母显示方式
        public bool toAnswerBoxAutoScale = false;
        public bool reavealAnswerUseAnim = true;
        public Vector3 toAnswerBoxCharScale = Vector3.zero;
    }
    #endregion
    #endregion
}
