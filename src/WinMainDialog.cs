/*
 * Runs the dialog shown after a win that shows progress within a main level. OnLoad stores the
 * LevelWinInfo and records whether the main level, and then the board, is finished. It uses these
 * to fill the grade title, pack icon, progress text and score, to decide whether the rate button
 * is shown and to pick the win sound. A finished main level also drops in a tag image once the
 * dialog has entered. The close buttons turn the two completion flags into closeDetail before
 * NormalClose.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using DevelopEngine;
using UnityEngine;
using UnityEngine.UI;

public class WinMainDialog : AY_DialogView
{
    [SerializeField]
    private Text m_LevelTitle;

    [SerializeField]
    private Text m_GradeText;

    [SerializeField]
    private Text m_InfoText;

    [SerializeField]
    private Text m_ScoreText;
    public Text scoreText {
        get {
            return m_ScoreText;
        }
    }

    [SerializeField]
    private Image m_PackIconImage;

    [SerializeField]
    private RectTransform m_BgImage;

    [SerializeField]
    private bool m_LoadPackIcon = true;

    [SerializeField]
    private GameObject m_RateBtn;

    [SerializeField]
    private GameObject m_SpecialBtn;

    [SerializeField]
    private GameObject m_TagImg;

    [SerializeField]
    private string m_EnterBeginAudio = "AfterSub";

    /// <summary>
    /// Prefix put in front of the score number by SetDistanceText; loaded in OnInit.
    /// </summary>
    [System.NonSerialized]
    public string scoreFormat;

    /// <summary>
    /// Both filled by levelMgr.ScoreGetByLevel; only scoreFrom is shown here.
    /// </summary>
    [System.NonSerialized]
    public int scoreFrom;

    [System.NonSerialized]
    public int scoreTo;

    [System.NonSerialized]
    public Player.LevelWinInfo winInfo;

    [System.NonSerialized]
    private bool isMainCompl;

    /// <summary>
    /// Updated only when the main level is finished, so otherwise it keeps whatever value it held
    /// before this load.
    /// </summary>
    [System.NonSerialized]
    private bool isBoardCompl;

    private LevelMgr levelMgr {
        get {
            return GameApp.levelMgr;
        }
    }

    private string[] titles;

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
        // Splits the localized string on '>' into title variants; UpdateView picks one of them at
        // random.
        titles = AY_Localization.GetText("WinSubLevel1").Split('>');
        scoreFormat = AY_Localization.GetText("WinSubLevel4");
    }

    private Coroutine soundCoroutine;

    public override void OnUnload() {
        base.OnUnload();
        if (soundCoroutine != null) StopCoroutine(soundCoroutine);
        AudioHelper.StopSound();
        soundCoroutine = null;
    }
    
    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // 获取当前赢分状态
        winInfo = args as Player.LevelWinInfo;
        
        // Must be set before UpdateWinInfo, because UpdateView and IsShowRateButton both read it.
        isMainCompl = winInfo.IsMainLevelFinished;

        // 更新当前赢分信息显示
        UpdateWinInfo(winInfo);
        
        if (isMainCompl) {
            isBoardCompl = winInfo.IsBoardFinished;
        }

        IsShowRateButton();

        float delay = 2.0f;
        // The test flags take priority; a normal sub-level win plays the progress sound and then
        // "AfterSub" 2 seconds later.
        if (GameApp.player._win_all_panel_test) {
            AudioHelper.PlaySound("FinishGame", string.Empty);
        } else if (GameApp.player._win_main_panel_test || isMainCompl) {
            AudioHelper.PlaySound("AfterMain", string.Empty);
        } else {
            AudioHelper.PlaySound("AfterSubProgress", string.Empty);
            GameUtils.WaitForSecondsDo(delay, () => {
                AudioHelper.PlaySound("AfterSub", string.Empty);
            });
        }
    }

    /// <summary>
    /// Waits two frames so a sound started just before can report as playing, then polls every
    /// frame and plays the follow-up once it is silent.
    /// </summary>
    System.Collections.IEnumerator PlayNextSound() {
        yield return null;
        yield return null;

        while (AudioHelper.IsPlaying()) {
            yield return null;
        }
        AudioHelper.PlaySound("AfterMainProgress", string.Empty);
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd() {
        base.OnEnterEnd();

        if (isMainCompl && m_TagImg != null)
        {
            // Input is blocked for 0.5 s, which covers the 0.2 s delay plus the 0.3 s tweens.
            viewManager.SetDisable(0.5f);

            WaitForSecondsDo(0.2f, () => {
                StartCoroutine(TagAnim());
            });
        }
    }

    System.Collections.IEnumerator TagAnim() {
        yield return null;
        m_TagImg.SetActive(true);

        // The start position is saved first so the target is 200 local units below it; for
        // example, y 100 moves to y -100.
        Vector3 origPos = m_TagImg.transform.localPosition;

        AY_Tween.ScaleTo(m_TagImg,  AY_Tween.Hash("time",0.3f,"x", 0.5f, "y", 0.5f, "easeType", AY_Tween.EaseType.easeOutSine ));
        AY_Tween.MoveTo(m_TagImg, AY_Tween.Hash("time", 0.3f, "y", origPos.y - 200, "islocal", true, "easeType", AY_Tween.EaseType.easeInSine));
    }

    private void UpdateWinInfo(Player.LevelWinInfo winInfo) {
        UpdateView(winInfo.IsNewLevel, winInfo.SelectedSubLevel, winInfo.SelectedMainLevel, levelMgr.GetMainLevelTitle(winInfo.SelectedMainLevel));
    }

    void SetImageSprite(Image img, string path, bool setNativeSize = true) {
        // Uses the cached texture if there is one; otherwise it starts from the default texture
        // and passes it by ref to LoadTexture.
        Texture2D texture = StreamTextureLoader.FetchTexture(path);
        if (texture == null) {
            texture = StreamTextureLoader.GetTextureDefault();
            StreamTextureLoader.LoadTexture(path, ref texture, true, true);
        }

        // The sprite spans the whole texture with a centred pivot.
        img.sprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f));
        if (setNativeSize) {
		    img.SetNativeSize();
        }
        img.color = Color.white;
    }

    private void UpdateView(bool isNewLevel, int subLevel,int mainLevel, string mainLevelName)
    {
        if (isMainCompl)
        {
            string mainLevelTitle = GameApp.levelMgr.GetMainLevelTitle(mainLevel);

            m_GradeText.text = string.Format(AY_Localization.GetText("WinMainLevel1"), mainLevelTitle);
        }
        else
        {
            // Random.Range with integers excludes the upper bound, so any title index can be
            // chosen.
            m_GradeText.text = titles[Random.Range(0, titles.Length)];
        }

        if (m_PackIconImage != null && m_LoadPackIcon) {
            // Pads to three digits: 7 gives "007", and 12 gives "012".
            string path = mainLevel > 9 ? "GameSprite/PackIcon/0" + mainLevel : "GameSprite/PackIcon/00" + mainLevel;
            SetImageSprite(m_PackIconImage, path);
        }

        // packs is zero-based while mainLevel is one-based.
        int levelCount = levelMgr.packs[mainLevel - 1].levelCount;
        // The cast gives float division; sub-level 3 of 12 gives 25, shown as "25".
        float pas = (float)subLevel / levelCount * 100;
        string sublevelpass = AY_Localization.GetText("WinSubLevelA1");
        // An empty localized template leaves the info text blank.
        m_InfoText.text = string.IsNullOrEmpty(sublevelpass) ? string.Empty : string.Format(sublevelpass, pas.ToString("0"), mainLevelName);

        levelMgr.ScoreGetByLevel(mainLevel, subLevel, out scoreFrom, out scoreTo);
        SetDistanceText(scoreFrom);
    }

    private void IsShowRateButton()
    {
        if (isMainCompl)
        {
            // The rate button is shown only for a finished main level and only when RateHelper
            // agrees.
            if (RateHelper.RequireShowRate(winInfo.SelectedMainLevel, false))
            {
                m_RateBtn.SetActive(true);
            }
            else
            {
                m_RateBtn.SetActive(false);
            }
        }
        else
        {
            m_RateBtn.SetActive(false);
        }
    }

    private void isShowSpecialBtn()
    {
        m_SpecialBtn.SetActive(false);
    }

    private void SetDistanceText(int count) {
        if (m_ScoreText != null) {
            m_ScoreText.text = scoreFormat + count;
        }
    }

    private void OnBtnNextClick()
    {
        // A finished board outranks a finished main level; if neither applies, closeDetail keeps
        // its current value.
        if (isBoardCompl) {
            closeDetail = 2;
        } else if (isMainCompl) {
            closeDetail = 1;
        }

        NormalClose();
    }
    
    private void OnBtnSpecialClick()
    {
        closeDetail = 3;
        NormalClose();
    }
    
    private void OnBtnRateClick()
    {
        RateHelper.HandleRateBtnClicked("btn_Rate");
        RalbeVex.Public.AY_GTA.TrackeventSet("RateInWinPack");
    }

    protected override void OnBtnCloseDialogClick()
    {
        // Unlike the Next button, this always sets closeDetail, using 1 even when nothing is
        // finished.
        if (isMainCompl)
        {
            closeDetail = 2;
        }
        else
        {
            closeDetail = 1;
        }
        NormalClose();
    }
}
