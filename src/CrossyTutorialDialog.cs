/*
 * Runs a step-by-step Crossy tutorial by playing clips named "step"+n on the AY_ViewAnim and
 * having the scene's CoreController mask words and simulate play. curStep records the step shown;
 * OnEnterEnd starts step 1, and the continue buttons and OnClickRightWord advance it through
 * PlayAnim. Steps 2 and 4 raise a word above the mask and wait 2 seconds before advancing. Step 3
 * starts simulated play when a clip completes, and step 5 saves the tutorial-shown flag. Once
 * curStep reaches the page count, the tutorial objects are cleaned up and the view closes 0.8
 * seconds later.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using System.Collections.Generic;
using System;
using TMPro;
using System.Linq;
using RalbeVex.Public;
using DG.Tweening;

///<summary>
///Crossy引导展示界面
///</summary>
public class CrossyTutorialDialog : AY_HandTutorDialogView
{
    //分页列表
    public List<GameObject> m_PageList;
    //文本prompt
    public TextMeshProUGUI prompt1Text;
    public TextMeshProUGUI prompt2Text;
    public TextMeshProUGUI prompt4Text;
    public TextMeshProUGUI btnText;

    /// <summary>
    /// A value of -1 means no step has played yet; OnEnterEnd sets it to 1 through PlayAnim.
    /// </summary>
    int curStep = -1; //当前正在展示的步骤

    public Sprite[] dashLines;
    private CoreController core;
    /// <summary>
    /// When true, the buttons advance through the animated steps; when false, they save the shown
    /// flag and close at once.
    /// </summary>
    bool hasHandTutorial = true;

    int firstCrossyLevel = 1;

    //引导中spriteOrMat属性值
    [SerializeField]
    UnityEngine.Object[] spriteOrMat;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        
        // A CoreController must exist in the scene; otherwise core is null and reading levelInfo
        // fails.
        core = FindObjectOfType<CoreController>();
        LevelInfo levelInfo = core.levelInfo;

        UpdatePromptText(levelInfo);

        string viewName = this.viewName;
        if (hasHandTutorial)
        {
            viewName = "CrossyHandTutorialDialog";
        }
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        PlayAnim(1);       
    }

    private void UpdatePromptText(LevelInfo levelInfo)
    {
        if (levelInfo != null)
        {
            if (prompt2Text != null)
            {
                // Example: if words[0] is "CAT", the format arguments are "C", "A" and "CAT". The
                // level must have at least two words, because PromptText4 reads words[1].
                prompt2Text.text = string.Format(AY_Localization.GetViewText(this.viewName, "PromptText2"), levelInfo.words[0][0].ToString(), levelInfo.words[0][1].ToString(), levelInfo.words[0]);
            }

            if (prompt4Text != null)
            {
                prompt4Text.text = string.Format(AY_Localization.GetViewText(this.viewName, "PromptText4"), levelInfo.words[1]);
            }
        }

        if (!hasHandTutorial)
        {
            if (prompt1Text != null)
            {
                prompt1Text.text = AY_Localization.GetViewText(this.viewName, "PromptText12");
            }
            btnText.text = AY_Localization.GetViewText(this.viewName, "BtnText2");
        }
    }    

    ///继续按钮按下
    private void OnBtnContinue1Click()
    {
        AY_GTA.TrackeventTutorialView("howtoplay_1", string.Empty);
        if (hasHandTutorial)
        {
            PlayAnim(curStep+1);
        }
        else
        {
            // The tutorial is marked as shown before the dash lines are removed and the view is
            // closed.
            AY_Data.SetBool(SaveCategory.eventRecorder, CrossywordSaveDefine.ShowCrossyTutorial, true);
            TutorialManager.Instance.DisableDashLines(this);
            TutorialManager.Instance.CloseDialog(viewName);
            viewManager.CloseView(this);
        }
    }

    private void OnBtnContinue2Click()
    {
        AY_GTA.TrackeventTutorialView("howtoplay_3", string.Empty);
        if (hasHandTutorial)
        {
            PlayAnim(curStep + 1);
        }
        else
        {
            AY_Data.SetBool(SaveCategory.eventRecorder, CrossywordSaveDefine.ShowCrossyTutorial, true);
            TutorialManager.Instance.DisableDashLines(this);
            TutorialManager.Instance.CloseDialog(viewName);
            viewManager.CloseView(this);
        }
    }

    //开始演示动画
    void DoTutorialAnim()
    {
        if (core != null)
        {
            core.StartSimulatePlay1();
        }
    }

    //停止演示动画
    void StopTutorialAnim()
    {
        if (core != null)
        {
            core.StopSimulatePlay();
        }
    }

    void PlayAnim(int step)
    {
        curStep = step;
        AY_ViewAnim viewAnim = GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            // For example, step 3 plays the clip "step3", and the whole view manager ignores input
            // for that clip's duration.
            string clipName = "step" + step.ToString();
            viewAnim.Play(clipName);
            viewManager.SetDisable(viewAnim.runningInfo.timeline.duration);
            TutorialManager.Instance.SetMaskShowDepth(this, step, true, dashLines, Layers.ScreenTutorial, false, 2);

            UnityAction<object> doTutotialAnim = param => { DoTutorialAnim(); };
            //step2
            if (step == 2)
            {

                // After one frame, the character container is raised to depth 120, and the mesh
                // lines and the first word's popup path are raised to 130.
                WaitForFramesDo(1, () =>
                {
                    core.SetMaskShowDepth(core.charContainer, 120, true);
                    core.SetMeshLineDepth(130);
                    core.SetMaskShowDepth(core.SetCrossWordPopUpWordsPath(0, null, null, 130), 130, false);

                });

                //设置动画播放监听器
                viewAnim.onComplete.AddListener(doTutotialAnim);

                WaitForSecondsDo(viewAnim.runningInfo.timeline.duration + 0.1f, () =>
                {
                    //移除监听器
                    viewAnim.onComplete.RemoveListener(doTutotialAnim);
                });
            }
            else if (step == 3)
            {
                // The listener is added only after the clip has ended, so simulated play starts on
                // the completion of the next clip, not this one.
                SetDisable(viewAnim.runningInfo.timeline.duration + 0.01f);
                //等待动画播放结束
                WaitForSecondsDo(viewAnim.runningInfo.timeline.duration + 0.05f, () =>
                {
                    //设置动画播放监听,开始演示动画
                    viewAnim.onComplete.AddListener(doTutotialAnim);
                });
            }
            //step4
            else if (step == 4)
            {
                // After the clip, the second word is raised, every listener is cleared, including
                // the one left by step 3, and core input is turned back on.
                core.SetRightStepUnlocked(true);

                WaitForSecondsDo(viewAnim.runningInfo.timeline.duration + 0.05f, () =>
                {
                    core.SetMaskShowDepth(core.charContainer, 120, true);
                    core.SetMaskShowDepth(core.SetCrossWordPopUpWordsPath(1, null, null, 130), 130, false);

                    //移除监听器 
                    viewAnim.onComplete.RemoveListener(doTutotialAnim);

                    viewAnim.onComplete.RemoveAllListeners();
                    core.interactable = true;
                });
            }
            else if (step == 5)
            {
                // The tutorial-shown flag is saved only once the step-5 clip finishes.
                viewAnim.onComplete.AddListener(c =>
                {
                    AY_Data.SetBool(SaveCategory.eventRecorder, CrossywordSaveDefine.ShowCrossyTutorial, true);                    
                });
            }
        }
    }

    /// <summary>
    /// Ok按钮
    /// </summary>
    void OnBtnOKClick()
    {
        // The view is closed first, then the mesh lines are reset and all guide dash lines are
        // removed.
        CloseView(this);
        core.SetMeshLintToDefault();
        //动画播放进行中点击跳过则直接关闭所有引导手势，并关闭弹窗
        TutorialManager.Instance.DisableDashLines(this);
        TutorialManager.Instance.CloseDialog(viewName);
    }

    //点击弹窗则演示下一步动画
    public override void OnClickRightWord()
    {
        //不是第2步或第四步
        if (core != null && curStep != 2 && curStep!= 4)
        {
            // For steps 2 and 4, the tutorial objects are returned inside the delayed callback
            // below instead.
            core.BackTutorialGos();
        }
        StopTutorialAnim();

        // Example: with 5 pages, a tap at curStep 5 finishes the tutorial. FirstHTPEnd is saved
        // immediately, while cleanup and close run 0.8 s later.
        if (curStep >= m_PageList.Count)
        {
            GameUtils.WaitForSecondsDo(0.8f, () => 
            {
                core.BackTutorialGos();
                core.DestroyCrossWordDashLines(true);
                core.isNeedStopTutorialAnim = false;
                TutorialManager.Instance.CloseDialog(viewName);
                viewManager.CloseView(this);
            });
            AY_Data.SetBool(SaveCategory.eventRecorder, CrossywordSaveDefine.FirstHTPEnd, true);
            return;
        }

        AY_ViewAnim aY_View = GetComponent<AY_ViewAnim>();
        if (aY_View != null)
        {
            StopTutorialAnim();
            if (curStep == 2 || curStep == 4)
            {
                //放大了第二小块单词并演示了2次动画，等待2秒后再进入下一步，关闭这两块图片
                AY_ViewManager.main.SetDisable(2);
                WaitForSecondsDo(2, () =>
                {
                    core.BackTutorialGos();
                    core.DestroyCrossWordDashLines(true);
                    //每次放大需要先缩因优先使用Destroy，所以需要等1帧再执行
                    WaitForFramesDo(1, () =>
                    {
                        PlayAnim(curStep + 1);
                    });
                });
                //设置isTutorialLevel变量为false，以保证在引导关第3关和第4关时能有有效的动态开启秘密关机会
                if (curStep == 4)
                {
                    core.isTutorialLevel = false;
                }
            }
            else
            {
                PlayAnim(curStep+1);
            }
        }
    }

    ///<summary>
    ///Android返回键回调
    ///</summary>
    protected override void OnAndroidBackClick()
    {
    }
}
