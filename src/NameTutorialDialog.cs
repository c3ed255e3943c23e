/*
 * Runs a tutorial step where the player types a name that is echoed into every title text. OnLoad
 * wires the input field to ChangeNameText and seeds it with the stored UserName. OK saves the name
 * and plays page2, while close plays page3 without saving; both make TutorialManager add a mask
 * hole and show the dash-line mask. OnBtnOK1Click removes the dash lines and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using DevelopEngine;
using RalbeVex.Public;
using SYVORIX;

public class NameTutorialDialog : AY_DialogView
{
    [SerializeField]
    private Sprite[] dashLines;
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text completeNameTxt;
    [SerializeField]
    private Text[] titleNameTxt;
    [SerializeField]
    private AY_Button btnOK;
    [SerializeField]
    private BreathEffect btnOKEffect;
    [SerializeField]
    private Image btnOKImg;


    private readonly string defName = "-Welcome-";
    private readonly string nameFormat = "-{0}'s-";

    private string nameText = string.Empty;

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(this.rectTransform);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        inputField.onValueChanged.AddListener(ChangeNameText);
        string userName = AY_Data.GetString("taskrecorder", "UserName", string.Empty);
        ChangeNameText(userName);
    }


    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
        anim.Play("page1");
    }


    /// <summary>
    /// Empty input dims the OK button to half alpha, makes it non-interactive and shows
    /// "-Welcome-". Otherwise the text is lowercased and then capitalised, e.g. "pLAYER" becomes
    /// "Player" and the titles show "-Player's-".
    /// </summary>
    private void ChangeNameText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            nameText = string.Empty;
            btnOKImg.color = new Color(1, 1, 1, 0.5f);
            btnOK.interactable = false;
            btnOKEffect.m_CanClick = false;
            SetNameText(defName);
        }
        else
        {
            btnOKImg.color = new Color(1, 1, 1, 1);
            btnOK.interactable = true;
            btnOKEffect.m_CanClick = true;
            nameText = text.ToLower();

            //把首字母大写
            if(nameText.Length >= 1)
            {
                nameText = char.ToUpper(nameText[0]) + nameText.Substring(1);
            }

            string name = string.Format(nameFormat, nameText);
            SetNameText(name);
        }
    }


    private void SetNameText(string text)
    {
        for (int i = 0; i < titleNameTxt.Length; i++)
        {
            titleNameTxt[i].text = text;
        }
    }

    private void OnBtnOKClick()
    {
        // Saves the formatted nameText rather than the raw input, and shows it after a green "Good
        // job!".
        AY_Data.SetString("taskrecorder", "UserName", nameText, true);
        if (completeNameTxt)
        {
            completeNameTxt.text = string.Format("<COLOR=#8cc92dFF>Good job!</COLOR> {0}!", nameText);
        }
        TutorialManager.Instance.AddHolesByInfo(this, 1);
        TutorialManager.Instance.SetMaskShowDepth(this, 1, true, dashLines, Layers.ScreenTutorial, true);
        AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
        anim.Play("page2");
    }


    public override void OnExitBegin()
    {
        base.OnExitBegin();
        // Notifies TutorialManager whenever the exit starts, whichever button closed the dialog.
        TutorialManager.Instance.CloseDialog(viewName);
    }

    private void OnBtnCloseClick()
    {
        TutorialManager.Instance.AddHolesByInfo(this, 1);
        TutorialManager.Instance.SetMaskShowDepth(this, 1, true, dashLines, Layers.ScreenTutorial, true);
        AY_ViewAnim anim = GetComponent<AY_ViewAnim>();
        anim.Play("page3");
    }

    private void OnBtnOK1Click()
    {
        // Removes the dash lines set up by the OK or close step before the view closes.
        TutorialManager.Instance.DisableDashLines(this);
        CloseView(this, true);
    }
}
