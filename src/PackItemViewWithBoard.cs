/*
 * Pack item shown inside a board's inner grid. It reads the Hashtable built by PackBoardItemView
 * ("packInfo", "process", "levelCount", "packindex", "allpackindex") and sets the title, icon,
 * arrow sprite, score, size text, flower and connecting line. ChangeState, DarkMyself and
 * BrightMyself later switch interactability and fading.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using SYVORIX;
using DG.Tweening;

public class PackItemViewWithBoard : AY_GridView.AY_GridItemViewBase
{
    [SerializeField]
    private Image m_BackImage = null;
    [SerializeField]
    private Image m_IconImage = null;
    [SerializeField]
    private Text m_TitleText = null;
    [SerializeField]
    private Text m_ProcessText = null;
    [SerializeField]
    private Text m_ScoreText = null;
    [SerializeField]
    private Text m_SizeText = null;
    [SerializeField]
    private Image m_ArrowImage = null;
    [SerializeField]
    private Image m_LineGo = null;

    [SerializeField]
    private GameObject m_FlowerImg = null;

    [SerializeField]
    private Sprite m_BackSprite = null;
    [SerializeField]
    private Sprite m_UnlockSprite = null;
    [SerializeField]
    private Sprite m_RightSprite = null;
    [SerializeField]
    private Sprite m_LastItemSprite;
    [SerializeField]
    private Sprite[] m_AllLineSprite = null;

    protected override void OnCommitData(AY_GridView.GridItem item)
    {
        base.OnCommitData(item);
        interactable = item.interactable;
        m_TitleText.text = item.caption;
        m_IconImage.sprite = item.icon;

        System.Collections.Hashtable args = item.args as System.Collections.Hashtable;

        PackInfo packInfo = args["packInfo"] as PackInfo;
        int process = (int)args["process"];
        int levelCount = (int)args["levelCount"];

        int localidex = (int)args["packindex"];
        int allpackindex = (int)args["allpackindex"];

        // The flower is only turned on here, never off, once the player's top level is beyond this
        // pack's last level.
        if (packInfo.levelEnd < GameApp.player.TopLevel)
        {
            m_FlowerImg.SetActive(true);
        }

        // process -1 picks the unlock sprite, -2 the back sprite and any other value the right
        // arrow; values 0 and up also enable the child BreathEffect.
        if (process == -1)
        {
            m_ArrowImage.sprite = m_UnlockSprite;
        }
        else if (process == -2)
        {
            m_ArrowImage.sprite = m_BackSprite;
        }
        else
        {
            m_ArrowImage.sprite = m_RightSprite;
        }
        m_ArrowImage.SetNativeSize();

        if (m_ScoreText)
        {
            m_ScoreText.text = packInfo.score.ToString();
        }
        // Uses the x component of the pack size, e.g. a size of (7, 5) shows "7 letters max".
        m_SizeText.text = packInfo.size.x + " letters max";
        if (process >= 0)
        {
            GetComponentInChildren<BreathEffect>().enabled = true;
        }
        // The last item in its grid hides the connecting line.
        if (item.itemIndex >= item.owner.itemCount - 1 && m_LineGo != null)
        {
            m_LineGo.gameObject.SetActive(false);
        }
        if (m_LineGo != null && m_AllLineSprite.Length > 0)
        {
            // Line sprites cycle by position in the board: with three sprites, packindex 4 uses
            // sprite 1.
            int type = localidex % m_AllLineSprite.Length;
            m_LineGo.sprite = m_AllLineSprite[type];
        }
    }

    bool stateOn = true;
    public void ChangeState()
    {

        // Each call flips stateOn and interactable together and sets the title alpha to 0.25 when
        // off and 1 when on.
        if (stateOn)
        {
            stateOn = false;
            interactable = false;
            Color titleColor = m_TitleText.color;
            titleColor.a = interactable ? 1f : 0.25f;
            m_TitleText.color = titleColor;
        }
        else
        {
            stateOn = true;
            interactable = true;
            Color titleColor = m_TitleText.color;
            titleColor.a = interactable ? 1f : 0.25f;
            m_TitleText.color = titleColor;
        }
    }


    private string GetLogInfo(PackInfo info)
    {
        string log = "boardIndex = " + info.board + ", title = " + info.title;
        return log;
    }

    public void DarkMyself()
    {
        interactable = false;
    }
    public void BrightMyself(float fadeTime = 2f, float delayTime = 0.2f)
    {
        // Both timers start at the call, so with the defaults interactable turns true at 2 s while
        // the fade, starting at 0.2 s, ends at 2.2 s.
        GameUtils.WaitForSecondsDo(delayTime, delegate ()
        {
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash(new object[] {
               "time", fadeTime,
               "alpha", 1
            }));
        });
        GameUtils.WaitForSecondsDo(fadeTime, delegate ()
        {
            interactable = true;
        });
    }

    /// <summary>
    /// Overrides the base class's non-interactable alpha with 0.25, matching the title alpha used
    /// in ChangeState.
    /// </summary>
    protected override float noninteractableAlpha
    {
        get { return 0.25f; }
    }
}
