/*
 * Runs a slide-based how-to-play dialog with an optional tutorial mode, chosen by passing
 * "Tutorial" as the load argument. Stream textures can be preloaded as in the plain how-to-play
 * dialog. The scroller's index-change event and the end of the enter animation both call
 * UpdateArrowBtnEnabled, which drives the breathing next arrow and the close button. After the
 * exit animation in tutorial mode, control passes to the CoreController to open the collection
 * dialog.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using SYVORIX;

public class HowToPlayDialog2 : SYVORIX.UIFrame.AY_DialogView
{
    [SerializeField] bool m_PreloadStreamAsset = false;
    [SerializeField] GameObject m_CloseButton;
    [SerializeField] SlideView m_Scroller;
    [SerializeField] BreathEffect NextArrow;

    bool isTutorial;

    public HowToPlayDialog2() : base() { }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // object.Equals on a string argument compares by value, so any string "Tutorial" turns on
        // tutorial mode and hides the close button.
        if (args!=null  && args.Equals("Tutorial"))
        {
            m_CloseButton.SetActive(false);
            isTutorial = true;
        }

        if (m_PreloadStreamAsset)
        {
            StreamTextureLoader[] loaders = GetComponentsInChildren<StreamTextureLoader>(true);
            foreach(var loader in loaders)
            {
                loader.Load();
                //Resize
                TutorialSlideType1ItemView itemView = loader.GetComponentInParent<TutorialSlideType1ItemView>();
                if(itemView != null)
                {
                    itemView.SetStreamImgSize();
                }
            }
        }
        // The arrow state is recomputed on every scroller index change.
        m_Scroller.onCurIndexChange.AddListener(UpdateArrowBtnEnabled);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        // The index-change listener fires only on changes, so the first page's arrow state is set
        // here.
        UpdateArrowBtnEnabled();
    }

    public override void OnExitEnd()
    {
        base.OnExitEnd();
        // Runs after the exit animation, so the next dialog opens only once this one has gone.
        DoPopCollectionDialog();
    }

    private void DoPopCollectionDialog()
    {
        if (isTutorial)
        {
            CoreController coreController = FindObjectOfType<CoreController>();
            coreController.DoPopCollectionDialog(true);
        }
    }

    /// <summary>
    /// 获取可以触发对话框关闭的所有的按钮
    /// </summary>
    /// <returns></returns>
    protected override AY_Button[] GetActionButtons()
    {
        AY_Button[] btns = GetComponentsInChildren<AY_Button>(true);
        List<AY_Button> btnList = new List<AY_Button>();
        for (int i = 0; i < btns.Length; i++)
        {
            if (btns[i].name.StartsWith("ArrowItem_")) continue;
            btnList.Add(btns[i]);
        }
        return btnList.ToArray();
    }

    void UpdateArrowBtnEnabled()
    {
        if (isTutorial)
        {
            // Last slide check: with 4 items, index 3 stops the arrow breathing and disables it.
            if (m_Scroller.GetCurrIndex() >= m_Scroller.GetItemCount() - 1)
            {
                m_CloseButton.SetActive(true);
                NextArrow.StopBreath(true);
                NextArrow.enabled = false;
            }
            else
            {
                // Checking enabled first keeps StartBreath from restarting on every page change.
                if (!NextArrow.enabled)
                {
                    NextArrow.enabled = true;
                    NextArrow.StartBreath();
                }
                m_CloseButton.SetActive(true);
            }
        }
        else
        {
            // Outside tutorial mode the arrow never breathes.
            NextArrow.StopBreath(true);
            NextArrow.enabled = false;
        }
    }
}
