/*
 * Builds and sizes the grid of answer boxes for a word level. CalcAnswerLayout picks the column
 * and line counts and a matching entry of m_AnswerLayoutParams. CreateAnswerPool then derives a
 * scale coefficient, builds column and line objects under Unity layout groups, lets them lay out
 * for one frame and freezes them, and a coroutine fills each box's letter, style and revealed,
 * hinted or star state. The counts, answerParamIndex and scalecoefficient are shared state read by
 * every later step, so CalcAnswerLayout must run before CreateAnswerPool. For special levels,
 * SpecialAnswerSet first builds the words of a second LevelInfo loaded for the controller's Level,
 * then builds the current layout with its lines hidden, and SpecialAnsMove tweens the first set
 * onto matching current lines.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class LayoutNormalAnswerGroup : LayoutAnswerGroupBase
{
	[SerializeField] private bool m_RestrictAnswerFsize = false;

	[System.NonSerialized]
	public int answerLineCount = 0;	//答案行数
	private int answerColumnCount = 0;//答案列数

	/// <summary>
	/// Each entry's name is parsed as one digit of column count, then one digit of line count
	/// (first and last character), so "2-5" means two columns of five lines. Names with two-digit
	/// counts would not parse correctly. The constructor arguments here are name, maxCountInLine,
	/// answerSize, spacing and spaceSize, in that order.
	/// </summary>
	[SerializeField]
	private AnswerLayoutParam[] m_AnswerLayoutParams = new AnswerLayoutParam[]
	{
		new AnswerLayoutParam("1-1", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,24.0f), new Vector2(83.0f,24.0f)),
		new AnswerLayoutParam("2-2", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,100.0f), new Vector2(8.0f,100.0f)),
		new AnswerLayoutParam("2-3", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,50.0f), new Vector2(8.0f,50.0f)),
		new AnswerLayoutParam("2-4", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,15.0f), new Vector2(8.0f,15.0f)),
		new AnswerLayoutParam("2-5", 14, new Vector2(8.0f,8.0f), new Vector2(8.0f,16.0f), new Vector2(8.0f,16.0f)),
		new AnswerLayoutParam("2-6", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,15.0f), new Vector2(8.0f,15.0f)),
		new AnswerLayoutParam("2-7", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,12.0f), new Vector2(8.0f,12.0f)),
		new AnswerLayoutParam("2-8", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,10.0f), new Vector2(8.0f,10.0f)),
		new AnswerLayoutParam("3-6", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,10.0f), new Vector2(8.0f,10.0f)),
		new AnswerLayoutParam("3-7", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,10.0f), new Vector2(8.0f,10.0f)),
		new AnswerLayoutParam("3-8", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,10.0f), new Vector2(8.0f,10.0f)),
		new AnswerLayoutParam("3-9", 100, new Vector2(8.0f,8.0f), new Vector2(8.0f,10.0f), new Vector2(8.0f,10.0f))
	};

	public AnswerLayoutParam[] answerLayoutParams { get { return m_AnswerLayoutParams; } }

	/// <summary>
	/// Fixed scale coefficients used only by the single-column branch of AdjustAnswerSize, chosen
	/// by the line count (2, 3, 4 or 5).
	/// </summary>
	[SerializeField]
	private float m_TwoScale = 1.0f;
	[SerializeField]
	private float m_ThreeScale = 1.0f;
	[SerializeField]
	private float m_ForeScale = 1.0f;
	[SerializeField]
	private float m_FiveScale = 1.0f;

	/// <summary>
	/// Gap between boxes of one word, as a fraction of box width; it feeds both the line spacing
	/// and the width estimates.
	/// </summary>
	[SerializeField]
	private float m_AnswerSpaceXCoe = 0.05f;
	/// <summary>
	/// Gap factor between columns: AdjustAnswerSize multiplies it by answerSize.x, and the
	/// container spacing multiplies it by spaceSize.x. CalcAnswerLayout overwrites it for more than
	/// 27 words, and the new value then stays on the component.
	/// </summary>
	[SerializeField]
	private float m_AnswerSizeXCoe = 0.5f;
	/// <summary>
	/// Index into m_AnswerLayoutParams chosen by AnswerLayoutParamIndex; every size, sprite and
	/// font lookup uses it, so it must be set before those run.
	/// </summary>
	[System.NonSerialized]
	public int answerParamIndex = -1;
	[SerializeField]
	private Vector2 m_CharBoxSize = new Vector2(850.0f, 850.0f);
	/// <summary>
	/// Target total width in pixels that the multi-column branch of AdjustAnswerSize scales the
	/// widest row combination to.
	/// </summary>
	[SerializeField]
	private int m_MaxAnswerBoxLength = 980;

	[System.Serializable]
	public class AnswerLayoutParam
	{
		public string name;//答案最大行数、列数
		public int maxCountInLine = 6;//每行（列）最大答案数
		public Vector2 answerSize = new Vector2(140.0f, 140.0f);//答案框大小
		public Vector2 spacing = new Vector2(10.0f, 10.0f);//顶、底部间隔
		public Vector2 spaceSize = new Vector2(1.0f, 1.0f);
		public Sprite answerBg;
		public Sprite answerHinted;
		public Sprite answerRevealed;
		public Sprite answerReapeat;
		public Sprite answerFlash;

		public Sprite answerStar;
		public Sprite answerSpecial;

		/// <summary>
		/// Omitted vectors become zero, and every field set here replaces its initializer, so a
		/// default-constructed entry has zero sizes.
		/// </summary>
		public AnswerLayoutParam(string name = "0-0", int maxCountInLine = 10, Vector2 answerSize = default(Vector2),
			Vector2 spacing = default(Vector2), Vector2 spaceSize = default(Vector2))
		{
			this.name = name;
			this.maxCountInLine = maxCountInLine;
			this.answerSize = answerSize;
			this.spacing = spacing;
			this.spaceSize = spaceSize;
		}
	} 

	[SerializeField]
	private AnswerCharStyle m_AnswerCharStyle = new AnswerCharStyle();
	/// <summary>
	/// Multiplier applied to every box size, line spacing and font size of the current layout;
	/// CreateAnswerPool sets it before generating anything.
	/// </summary>
	private float scalecoefficient = 1;

	//根据实际答案及即将生成的布局计算系数
	private float AdjustAnswerSize(LevelInfo info)
	{	if (answerColumnCount > 1)
		{
			int newWordsLengthAll = 0;
			// Only the word at the end of each column is measured; for the last column that is the
			// final word, because that column may be shorter than answerLineCount.
			for (int i = 0; i < answerColumnCount; i++)
			{
				if (i < answerColumnCount - 1)
					newWordsLengthAll = newWordsLengthAll + info.words[(i + 1) * answerLineCount - 1].Length;
				else
					newWordsLengthAll = newWordsLengthAll + info.words[info.words.Length - 1].Length;
			}

			// Width in box units: all letters, plus the inner gaps of every word (letters minus
			// one per column), plus one column gap between each pair of columns.
			float totalMinWidth =
				(newWordsLengthAll + (newWordsLengthAll - answerColumnCount) * m_AnswerSpaceXCoe +
				(answerColumnCount - 1) * m_AnswerSizeXCoe) * m_AnswerLayoutParams[answerParamIndex].answerSize.x;
			float coefficient = m_MaxAnswerBoxLength / totalMinWidth;
			// Uses the candidate coefficient for the boxes but leaves the vertical gaps unscaled,
			// with answerLineCount + 1 gaps above, between and below the lines.
			float totalMinHeight = m_AnswerLayoutParams[answerParamIndex].answerSize.y * answerLineCount * coefficient +
				m_AnswerLayoutParams[answerParamIndex].spacing.y * (answerLineCount + 1);
			float answerContainerHeight = m_AnswerContainer.GetComponent<RectTransform>().rect.height;
			if (totalMinHeight < answerContainerHeight)
			{
				return coefficient;
			}
			else
			{
				// Solves height = spacing.y*(lines+1) + lines*answerSize.y*k for k, so the lines
				// fill the container height exactly.
				float fixCoefficient = (answerContainerHeight - m_AnswerLayoutParams[answerParamIndex].spacing.y * (answerLineCount + 1)) / (answerLineCount * m_AnswerLayoutParams[answerParamIndex].answerSize.y);
				return fixCoefficient;
			}
		}
		else
		{
			if (answerLineCount == 2)
				return m_TwoScale;
			if (answerLineCount == 3)
			{
				if (m_CoreController.isTutorialLevel)
				{
					return 1;
				}
				else
				{
					// This branch reads the controller's current levelInfo rather than the info
					// argument; it returns m_ThreeScale when the last word is longer than three
					// letters, and 20 otherwise.
					if (m_CoreController.levelInfo.words[m_CoreController.levelInfo.words.Length - 1].Length > 3)
					{
						return m_ThreeScale;
					}
					else
					{
						return 20;
					}
				}
			}
			if (answerLineCount == 4)
				return m_ForeScale;
			if (answerLineCount == 5)
				return m_FiveScale;

			return 1;
		}

	}

	/// <summary>
	/// Copies the seven sprites of the chosen layout entry into the shared char style that
	/// SetAllAnswerBoxInfo later passes to every box; answerParamIndex must already be set.
	/// </summary>
	public override void InitAnswerStyleSprites()
	{
		m_AnswerCharStyle.background = m_AnswerLayoutParams[answerParamIndex].answerBg;
		m_AnswerCharStyle.hintedBackground = m_AnswerLayoutParams[answerParamIndex].answerHinted;
		m_AnswerCharStyle.revealedBackground = m_AnswerLayoutParams[answerParamIndex].answerRevealed;
		m_AnswerCharStyle.repeatGroud = m_AnswerLayoutParams[answerParamIndex].answerReapeat;
		m_AnswerCharStyle.flashBackGround = m_AnswerLayoutParams[answerParamIndex].answerFlash;

		m_AnswerCharStyle.starBackGround = m_AnswerLayoutParams[answerParamIndex].answerStar;
		m_AnswerCharStyle.specialBackGroud = m_AnswerLayoutParams[answerParamIndex].answerSpecial;
	}

	/// <summary>
	/// Initializes every placed box with its letter from m_allAnswerInfos, the scaled box size and
	/// a scaled font size. Boxes in the golden-letter word get the golden flag, and boxes whose
	/// CharIndex is negative are switched to their inactive display.
	/// </summary>
	public void SetAllAnswerBoxInfo()
	{	
		for (int i = 0; i < m_allAnswerBoxes.Count; ++i)
		{
			if (m_allAnswerBoxes[i].CharIndexOfAll > -1)
			{
				int wordIdxTmp = m_allAnswerBoxes[i].WordIndex;
				int charIdxTmp = m_allAnswerBoxes[i].CharIndexOfAll;
				string valueTmp = m_allAnswerInfos[wordIdxTmp][charIdxTmp].value;
				Vector2 sizeTmp = m_AnswerLayoutParams[answerParamIndex].answerSize * scalecoefficient;
				// The font size lives in the shared style object, so it is written once per box;
				// with scale 10 and a base size of 6 it becomes 60.
				m_AnswerCharStyle.fontSize = (int)(m_AnswerCharStyle.fontSizes[answerParamIndex] * scalecoefficient);
				if (wordIdxTmp == m_CoreController.GoldenLetterIdx)
				{
					allAnswerBoxes[i].Init(valueTmp, true, m_AnswerCharStyle, sizeTmp);
				}
				else
				{
					allAnswerBoxes[i].Init(valueTmp, false, m_AnswerCharStyle, sizeTmp);
				}
				if (m_allAnswerBoxes[i].CharIndex < 0)
					m_allAnswerBoxes[i].SetInactiveDisplay();
			}
		}
	}
	

	//生成一列答案框
	private void GenerateAnswerLine(List<List<AnswerInfo>> wordsInCloumn,
			ref int beginWordIdx, float cloumnSpace, int CloumnIdx, bool isSpecial)
	{
		GameObject m_wordsCloumn = null;
		if (m_answerCloumns.Count >= CloumnIdx)
		{
			m_wordsCloumn = m_answerCloumns[CloumnIdx - 1];
			VerticalLayoutGroup vLayout = m_wordsCloumn.GetAddComponent<VerticalLayoutGroup>();
			LayoutElement ele = m_wordsCloumn.GetAddComponent<LayoutElement>();
			// Several columns are left-aligned so word starts line up; a single column is
			// centered.
			if (answerColumnCount > 1)
			{
				vLayout.childAlignment = TextAnchor.UpperLeft;
			}
			else
			{
				vLayout.childAlignment = TextAnchor.UpperCenter;
			}
			vLayout.childForceExpandWidth = false;
			vLayout.childForceExpandHeight = false;
			// The vertical gap between lines is the same leftover height that GenerateAnswerBoxes
			// uses as top padding, rounded down.
			vLayout.spacing = Mathf.FloorToInt(cloumnSpace);
		}
		else
		{
			m_wordsCloumn = new GameObject("AnswerCloumn" + CloumnIdx.ToString());
			VerticalLayoutGroup vLayout = m_wordsCloumn.AddComponent<VerticalLayoutGroup>();
			m_wordsCloumn.transform.SetParent(m_AnswerContainer.transform);
			m_wordsCloumn.transform.localScale = Vector3.one;
			LayoutElement ele = m_wordsCloumn.AddComponent<LayoutElement>();
			if (answerColumnCount > 1)
			{
				vLayout.childAlignment = TextAnchor.UpperLeft;
			}
			else
			{
				vLayout.childAlignment = TextAnchor.UpperCenter;
			}
			vLayout.childForceExpandWidth = false;
			vLayout.childForceExpandHeight = false;
			vLayout.spacing = Mathf.FloorToInt(cloumnSpace);
			m_answerCloumns.Add(m_wordsCloumn);
		}

		bool isTutorialLevel = m_CoreController.IsTutorialLevel(m_CoreController.Level);

		//创建答案框
		for (int i = 0; i < wordsInCloumn.Count; i++)
		{
			GameObject lotterLineGo = new GameObject("AnswerLine" + CloumnIdx
				+ (i + 1).ToString());
			
			HorizontalLayoutGroup hLayout = lotterLineGo.AddComponent<HorizontalLayoutGroup>();
			lotterLineGo.transform.SetParent(m_wordsCloumn.transform);
			lotterLineGo.transform.localScale = Vector3.one;

			LayoutElement ele = lotterLineGo.AddComponent<LayoutElement>();
			
			hLayout.childAlignment = TextAnchor.MiddleCenter;
			hLayout.childForceExpandWidth = false;
			hLayout.childForceExpandHeight = false;
			hLayout.spacing = m_AnswerLayoutParams[answerParamIndex].answerSize.x * m_AnswerSpaceXCoe * scalecoefficient;
			m_answerLines.Add(lotterLineGo);
			// m_answerBoxes is then indexed by beginWordIdx, which only matches this new list if
			// m_answerBoxes held exactly one list per earlier word.
			m_answerBoxes.Add(new List<AnswerBox>());

			List<AnswerInfo> lineInfos = wordsInCloumn[i];

			int answerWordIdx = -1;

			for (int j = 0; j < lineInfos.Count; j++)
			{
				GameObject GO_answerBox = GameObject.Instantiate(m_AnswerCharPrefab) as GameObject;
				GO_answerBox.transform.SetParent(lotterLineGo.transform, true);
				GO_answerBox.transform.localScale = Vector3.one;
				GO_answerBox.name = j.ToString();

				AnswerBox answerBox = GO_answerBox.GetComponent<AnswerBox>();
				answerBox.WordIndex = beginWordIdx;
				answerBox.SetAnswerElement(m_AnswerLayoutParams[answerParamIndex].answerSize.x * scalecoefficient,
				m_AnswerLayoutParams[answerParamIndex].answerSize.y * scalecoefficient);
				// Both indices equal the letter position j here; SetAllAnswerBoxInfo later uses
				// CharIndexOfAll to look up the letter, and a negative CharIndex to grey a box
				// out.
				answerBox.CharIndexOfAll = j;
				answerWordIdx = answerWordIdx + 1;
				answerBox.CharIndex = answerWordIdx;
				m_answerBoxes[beginWordIdx].Add(answerBox);
				m_allAnswerBoxes.Add(answerBox);
			}				
				
			// Minimum width covers n boxes and n-1 gaps, matching the line spacing above: 5
			// letters, width 8, scale 10 and gap factor 0.05 give 8*(5+0.2)*10 = 416, which is
			// 5*80 + 4*4.
			ele.minWidth = m_AnswerLayoutParams[answerParamIndex].answerSize.x*((lineInfos.Count + (lineInfos.Count - 1) * m_AnswerSpaceXCoe)) * scalecoefficient;
			ele.minHeight = m_AnswerLayoutParams[answerParamIndex].answerSize.y * scalecoefficient;
			beginWordIdx = beginWordIdx + 1;
		}
	}

	/// <summary>
	/// Instantiates one box from the prefab without a parent, resets its local transform and
	/// returns its AnswerBox component.
	/// </summary>
	public AnswerBox GenerateAnswerBox()
	{
		GameObject GO_answerBox = GameObject.Instantiate(m_AnswerCharPrefab);
		GO_answerBox.name = "AnswerBox";
		
		GO_answerBox.transform.localScale = Vector3.one;
		GO_answerBox.transform.localPosition = Vector3.zero;
		
		AnswerBox box = GO_answerBox.GetComponent<AnswerBox>();
		
		return box;
	}

	//生成所有答案
	private void GenerateAnswerBoxes(int mapSize, bool isSpecial)
	{
    	//根据匹配的高度计算间距,实际生成高度小于等于设计尺寸
        float answerContainerHeight = Mathf.Abs(answerContainer.GetComponent<RectTransform>().rect.height);
        // The space left after all lines is shared among answerLineCount + 1 gaps; the gap can be
        // negative if the scaled lines are taller than the container.
        float totalLineHeight = scalecoefficient * m_AnswerLayoutParams[answerParamIndex].answerSize.y * answerLineCount;
        float spaceHeight = (answerContainerHeight - totalLineHeight) / (answerLineCount + 1);
        HorizontalLayoutGroup answerLayout = answerContainer.GetComponent<HorizontalLayoutGroup>();
        answerLayout.spacing = m_AnswerLayoutParams[answerParamIndex].spaceSize.x * scalecoefficient * m_AnswerSizeXCoe;
        answerLayout.padding.top = Mathf.CeilToInt(spaceHeight);

       	//生成每列答案框
        List<List<AnswerInfo>> infsTmp = new List<List<AnswerInfo>>(allAnswerInfos);
        List<List<AnswerInfo>> wordsInCloumnTmp = new List<List<AnswerInfo>>();
        int ansWordIndex = 0;
        int columnIndex = 1;
        for (int i = 0, iMax = infsTmp.Count; i < iMax; i++)
        {
        	wordsInCloumnTmp.Add(infsTmp[i]);
        	// A column is flushed after every answerLineCount words and at the last word. With 7
        	// words and 4 lines, columns get words 0 to 3 and 4 to 6.
        	if (i >= answerLineCount * columnIndex - 1 || i == infsTmp.Count - 1)
        	{
        		GenerateAnswerLine(wordsInCloumnTmp, ref ansWordIndex, spaceHeight, columnIndex, isSpecial);
        		wordsInCloumnTmp.Clear();
        		columnIndex++;
        	}
        }
        return;
	}

	/// <summary>
	/// Chooses columns and lines from the word count. Up to three words gives one column. Four
	/// words give one column of four if words 1 and 3 together exceed six letters, otherwise 2x2.
	/// Five words give one column of five if word 4 has at least six letters, otherwise 2x3. Six to
	/// sixteen words give two columns, and more give three, with lines rounded up: 7 words give
	/// 2x4, and 20 give 3x7. Words is indexed directly, so it must hold at least answerWordsCount
	/// entries.
	/// </summary>
	public override void CalcAnswerLayout(int answerWordsCount, LevelInfo levelinfo)
	{
		if (answerWordsCount <= 3)
		{
			answerColumnCount = 1;
			answerLineCount = answerWordsCount;
		}
		else if (answerWordsCount == 4)
		{
			int wordsLength12And14 = levelinfo.words[1].Length + levelinfo.words[3].Length;
			if (wordsLength12And14 > 6)
			{
				answerColumnCount = 1;
				answerLineCount = 4;
			}
			else
			{
				answerColumnCount = 2;
				answerLineCount = 2;
			}
		}
        else if (answerWordsCount == 5)
        {
            int wordsLength15 = levelinfo.words[4].Length;
            if (wordsLength15 >= 6)
            {
                answerColumnCount = 1;
                answerLineCount = 5;
            }
            else
            {
                answerColumnCount = 2;
                answerLineCount = 3;
            }
        }
		else if(answerWordsCount > 5 && answerWordsCount <= 16)
		{
			answerColumnCount = 2;
			answerLineCount = Mathf.CeilToInt(answerWordsCount * 0.5f);
		}
		else
		{
			answerColumnCount = 3;
			answerLineCount = Mathf.CeilToInt(answerWordsCount / 3f);
		}

		// Larger word counts widen the column gap factor in steps: 28 to 30 words give 1, 31 to 33
		// give 1.5, and more give 2.
		if(answerWordsCount > 27 && answerWordsCount <= 30)
		{
			m_AnswerSizeXCoe = 1f;
		}
		else if(answerWordsCount > 30 && answerWordsCount <= 33)
		{
			m_AnswerSizeXCoe = 1.5f;
		}
		else if(answerWordsCount > 33)
		{
			m_AnswerSizeXCoe = 2f;
		}
		AnswerLayoutParamIndex();
	}

	//根据计算出来的行数、列数，查面板数据
	private void AnswerLayoutParamIndex()
	{
		// A single column always takes entry 0 ("1-1"). Otherwise the first entry whose parsed
		// columns and lines both match is used, such as index 4 for two columns of five lines.
		for (int i = 0; i < m_AnswerLayoutParams.Length; i++)
		{
			if (answerColumnCount == 1)
			{
				answerParamIndex = 0;
				break;
			}
			else
			{
				if (int.Parse(m_AnswerLayoutParams[i].name[0].ToString()) == answerColumnCount)
				{
					if (int.Parse(m_AnswerLayoutParams[i].name[m_AnswerLayoutParams[i].name.Length - 1].ToString()) == answerLineCount)
					{
						answerParamIndex = i;
						break;
					}
				}
			}
		}
		// The last entry is the fallback only while answerParamIndex is still -1; a value left by
		// an earlier call is kept.
		if (answerParamIndex == -1)
		{
			answerParamIndex = m_AnswerLayoutParams.Length - 1;
		}
	}

	/// <summary>
	/// The steps run in order: scale first, because generation reads scalecoefficient; layout
	/// groups on; boxes built; then the groups are disabled a frame later. Filling letters and
	/// states runs as a separate coroutine on this component.
	/// </summary>
	public override void CreateAnswerPool(LevelInfo levelInfo, bool isSpecial = false, bool isFromWinSub = false)
	{
		int mapSize = levelInfo.mapSize;

    	scalecoefficient = AdjustAnswerSize(levelInfo);

    	OpenAnswerLayoutConstraint();
    	//生成答案
    	GenerateAnswerBoxes(mapSize, isSpecial);
    	// Runs on the app object rather than this component, so the freeze still happens if this
    	// component stops its own coroutines.
    	GameApp.Instance.StartCoroutine(CloseAnswerLayoutConstraint());
        this.StartCoroutine(SetLevelAnswerState(isSpecial));
	}

	/// <summary>
	/// For special levels, waits 0.1 s, then moves every current line to the animation layer and
	/// hides it so SpecialAnsMove can reveal it later. Otherwise it waits a zero-second delay.
	/// Either way it then fills the boxes and applies saved states.
	/// </summary>
	IEnumerator SetLevelAnswerState(bool isSpecial)
	{
		if (isSpecial)
		{
			yield return new WaitForSeconds(0.1f);
			for (int j = 0; j < answerLines.Count; j++)
			{
				answerLines[j].transform.SetParent(m_CoreController.answerAnimLayer);
				answerLines[j].SetActive(false);
			}
		}
		else
		{
			yield return new WaitForSeconds(0f);
		}
			
		SetAllAnswerBoxInfo();
		SetActiveAnswerBoxesState();
	}
	
	/// <summary>
	/// Resets the star indices and the open-word count, then walks every word. Words equal to
	/// starWord or halfStarWord are marked, and each box with a valid CharIndex is set to revealed,
	/// hinted or star-styled from the saved record, in that priority.
	/// </summary>
	private void SetActiveAnswerBoxesState()
	{
		m_starIndex[0] = -1;
		m_starIndex[1] = -1;
		m_CoreController.openWordsCount = 0;
		for (int wordsIndex = 0; wordsIndex < answerBoxes.Count; wordsIndex++)
		{
			bool isStarLevel = false;
			bool isHalfStarLevel = false;
			int starSpecAnsIndex = -1;
			
			if (m_CoreController.levelInfo.words[wordsIndex] == m_CoreController.levelInfo.starWord)
			{
				m_starIndex[0] = wordsIndex;
				isStarLevel = true;	
			}
			else if (m_CoreController.levelInfo.words[wordsIndex] == m_CoreController.levelInfo.halfStarWord)
			{
				m_starIndex[1] = wordsIndex;
				isHalfStarLevel = true;			
			}
			bool isAnyStarLevel = isStarLevel || isHalfStarLevel;
			for (int chsIndex = 0; chsIndex < answerBoxes[wordsIndex].Count; chsIndex++)
			{
				if (wordsIndex == m_CoreController.GoldenLetterIdx)
				{
					answerBoxes[wordsIndex][chsIndex].SetGoldenLetterState(true);
				}

				if (answerBoxes[wordsIndex][chsIndex].CharIndex > -1)
				{
					// A word counts as revealed when its first letter's info is revealed, and then
					// all its boxes are revealed from the recorded word, which is filled from the
					// level word if missing.
					if (answerInfos[wordsIndex][0].revealed)
					{
						if (isAnyStarLevel)
						{
							answerBoxes[wordsIndex][chsIndex].SetRevealedStarBottom();
						}
						if (m_CoreController.recordInfo.revaealedWords[wordsIndex] == null)
						{
							m_CoreController.recordInfo.revaealedWords[wordsIndex] = m_CoreController.levelInfo.words[wordsIndex];
						}
						if (m_CoreController.GoldenLetterIdx != wordsIndex)
						{
							this.StartCoroutine(m_CoreController.RevealAnswerBox(answerBoxes[wordsIndex][chsIndex],
							m_CoreController.recordInfo.revaealedWords[wordsIndex][chsIndex].ToString(), chsIndex, false, isAnyStarLevel));
						}
						else
						{
							this.StartCoroutine(m_CoreController.RevealAnswerBox(answerBoxes[wordsIndex][chsIndex],
							m_CoreController.recordInfo.revaealedWords[wordsIndex][chsIndex].ToString(), chsIndex, true, isAnyStarLevel));
						}

						// This count rises once per revealed box rather than once per word, so a
						// revealed five-letter word adds five.
						m_CoreController.openWordsCount++;
						
					}

					else if (answerInfos[wordsIndex][chsIndex].hinted)
					{
						if(isAnyStarLevel)
						{
							answerBoxes[wordsIndex][chsIndex].SetRevealedStarBottom();
						}
						m_CoreController.HintAnswerBox(answerBoxes[wordsIndex][chsIndex],
						    m_CoreController.recordInfo.hintWords[wordsIndex][chsIndex].ToString(), false, isAnyStarLevel);		
					}
					
					
					
					else if (isStarLevel && !m_CoreController.recordInfo.isSolved)
					{
						answerBoxes[wordsIndex][chsIndex].SetStarBottom();
					}
					else if (isHalfStarLevel && !m_CoreController.recordInfo.isSolved)
					{
						if(chsIndex == 0)
						{
							answerBoxes[wordsIndex][0].SetStarBottom();
						}
						else
						{
							answerBoxes[wordsIndex][chsIndex].SetHStarOtherBG();
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Enables the container's horizontal group and each column's vertical group so Unity positions
	/// freshly added children.
	/// </summary>
	private void OpenAnswerLayoutConstraint()
	{
		answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = true;
		for (int j = 0; j < answerCloumns.Count; j++)
		{
			answerCloumns[j].GetComponent<VerticalLayoutGroup>().enabled = true;
		}
	}
	/// <summary>
	/// Waits one frame so the enabled groups have positioned everything, then disables them; the
	/// boxes keep their positions and can later be moved or tweened without the groups snapping
	/// them back.
	/// </summary>
	IEnumerator CloseAnswerLayoutConstraint()
	{
		yield return null;

		answerContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
		for (int j = 0; j < answerCloumns.Count; j++)
		{
			answerCloumns[j].GetComponent<VerticalLayoutGroup>().enabled = false;
		}
	}

    //生成上一级答案布局
    public IEnumerator SpecialAnswerSet(bool isFromWinSub = false)
    {   	
    	yield return null;
    	JSONNode upperLevelNode = new JSONNode();
        upperLevelNode = GameApp.levelMgr.GetLevelInfo("levels", m_CoreController.Level);
        LevelInfo upperLevelInfo = new LevelInfo(upperLevelNode, m_CoreController.Level);
        List<int> upperAnsLengths = new List<int>();
    	for (int i = 0; i < upperLevelInfo.words.Length; ++i)
		{
            upperAnsLengths.Add(upperLevelInfo.words[i].Length);
		}
		// Pairs each current word with the first still-unused second-set word of the same length,
		// removing that length so duplicates pair once. Second-set lengths [3,4,4] and current
		// lengths [3,4,5,4] record current indices 0, 1 and 3.
		for (int i = 0; i < m_CoreController.levelInfo.words.Length; ++i)
		{
			for (int j = 0; j < upperAnsLengths.Count; ++j)
			{
				if (upperAnsLengths[j] == m_CoreController.levelInfo.words[i].Length)
				{
					m_CoreController.starSpecAnsIndex.Add(i);
					upperAnsLengths.RemoveAt(j);
					break;
				}
			}
		}

		//生成上一级答案框
		//生成答案布局及答案
		CalcAnswerLayout(upperLevelInfo.words.Length, upperLevelInfo);
        float uppercoefficient = AdjustAnswerSize(upperLevelInfo);
        
        bool isOneCloumn = true;
        if (answerColumnCount > 1)
        {
        	isOneCloumn = false;
        }
        
        float answerAreaHight = Mathf.Abs(answerContainer.GetComponent<RectTransform>().rect.height);
        float answerHight = uppercoefficient * m_AnswerLayoutParams[answerParamIndex].answerSize.y * answerLineCount;
        float AnswerLineMaxHight = (answerAreaHight - answerHight) / (answerLineCount + 1);
        HorizontalLayoutGroup answerLayout = answerContainer.GetComponent<HorizontalLayoutGroup>();
        answerLayout.spacing = m_AnswerLayoutParams[answerParamIndex].spaceSize.x * uppercoefficient * m_AnswerSizeXCoe;
        answerLayout.padding.top = Mathf.CeilToInt(AnswerLineMaxHight);

    	OpenAnswerLayoutConstraint();
        // Columns here are always created new rather than reused, and each takes the words from
        // columnIndex*answerLineCount up to the next multiple.
        for (int columnIndex = 0; columnIndex < answerColumnCount; columnIndex++)
        {
        	GameObject wordsCloumn = new GameObject("AnswerCloumn" + (columnIndex + 1));
            VerticalLayoutGroup cloumnLayout = wordsCloumn.AddComponent<VerticalLayoutGroup>();
            wordsCloumn.transform.SetParent(answerContainer.transform);
            wordsCloumn.transform.localScale = Vector3.one;
            LayoutElement cloumnEle = wordsCloumn.AddComponent<LayoutElement>();
            if (isOneCloumn)
            {
            	cloumnLayout.childAlignment = TextAnchor.UpperCenter;
            }
            else
            {
            	cloumnLayout.childAlignment = TextAnchor.UpperLeft;
            }
            cloumnLayout.childForceExpandWidth = false;
            cloumnLayout.childForceExpandHeight = false;
            cloumnLayout.spacing = Mathf.FloorToInt(AnswerLineMaxHight);
            answerCloumns.Add(wordsCloumn);

	        for (int i = 0; i < upperLevelInfo.words.Length; i++)
	        {
	        	if (i >= columnIndex * answerLineCount && i < (columnIndex + 1) * answerLineCount)
	        	{
	        		// starSpecAnsIndex is indexed by second-set word position, so every such word
	        		// must have found a matching current word above, or this lookup goes out of
	        		// range.
	        		GenerateSpecAnswerLine(wordsCloumn, uppercoefficient, m_CoreController.starSpecAnsIndex[i], i); 
	        	}
	        }

        }

		this.StartCoroutine(CloseAnswerLayoutConstraint());
		yield return null;
		// After the layout frame, the built lines are moved to the animation layer so the current
		// layout, built next in the same container, does not reflow them.
		for (int i = 0; i < m_specialAnswerLines.Count; i++)
		{
			m_specialAnswerLines[i].transform.SetParent(m_CoreController.answerAnimLayer);
		}
        //生成本级答案布局，再把上一级答案移动到对应位置
        CalcAnswerLayout(m_CoreController.levelInfo.words.Length, m_CoreController.levelInfo);
		CreateAnswerPool(m_CoreController.levelInfo, true, isFromWinSub);
		// Gives the current layout time to build and hide its lines before the tween starts.
		yield return new WaitForSeconds(0.7f);
		this.StartCoroutine(SpecialAnsMove(uppercoefficient, isOneCloumn));
    }


    /// <summary>
    /// Builds one line for a matched word, with one box per letter of the current word at
    /// answerIndex, sized by the second set's coefficient. Each letter comes from the recorded
    /// revealed word when it is longer than one character; otherwise the level word is used and
    /// recorded as revealed. Its answer infos are marked revealed too.
    /// </summary>
    private void GenerateSpecAnswerLine(GameObject wordsCloumn, float uppercoefficient, int answerIndex, int lineIndex)
    {
		GameObject m_wordLine = new GameObject("SpecAnswerLine" + (lineIndex + 1));
        HorizontalLayoutGroup hLayout = m_wordLine.AddComponent<HorizontalLayoutGroup>();
        m_wordLine.transform.SetParent(wordsCloumn.transform);
        m_wordLine.transform.localScale = Vector3.one;
        LayoutElement ele = m_wordLine.AddComponent<LayoutElement>();

        hLayout.childAlignment = TextAnchor.MiddleCenter;
        hLayout.childForceExpandWidth = false;
        hLayout.childForceExpandHeight = false;
        hLayout.spacing = m_AnswerLayoutParams[answerParamIndex].answerSize.x * m_AnswerSpaceXCoe * uppercoefficient;
        m_specialAnswerLines.Add(m_wordLine);
        // m_specialAnswerBox is then indexed by lineIndex, which assumes one list already exists
        // for each earlier line.
        m_specialAnswerBox.Add(new List<AnswerBox>());

        GameObject GO_answerBox;
        AnswerBox answerBox = null;

        for (int i = 0; i < m_CoreController.levelInfo.words[answerIndex].Length; i++)
        {
            GO_answerBox = GameObject.Instantiate(m_AnswerCharPrefab) as GameObject;
            GO_answerBox.transform.SetParent(m_wordLine.transform, true);
            GO_answerBox.transform.localScale = Vector3.one;
            GO_answerBox.name = i.ToString();
            answerBox = GO_answerBox.GetComponent<AnswerBox>();
            LayoutElement ele1 = answerBox.gameObject.AddComponent<LayoutElement>();
            ele1.enabled = true;
            ele1.minWidth = m_AnswerLayoutParams[answerParamIndex].answerSize.x * uppercoefficient;
            ele1.minHeight = m_AnswerLayoutParams[answerParamIndex].answerSize.y * uppercoefficient;

            m_specialAnswerBox[lineIndex].Add(answerBox);

			string valueStr = null;
            if(m_CoreController.recordInfo.revaealedWords[answerIndex].Length > 1)
            {
                valueStr = m_CoreController.recordInfo.revaealedWords[answerIndex][i].ToString();
            }
            else
            {
                valueStr = m_CoreController.levelInfo.words[answerIndex][i].ToString();
                m_CoreController.recordInfo.revaealedWords[answerIndex] = m_CoreController.levelInfo.words[answerIndex];
                m_CoreController.recordInfo.revealed[answerIndex] = true;
            }

            answerInfos[answerIndex][i].revealed = true;
            answerBox.SetAnswerSize(valueStr, 
                m_AnswerLayoutParams[answerParamIndex].answerSize * uppercoefficient, 
				(int)(m_AnswerCharStyle.fontSizes[answerParamIndex] * uppercoefficient)
				, m_AnswerCharStyle);
        }
    }


    /// <summary>
    /// Blocks input, scales each line from the second-set scale to the current scale, and tweens it
    /// over 0.4 s onto the current line of its matched word. Once the tweens are mostly done, it
    /// shows the remaining current lines, re-enables input 0.3 s later, and may queue the
    /// special-level tutorial.
    /// </summary>
    IEnumerator SpecialAnsMove(float uppercoefficient, bool isOneCloumn)
	{
    	m_CoreController.interactable = false;
    	yield return new WaitForSeconds(0.1f);

    	if (isOneCloumn)
    	{
    		// For one column, the coefficient is converted by the ratio of entry 0's box width to
    		// entry 1's; with both widths at 8 it is unchanged.
    		uppercoefficient = m_AnswerLayoutParams[0].answerSize.x * uppercoefficient 
    		/ m_AnswerLayoutParams[1].answerSize.x;
    	}

        // A current scale of 10 and a second-set scale of 12.5 give lines scaled to 0.8, so their
        // boxes match the current boxes' size.
        Vector3 lineScale = new Vector3(scalecoefficient / uppercoefficient,
            scalecoefficient / uppercoefficient, 0);
		for (int i = 0; i < specialAnswerLines.Count; i++)
		{
			specialAnswerLines[i].transform.SetParent(m_CoreController.answerAnimLayer);
			specialAnswerLines[i].transform.localScale = lineScale;
			specialAnswerLines[i].transform.DOLocalMove(
			answerLines[m_CoreController.starSpecAnsIndex[i]].transform.localPosition, 0.4f);
		}
        yield return new WaitForSeconds(0.35f);

        // Only lines without a matched word are shown here; the matched ones stay hidden and are
        // covered by the moved lines.
        for (int i = 0; i < m_CoreController.levelInfo.words.Length; i++)
        {
            bool isStarIndexPass = true;
            for (int j = 0; j < m_CoreController.starSpecAnsIndex.Count; j++)
            {
                if (i == m_CoreController.starSpecAnsIndex[j])
                {
                    isStarIndexPass = false;
                    break;
                }
            }
            if (isStarIndexPass)
            {
                answerLines[i].SetActive(true);
            }
        }
		yield return new WaitForSeconds(0.3f);
		m_CoreController.interactable = true;

		bool willShowSpecialTutor = false;
		TutorialManager.Instance.HasTutorialShowForPlayScreen(out willShowSpecialTutor);
		if (willShowSpecialTutor)
		{
			yield return new WaitForSeconds(0.6f);
			GameApp.player.ConditionEvent("ShowSpecialLevelTutorial", () =>
				TutorialManager.Instance.ShowDialog(FindObjectOfType<PlayScreen>(), TutorialManager.DialogType.SpecialLevelDlg, true, null), 0);
		}
	}
}
