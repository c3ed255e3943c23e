/*
 * Five-star rating dialog. On load it increments the stored RateBPopTime counter and wires each
 * star trigger's enter, down and up events. Pressing a star sets the level, and moving over stars
 * while pressed changes it. OK sends levels below 5 to SendEmailDialog and level 5 to
 * RateAppDialog. Every exit reports the level and the pop count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class RateDialog : AY_DialogView
{
    public RateStarTrigger[] triggers;

    public Image[] RateStar;

    public Sprite WhiteStar;
    public Sprite YellowStar;

    /// <summary>
    /// True between a star's down and up events; OnStarEnter changes the level only while it is
    /// set, which gives drag-to-select.
    /// </summary>
    bool m_isClicked = false;
    /// <summary>
    /// Starts at 5, and SetStarLevel(5) runs on load, so closing without touching the stars reports
    /// 5.
    /// </summary>
    int selectedLevel = 5;
    public override void OnInit()
    {
        base.OnInit();
    }
    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        int popCount = AY_Data.GetInt("apprecorder", "RateBPopTime", 0);
        popCount++;
        AY_Data.SetInt("apprecorder", "RateBPopTime", popCount, true);

        for (int i = 0; i < triggers.Length; i++)
        {
            triggers[i].onEnter.AddListener(OnStarEnter);
            triggers[i].onDown.AddListener(OnStarDown);
            triggers[i].onUp.AddListener(OnStarUp);
        }

        SetStarLevel(5);
    }

    void SetStarLevel(int level)
    {
        // Assumes exactly five RateStar images; for example, level 3 makes indices 0 to 2 yellow
        // and 3 to 4 white.
        for (int i = 0; i < 5; i++)
        {
            RateStar[i].sprite = i < level ? YellowStar : WhiteStar;
        }

        for (int i = 0; i < 5; i++)
        {
            if (i < level)
            {
                RateStar[i].transform.GetChild(0).gameObject.SetActive(true);
                // Stars within the level start their flash animation unless it is already running;
                // the other stars stop it and hide it.
                var flashAnim = RateStar[i].gameObject.GetComponentInChildren<FlashAnim>();
                flashAnim.gameObject.SetActive(true);
                if (!flashAnim.IsDoingAnim)
                    flashAnim.StartAnim();
            }
            else
            {
                RateStar[i].transform.GetChild(0).gameObject.SetActive(true);
                var flashAnim = RateStar[i].gameObject.GetComponentInChildren<FlashAnim>();
                flashAnim.StopBlingCor();
                flashAnim.gameObject.SetActive(false);

            }

        }

        selectedLevel = level;
    }

    void OnStarEnter(string name)
    {
        if (!m_isClicked)
        {
            return;
        }

        // The level is the last character of the trigger's name, so for example "Star3" gives 3; a
        // name that ends in a non-digit makes int.Parse throw.
        int level = int.Parse(name.Substring(name.Length - 1, 1));
        SetStarLevel(level);
    }

    void OnStarDown(string arg0)
    {
        m_isClicked = true;

        int level = int.Parse(arg0.Substring(arg0.Length - 1, 1));
        SetStarLevel(level);
    }

    void OnStarUp(string arg0)
    {
        m_isClicked = false;
    }

    void OnBtnOKClick()
    {
        NormalClose();

        int popCount = AY_Data.GetInt("apprecorder", "RateBPopTime", 0);

        AY_GTA.TrackeventRateStar(selectedLevel, popCount, "Btn_OK");

        // Any rating below 5 goes to the email dialog.
        if (selectedLevel<5)
        {
            viewManager.PopupDialogByDef("SendEmailDialog", null);
        }
        else
        {
            viewManager.PopupDialogByDef("RateAppDialog", null);
        }
    }

    protected override void OnBtnCloseDialogClick()
    {
        int popCount = AY_Data.GetInt("apprecorder", "RateBPopTime", 0);
        AY_GTA.TrackeventRateStar(selectedLevel, popCount, "btn_x");
        base.OnBtnCloseDialogClick();
    }

    protected override void OnAndroidBackClick()
    {
        int popCount = AY_Data.GetInt("apprecorder", "RateBPopTime", 0);
        AY_GTA.TrackeventRateStar(selectedLevel, popCount, "btn_back");
        base.OnAndroidBackClick();

    }
}
