/*
 * Golden letter tutorial. Loading shows the level's golden letter as a normal and a gold sprite
 * and raises each page to the ScreenTutorial layer; after entering, the sorting orders are set and
 * step 1 plays. PlayAnim sets the mask for the step, then plays stepN and passes its length to
 * SetDisable. OK plays step 2, the got button closes the view and disables its dash lines, and
 * exiting closes the dialog in TutorialManager.
 */
using SYVORIX.UIFrame;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

public class GoldenLetterTutorialDialog : AY_DialogView
{
    public List<GameObject> m_PageList;
    public Text prompt2Text;

    [SerializeField]
    private Sprite[] dashLines;
    [SerializeField]
    private Image NormalLetter;
    [SerializeField]
    private Image GoldLetter;
    [SerializeField]
    private ParticleSystem particle;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        UpdateLetter((LevelInfo)args);
        PopUpPage();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        
        UpdateLayers();

        PlayAnim(1);
    }

    private void UpdateLayers()
    {
        // Sorting orders are read ten frames later. The particles go one above the view canvas and
        // the gold letter two above, so a view order of 40 gives 41 and 42, and the letter draws
        // over the particles.
        WaitForFramesDo(10, () => {
            int viewDepth = GetComponent<Canvas>().sortingOrder;
            particle.GetComponent<Renderer>().sortingOrder = viewDepth + 1;
            GoldLetter.gameObject.GetAddComponent<Canvas>().sortingOrder = viewDepth + 2;
            Debug.LogError("sortingOrder = " + viewDepth);
                            }
        );
    }

    public override void OnExitBegin()
    {
        base.OnExitBegin();
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void UpdatePromptText()
    {
        int oriGold = 1;
        if (prompt2Text != null)
        {
            prompt2Text.text = string.Format(AY_Localization.GetViewText(viewName, "PromptText2"), oriGold);
        }
    }

    private void PopUpPage()
    {
        if (m_PageList.Count <= 0)
        {
            return;
        }

        foreach (var obj in m_PageList)
        {
            TutorialManager.Instance.SetMaskShowDepth(viewName, obj, Layers.ScreenTutorial, true, true);
        }
    }

    private void OnBtnOKClick()
    {
        PlayAnim(2);
    }

    private void PlayAnim(int step)
    {

        // The mask for the step is set before its animation starts.
        TutorialManager.Instance.SetMaskShowDepth(this, step, false, dashLines, Layers.ScreenTutorial, true);

        AY_ViewAnim viewAnim = this.GetComponent<AY_ViewAnim>();
        if (viewAnim != null)
        {
            string animname = "step" + step;
            viewAnim.Play(animname);

            viewManager.SetDisable((viewAnim.runningInfo.timeline.duration));
        }
    }

    private void OnBtnGotClick()
    {
        CloseView(this);

        TutorialManager.Instance.DisableDashLines(this);
    }

    private void UpdateLetter(LevelInfo levelInfo)
    {
        // Falls back to 'A' when there is no level or golden letter, and only the first character
        // is used. The index is the letter minus 'A', so 'C' selects 2, and it must fall inside
        // both the Letters and GoldLetters arrays.
        char letter = 'A';
        if (levelInfo != null && !string.IsNullOrEmpty(levelInfo.goldenLetter))
        {
            letter = levelInfo.goldenLetter[0];
        }
        int index = letter - 'A';
        Debug.LogError("gold letter index = " + index);
        NormalLetter.sprite = ResourcesManager.Instance.Letters[index];
        GoldLetter.sprite = ResourcesManager.Instance.GoldLetters[index];
    }
}
