/*
 * Defines the shared data and style types for a grid of answer letter boxes: per-letter state
 * records, per-word and flat lists of boxes, and style segments matched by a map size string. The
 * abstract component leaves its three layout hooks empty, so a subclass fills the lists and picks
 * the active segment. The getter properties hand out the same list instances, so callers can
 * change their contents directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class LayoutAnswerGroupBase : MonoBehaviour
{
	#region variables
	/// <summary>
	/// Per-letter state record; the subclass reads these as [word][letter], parallel to the box
	/// lists, and uses revealed, hinted and isStar to decide how each box is restored.
	/// </summary>
	public class AnswerInfo
	{
		public string value;
		public int index = -1;
		public bool hinted = false;
		public bool revealed = false;
		public bool inactive = false;
		public bool repeatWord = false;
		public bool isStar = false;
        public bool hasRewarded = false;
	}

    [SerializeField]
    protected CoreController m_CoreController;

    [SerializeField]
    protected GameObject m_AnswerCharPrefab;
    [SerializeField]
    protected GameObject m_AnswerContainer;

    /// <summary>
    /// Flat list holding each created box once; a cell shared by two crossing words appears here
    /// once but in both words' lists in m_answerBoxes.
    /// </summary>
    protected List<AnswerBox> m_allAnswerBoxes = new List<AnswerBox>();
    /// <summary>
    /// One inner list per word, in solution order, so m_answerBoxes[i][j] is letter j of word i.
    /// </summary>
    protected List<List<AnswerBox>> m_answerBoxes = new List<List<AnswerBox>>();
    protected List<List<AnswerInfo>> m_answerInfos = new List<List<AnswerInfo>>();
    protected List<List<AnswerInfo>> m_allAnswerInfos = new List<List<AnswerInfo>>();

    protected List<GameObject> m_answerCloumns = new List<GameObject>();
    protected List<GameObject> m_answerLines = new List<GameObject>();

    protected List<GameObject> m_specialAnswerLines = new List<GameObject>();
    protected List<List<AnswerBox>> m_specialAnswerBox = new List<List<AnswerBox>>();

	protected int[] m_starIndex = new int[2] {-1, -1};

    public List<List<AnswerInfo>> answerInfos { get { return m_answerInfos; } }
    public List<List<AnswerBox>> answerBoxes { get { return m_answerBoxes; } }

    public List<AnswerBox> allAnswerBoxes { get { return m_allAnswerBoxes; } }
    public List<List<AnswerInfo>> allAnswerInfos { get { return m_allAnswerInfos; } }
    public List<GameObject> answerLines { get { return m_answerLines; } }
    public List<GameObject> answerCloumns { get { return m_answerCloumns; } }

    public List<GameObject> specialAnswerLines { get { return m_specialAnswerLines; } }
    public List<List<AnswerBox>> specialAnswerBox { get { return m_specialAnswerBox; } }

    public GameObject answerContainer { get { return m_AnswerContainer; } }
	public int[] starIndex { get { return m_starIndex; } }
	#endregion variables

	#region interface
	/// <summary>
	/// Empty hooks so a subclass overrides only what it needs; in the crossword subclass
	/// CalcAnswerLayout must run before CreateAnswerPool, because pool creation reads the map size,
	/// cell size and segments it stores.
	/// </summary>
	public virtual void CreateAnswerPool(LevelInfo levelInfo, bool isSpecial = false, bool isFromWinSub = false)
	{
	}

	public virtual void InitAnswerStyleSprites()
	{
	}

	public virtual void CalcAnswerLayout(int answerWordsCount, LevelInfo _levelInfo)
	{
	}

    #endregion interface

    #region AnsBoxStyleSegment

    /// <summary>
    /// The sprite fields are NonSerialized and copied in at runtime from the active segment, so
    /// only segments, colors and font sizes are saved with the component.
    /// </summary>
    [System.Serializable]
    public class AnswerCharStyle
    {
        [System.NonSerialized]
        public Sprite background = null;
        [System.NonSerialized]
        public Sprite hintedBackground = null;
        [System.NonSerialized]
        public Sprite revealedBackground = null;
        [System.NonSerialized]
        public Sprite repeatGroud = null;
        [System.NonSerialized]
        public Sprite flashBackGround = null;
        [System.NonSerialized]
        public Sprite starBackGround = null;
        [System.NonSerialized]
        public Sprite specialBackGroud = null;

        public AnsBoxStyleSegment[] segments = null;
        [System.NonSerialized]
        public AnsBoxStyleSegment currSegment = null;

        public Color textColor = Color.black;
        public Color hintedTextColor = new Color(1.0f, 189 / 255.0f, 104 / 255.0f);
        public Color revealedTextColor = Color.white;
        public Color inactiveTextColor = Color.white;
        public Color repeatTextColor = Color.white;
        public Color goldLetterTextColor = Color.white;

        public int[] fontSizes = new int[] {10, 80, 67, 60, 55, 42, 38, 38, 38, 38, 38, 38};

        [HideInInspector]
        public int fontSize = 10;
    }

    /// <summary>
    /// Lets one size-matching lookup handle every segment kind; mapSize is an "x-y" string such as
    /// "5-4", split on '-'.
    /// </summary>
    public interface IParamSegment
    {
        string mapSize
        {
            get;
        }
    }

    [System.Serializable]
    public class AnsBoxStyleSegment : IParamSegment
    {
        [SerializeField]
        private string m_MapSize;
        public int fontSize;
        public int maxCountInLine = 6;
        public Vector2 answerSize = new Vector2(140, 140);
        public Vector2 spacing = new Vector2(10, 10);
        public Vector2 spaceSize = new Vector2(1, 1);

        public Sprite answerBg;
        public Sprite answerHinted;
        public Sprite answerRevealed;
        public Sprite answerReapeat;
        public Sprite answerFlash;
        public Sprite answerStar;
        public Sprite answerSpecial;

        /// <summary>
        /// The parameters overwrite the field initializers, so a segment built in code gets
        /// maxCountInLine 10 and zero vectors unless values are passed, while inspector-created
        /// ones start from the initializer values.
        /// </summary>
        public AnsBoxStyleSegment(string mapSize = "0-0", int maxCountInLine = 10, Vector2 answerSize = new Vector2(), Vector2 spacing = new Vector2(), Vector2 spaceSize = new Vector2())
        {
            m_MapSize = mapSize;
            this.maxCountInLine = maxCountInLine;
            this.answerSize = answerSize;
            this.spacing = spacing;
            this.spaceSize = spaceSize;
        }

        public string mapSize
        {
            get
            {
                return m_MapSize;
            }
        }
    }
    #endregion
}
