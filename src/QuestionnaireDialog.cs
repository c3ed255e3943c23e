/*
 * Runs a questionnaire with a start page, one page per question item, and a rate page. Init loads
 * the localized titles and the reward texts. The start button sets the question index to 0, and
 * CommitQuestion shows that item and listens to its toggle group. Picking an answer enables Next.
 * Next tracks the answer and starts NextQuestion, which either shows the next item or switches to
 * the rate page. After the last answer the reward coins are granted. cmplCount counts finished
 * steps, and whichever button closes the dialog reports it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using SYVORIX.UIFrame;
using RalbeVex.Public;
using SimpleJSON;

using DevelopEngine;

public class QuestionnaireDialog : AY_DialogView
{
	[SerializeField] private GameObject[] m_QuestionItems = new GameObject[0];
	[SerializeField] private GameObject[] m_QuBarPastItem = new GameObject[0];
	[SerializeField] private GameObject[] m_BtnNextType = new GameObject[0];

	[SerializeField] private bool m_PreloadStreamAsset;

	[SerializeField] private Text m_StartTitleText;
	[SerializeField] private Text m_QuestionTitleText;
	[SerializeField] private Text m_RateTitleText;
	[SerializeField] private Text m_StartHintText;
	[SerializeField] private Text m_RateInfoText;
	[SerializeField] private Text m_RateHintText;

	[SerializeField] private GameObject m_StartObject;
	[SerializeField] private GameObject m_QuestionObject;
	[SerializeField] private GameObject m_RateObject;
	[SerializeField] private GameObject m_Bar;
	[SerializeField] private Transform coinStartTf;

	/// <summary>
	/// -1 means nothing is selected; OnBtnNextClick ignores clicks while currSelectIdx is -1.
	/// </summary>
	private int currQuestionIdx = -1;
	private int currSelectIdx = -1;
	private JSONArray titles;
	private AY_ToggleGroup currToggleGroup;
    /// <summary>
    /// Goes up once per finished NextQuestion; once it reaches m_QuestionItems.Length the exit
    /// tracking reports the questionnaire as complete.
    /// </summary>
    private int cmplCount;

    int reward;


    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        RalbeVex.Public.AY_Data.SetBool("eventrecorder", "FirstShowRateA", true, true);

		Init();
	}

	void Init()
	{
		if ( m_PreloadStreamAsset )
		{
			StreamTextureLoader[] sms = this.GetComponentsInChildren<StreamTextureLoader>(true);
			foreach ( StreamTextureLoader sm in sms )
			{
				sm.Load();
			}
		}

		// Read with the start title at index 0, the title of question i at i + 1, and the rate
		// title at the last index.
		titles = RalbeVex.Public.AY_Data.GetJsonNode(AY_Localization.Language, "QuestionnaireDialog")["QuTitles"].AsArray;

		m_StartObject.SetActive(true);
		m_QuestionObject.SetActive(false);
		m_RateObject.SetActive(false);

		for ( int i = 0; i < m_QuestionItems.Length; ++i )
		{
			m_QuestionItems[i].SetActive(false);
		}
		// Only the first item stays active, and m_QuestionItems must not be empty here.
		m_QuestionItems[0].SetActive(true);

        if (m_StartTitleText != null)
        {
            m_StartTitleText.text = titles[0];
        }

        int tmpReward = RalbeVex.Public.AY_Data.GetInt("appparams", "qu_reward", ParamsUtils.GetDefault<int>("qu_reward"));
        reward = tmpReward;

        // A reward of 0 or 1 selects the _Single texts and anything higher selects _Plural; for
        // example, 1 uses QuStartHint_Single and 3 uses QuStartHint_Plural.
        if (tmpReward <= 1)
        {
            m_StartHintText.text = string.Format(AY_Localization.GetViewText(viewName, "QuStartHint_Single"), tmpReward);
            if (m_RateInfoText!=null)
            {
                m_RateInfoText.text = string.Format(AY_Localization.GetViewText(viewName, "QuRateInfo_Single"), tmpReward);
            }
            if (m_RateHintText != null)
            {
                m_RateHintText.text = string.Format(AY_Localization.GetViewText(viewName, "QuRateHint_Single"), tmpReward);
            }
        }
        else
        {
            m_StartHintText.text = string.Format(AY_Localization.GetViewText(viewName, "QuStartHint_Plural"), tmpReward);
            if (m_RateInfoText != null)
            {
                m_RateInfoText.text = string.Format(AY_Localization.GetViewText(viewName, "QuRateInfo_Plural"), tmpReward);
            }

            if (m_RateHintText != null)
            {
                m_RateHintText.text = string.Format(AY_Localization.GetViewText(viewName, "QuRateHint_Plural"), tmpReward);
            }
        }

        RateHelper.HandleQuestionnaireBegin();
    }

#region Question question

	void CommitQuestion()
	{
		m_QuestionItems[currQuestionIdx].SetActive(true);

		// OnBtnNextClick removes this listener once an answer is accepted, so each group has the
		// handler only while its question is current.
		currToggleGroup = m_QuestionItems[currQuestionIdx].GetComponentInChildren<AY_ToggleGroup>();
		currToggleGroup.onValueChanged.AddListener(OnQuestionSelectChanged);

        if (m_QuestionTitleText != null)
        {
            m_QuestionTitleText.text = titles[currQuestionIdx + 1];
        }

        // The progress bar's selected index follows the question index; after the last answer
        // OnBtnNextClick sets it to Length.
        m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = currQuestionIdx;
	}

	System.Collections.IEnumerator NextQuestion()
	{
		// Matches the 0.3 s SetDisable in OnBtnNextClick, so the page changes while input is still
		// locked.
		yield return new WaitForSeconds(0.3f);

		m_QuestionItems[currQuestionIdx].SetActive(false);

		// On the last index the question page gives way to the rate page; otherwise the index
		// advances and the next item is committed.
		if ( currQuestionIdx >= m_QuestionItems.Length - 1 )
		{
			m_QuestionObject.SetActive(false);
			m_RateObject.SetActive(true);
			
			if ( m_RateTitleText != null )
			{
				m_RateTitleText.text = titles[titles.Count - 1];
			}
		}
		else
		{
			++currQuestionIdx;
			CommitQuestion();
		}
		
		cmplCount++;
	}

	void OnQuestionSelectChanged(int idx)
	{
		currSelectIdx = idx;
		SetNextBtnState(true);
	}

#endregion

	void OnBtnStartClick()
	{
        m_StartObject.SetActive(false);
        m_QuestionObject.SetActive(true);
		SetNextBtnState(false);

        currQuestionIdx = 0;

		CommitQuestion();
    }

	void OnBtnNextClick()
	{

		// Runs even when no answer is selected; after 0.33 s it shows variant 1 of the Next
		// button, which is the same look SetNextBtnState(false) gives, because the next question
		// has no answer yet.
		WaitForSecondsDo(0.33f, () =>
		{
			m_BtnNextType[1].gameObject.SetActive(true);
			m_BtnNextType[0].gameObject.SetActive(false);
		});

		if ( currSelectIdx > -1 )
		{
			currToggleGroup.onValueChanged.RemoveListener(OnQuestionSelectChanged);

			AudioHelper.PlaySound("OnButtonClick", string.Empty);
			SetDisable(0.3f);
			RateHelper.TrackQuestionCmpl(currQuestionIdx, currSelectIdx);
			StartCoroutine(NextQuestion());

			// currQuestionIdx is still the answered index here, since NextQuestion advances it
			// only after its delay.
			if ( currQuestionIdx >= m_QuestionItems.Length - 1 )
			{
				RateHelper.HandleQuestionnaireCmpl();
				m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = m_QuestionItems.Length;

				UnityAction callBack = () =>
				{
					AY_ViewManager.main.SetEnable();
				};

				// Input is blocked app-wide until the coin animation's callback enables it again.
				AY_ViewManager.main.SetDisable();
				WaitForSecondsDo(0.3f, () =>
				{
					CoinGroupManager.Instance.CoinIncrease(coinStartTf, reward, true, callBack, false, false);
				});
			}


            // Reset so that more clicks do nothing until a new answer is picked.
            currSelectIdx = -1;
		}
		else
		{
			return;
		}
	}

	void OnBtnRateClick()
	{
		viewManager.CloseCurrDialogByDef();
		RateHelper.HandleRateBtnClicked("btn_QuCmplRate");
        // The last argument is 1 only when every question was answered.
        RateHelper.TrackQuestionnaireCmpl("btn_rate", cmplCount, cmplCount >= m_QuestionItems.Length ? 1 : 0);
	}

	void SetNextBtnState(bool isEnable = false)
	{
		if (!isEnable)
		{
			m_BtnNextType[1].gameObject.SetActive(true);
			m_BtnNextType[0].gameObject.SetActive(false);
		}
		else
		{
			m_BtnNextType[1].gameObject.SetActive(false);
			m_BtnNextType[0].gameObject.SetActive(true);
		}
	}

	protected override void OnBtnCloseDialogClick()
	{
		base.OnBtnCloseDialogClick();
		RateHelper.TrackQuestionnaireCmpl("btn_x", cmplCount, cmplCount >= m_QuestionItems.Length ? 1 : 0);
	}

	protected override void OnAndroidBack()
	{
		base.OnAndroidBack();
		RateHelper.TrackQuestionnaireCmpl("btn_back", cmplCount, cmplCount >= m_QuestionItems.Length ? 1 : 0);
	}
}
