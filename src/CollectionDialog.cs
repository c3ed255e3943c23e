/*
 * Pops up the current collection item with its image and capitalized singular name. The view is
 * raised onto the Effect layer while open and sent back to its previous layer on exit. Loading
 * saves LastFirstWeekPoped as true. The enter animation calls SetDisable for its duration and then
 * closes the dialog by itself. On exit, CollectionManager.IsCollectionWord(true) is called.
 * Buttons replay the brand, collection or flow-light animations.
 */
using System;
using SYVORIX.UIFrame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class CollectionDialog : AY_DialogView
{
    [SerializeField]
    private BreathEffect m_CollectionBreath;
    [SerializeField]
    private Image m_CollectionImg;
    [SerializeField]
    private TextMeshProUGUI m_BrandText;

    public CollectionDialog()
    {
    }

    public override void OnLoad(object args)
    {
        RalbeVex.Public.AY_Data.SetBool("taskrecorder", "LastFirstWeekPoped", true, true);
        base.OnLoad(args);
        UpdateCollectionImg();
        AY_ViewManager.main.PopupToLayer(transform, Layers.Effect, false, 20, true);
    }

    [ContextMenu("UpdateCollectionImg")]
    private void UpdateCollectionImg()
    {
        m_CollectionImg.sprite = CollectionManager.Instance.LoadCurrentCollectionSprite();
        var word = CollectionManager.Instance.GetWordSingular();
        // Uppercases only the first character, so "shell" becomes "Shell".
        word = word.Substring(0,1).ToUpper() + word.Substring(1,word.Length - 1);
        SetTMPText(m_BrandText,word);
    }

    public override void OnEnterEnd()
    {
        PlayAnim("enter");
        base.OnEnterEnd();
    }

    public override void OnExitEnd()
    {
        base.OnExitEnd();
        CollectionManager.Instance.IsCollectionWord(true);
        AY_ViewManager.main.BackToPreLayer(transform);
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        AY_ViewManager.main.PopupToLayer(transform, Layers.Effect, false, 2, true);
    }

    private void PlayAnim(string animName)
    {
        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            viewAnim.Play(animName);
            // SetDisable runs two frames after the animation starts. The close is scheduled 0.2
            // seconds after the timeline duration, so the dialog stays up briefly after the
            // animation ends.
            WaitForFramesDo(2, () =>
            {
                viewManager.SetDisable(viewAnim.runningInfo.timeline.duration);
            });

            WaitForSecondsDo(viewAnim.runningInfo.timeline.duration + 0.2f, () =>
            {
                viewManager.CloseView(this, true, null);
            });
        }
    }

    private void OnBtnOKClick()
    {
        // Clears the tutorial dash lines tied to this dialog before closing it.
        TutorialManager.Instance.DisableDashLines(this);
        CloseView(this, true, null);
    }

    private void OnBtnBrandClick()
    {
        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            viewAnim.Play("brandAnim");
            // Unlike the collection and flow-light buttons, this one also calls SetDisable for the
            // animation's duration, and it does nothing when there is no AY_ViewAnim.
            viewManager.SetDisable(viewAnim.runningInfo.timeline.duration);

        }
    }

    private void OnBtnCollectionClick()
    {
        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        viewAnim.Play("collectionAnim2");
        m_CollectionBreath.StartBreath(false, null, 0);
    }

    private void OnFlowLightClick()
    {
        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        viewAnim.Play("flowLight");
        m_CollectionBreath.StartBreath(false, null, 0);
    }
}
