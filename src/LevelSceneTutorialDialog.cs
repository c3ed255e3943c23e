/*
 * Runs a name-entry dialog whose input builds a "-Name's-" title and stores the name under
 * taskrecorder/UserName. Tutorial mode is on unless the load argument is the string "false". It
 * plays named AY_ViewAnim pages ("page1Tutorial", "page2", "page3") and disables the view manager
 * for each animation's length. Selecting the input field moves the input group up when the
 * reported height passes a limit from the canvas height, and deselecting moves it back.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using SYVORIX;
using SYVORIX.UIFrame;
using DevelopEngine;

public class LevelSceneTutorialDialog : SYVORIX.UIFrame.AY_DialogView
{
    [SerializeField]
    private Sprite[] dashLines;
    [SerializeField] AY_InputField inputField;

    [SerializeField] Text completeNameTxt;
    [SerializeField] Text[] titleNameTxt;
    [SerializeField] AY_Button btnOK;
    [SerializeField] BreathEffect btnOKEffect;
    [SerializeField] Image btnOKImg;
    [SerializeField] GameObject mask;
    [SerializeField] GameObject inputGroup;
    Vector3 page1Pos;
    Vector3 page1AnchorPos;
    [SerializeField] Image inputEdgeImage;
    float maxHeight;
    bool btnCloseClicked = false;

    /// <summary>
    /// Defaults to true; only the string "false" passed to OnLoad clears it.
    /// </summary>
    public bool isTutorial = true;

    private string nameText = string.Empty;

    public LevelSceneTutorialDialog() : base()
    {

    }
    public override void OnInit()
    {
        base.OnInit();
        RalbeVex.Public.AY_AdsUtils.ResetADBanner();
    }

    public override void OnLoad(object args)
    {
        if(args is string && (string)args == "false")
        {
            isTutorial = false;
        }
        if (!isTutorial && mask != null)
        {
            mask.SetActive(false);
        }

        if (isTutorial)
        {
            // Records that the tutorial has been shown as soon as it loads; OnBtnOKClick writes
            // the same flag again.
            RalbeVex.Public.AY_Data.SetBool("eventrecorder", "ShowLevelSceneTutorial", true);
        }

        // The base load runs after isTutorial and the mask are settled.
        base.OnLoad(args);

        TutorialManager.Instance.SetMaskShowDepth(viewName, this.gameObject, Layers.Effect, true, true, -10);
        InitInputPosition();
        // These listeners are added on each load, pairing the field's select/deselect events with
        // the move-up and move-back tweens.
        inputField.onValueChanged.AddListener(ChangeNameText);
        inputField.onSelectDo.AddListener(ChangeInputPos);
        inputField.onDeSelectDo.AddListener(RevertInputPosition);

        string username = RalbeVex.Public.AY_Data.GetString("taskrecorder", "UserName", string.Empty);
        inputField.text = username;
        // Called directly so the title shows the stored name as soon as the dialog opens.
        ChangeNameText(username);
    }

    void InitInputPosition()
    {
        page1Pos = inputGroup.transform.localPosition;
        float canvasHeight = RalbeVex.Public.AY_Utils.GetCanvasRoot().GetComponent<RectTransform>().rect.height;
        // Example: canvas height 1920 and group y of -600 give a limit of 1320.
        maxHeight = canvasHeight + page1Pos.y;
        Debug.Log(page1Pos + "          " + canvasHeight + "          " + maxHeight);
    }

    void RevertInputPosition()
    {
        // The 0.2-second delay holds the group in place briefly before it tweens back over 0.3
        // seconds.
        inputGroup.transform.DOLocalMoveY(page1Pos.y, 0.3f).SetDelay(0.2f);
    }

    void ChangeInputPos(float height)
    {
        // Adds a 50-unit margin; with limit 1320, a height of 1400 becomes 1450 and the group
        // moves to -600 + 130 = -470.
        height += 50;
        if (height > maxHeight)
        {
            float shareY = page1Pos.y + (height - maxHeight);
            inputGroup.transform.DOLocalMoveY(shareY, 0.3f);
        }
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        SYVORIX.UIFrame.AY_ViewAnim anim = GetComponent<SYVORIX.UIFrame.AY_ViewAnim>();
        if (isTutorial)
        {
            anim.Play("page1Tutorial");
            // Input stays blocked for the length of the page animation.
            viewManager.SetDisable(anim.runningInfo.timeline.duration);
            // After the animation plus 0.1 seconds, focus waits for DailyRewardDialog to close if
            // it is open; otherwise focus goes to the field at once.
            GameUtils.WaitForSecondsDo(anim.runningInfo.timeline.duration + 0.1f, () =>
            {
                SYVORIX.UIFrame.AY_DialogView dialog = viewManager.GetDialog("DailyRewardDialog");
                if(dialog != null)
                {
                    dialog.onClose.AddListener(detail =>
                    {
                        inputField.ActivateInputField();
                    });
                }
                else
                {
                    inputField.ActivateInputField();
                }
            });
        }
        else
        {
            // Focus is deferred one frame.
            GameUtils.WaitForFramesDo(1, () => inputField.ActivateInputField());
        }
    }
    private void ChangeNameText(string text)
    {
        // Whitespace-only input counts as empty: the title reverts to "-Welcome-" and the OK
        // button state is left as it was.
        text = text.Trim();
        if (string.IsNullOrEmpty(text))
        {
            nameText = string.Empty;
            SetNameText("-Welcome-");
            return;
        }

        btnOK.interactable = true;
        btnOKEffect.m_CanClick = true;
        // Lowercases, then capitalises the first letter: " aNNa " becomes "Anna", shown as
        // "-Anna's-"; a single "b" becomes "B ", shown as "-B 's-".
        nameText = text.ToLower();
        if (nameText.Length >= 1)
        {
            nameText = char.ToUpper(nameText[0]) + nameText.Substring(1);
            if (nameText.Length == 1)
            {
                nameText += " ";
            }
        }
        string showText = string.Format("-{0}'s-", nameText);
        SetNameText(showText);
    }

    private void SetNameText(string text)
    {
        for (int i = 0; i < titleNameTxt.Length; i++)
        {
            titleNameTxt[i].text = text;
        }
    }

    public void OnBtnOKClick()
    {
        // Checks the shown title, not nameText, so OK with no name only flashes the input edge.
        if (string.Equals(titleNameTxt[0].text, "-Welcome-"))
        {
            Debug.LogError("two string is equal .. ");
            StartCoroutine(SetFlashAnim());
            return;
        }
        RalbeVex.Public.AY_Data.SetBool("eventrecorder", "ShowLevelSceneTutorial", true);
        btnCloseClicked = true;
        // closeDetail 1 marks this close as a confirmed one.
        closeDetail = 1;
        RalbeVex.Public.AY_Data.SetString("taskrecorder", "UserName", nameText);
        if (completeNameTxt)
        {
            completeNameTxt.text = string.Format(AY_Localization.GetViewText(viewName, "PromptText2"), nameText);
        }
        SYVORIX.UIFrame.AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
        anim.Play("page2");
        viewManager.SetDisable(anim.runningInfo.timeline.duration);
    }

    /// <summary>
    /// Waits one frame, then blinks the edge image on and off twice at 0.3-second steps.
    /// </summary>
    IEnumerator SetFlashAnim()
    {
        yield return null;
        if (inputEdgeImage != null)
        {
            inputEdgeImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            inputEdgeImage.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            inputEdgeImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            inputEdgeImage.gameObject.SetActive(false);
        }
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        if (isTutorial)
        {
            // Tutorial mode also tells TutorialManager to close this view.
            TutorialManager.Instance.CloseDialog(viewName);
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnBtnCloseClick()
    {
        // Outside tutorial mode, close acts directly. In tutorial mode the first press plays
        // "page3"; a later press, or any press after OK has set btnCloseClicked, goes to
        // OnBtnOK1Click.
        if (!isTutorial)
        {
            NormalClose();
            return;
        }
        if (btnCloseClicked)
        {
            OnBtnOK1Click();
            return;
        }

        btnCloseClicked = true;

        SYVORIX.UIFrame.AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
        anim.Play("page3");
        viewManager.SetDisable(anim.runningInfo.timeline.duration);
    }

    public void OnBtnOK1Click()
    {
        if (isTutorial)
        {
            // The dash lines are turned off before the view closes.
            TutorialManager.Instance.DisableDashLines(this);
            CloseView(this);
        }
        else
        {
            NormalClose();
        }
    }

    protected override void OnAndroidBackClick()
    {
        // Back does nothing during the tutorial.
        if (!isTutorial)
        {
            OnBtnCloseClick();
        }
    }

}
