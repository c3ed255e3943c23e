using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using SYVORIX.UIFrame;
using RalbeVex.Public;

/// <summary>
/// Takes a puzzle's code, fetches the puzzle from the share server and plays it.
/// </summary>
public class FetchPuzzleDialog : AY_DialogView
{
    public InputField CodeInputField;

    /// <summary>
    /// Why the puzzle could not be fetched.
    /// </summary>
    public Text MessageText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        MessageText.text = string.Empty;
    }

    void OnBtnFetchClick()
    {
        string code = CodeInputField.text.Trim();

        if (code == string.Empty)
        {
            return;
        }

        // The dialog stays locked until FetchPuzzle calls back, whatever the result.
        SetDisable();
        AY_ViewManager.SetLoadingHud(true, 0f, false);
        AY_Puzzle.FetchPuzzle(code, (ret, puzzle) =>
        {
            SetEnable();
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8f, false);
            // ret 2 is no answer from the server; 1 is no puzzle of that code.
            if (ret != 0)
            {
                MessageText.text = AY_Localization.GetViewText(viewName, ret == 2 ? "NoConnection" : "NoPuzzle");
                return;
            }
            GameApp.player.fetchedPuzzleID = code;
            GameApp.player.fetchedPuzzle = new LevelInfo(JSONNode.Parse(puzzle), GameApp.player.fetchedPuzzleID_Base10);
            NormalClose();
            GameApp.Mode = GameMode.Fetched;
            viewManager.GotoScreenForward("PlayScreen");
        });
    }
}
