using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

/// <summary>
/// Makes a puzzle of the player's words: LevelFactory lays them in a grid, the share server keeps
/// it, and the screen shows the code that FetchPuzzleDialog plays it by. Its letters make the
/// wheel, so all the words together hold 3 to 7 letters.
/// </summary>
public class CreatePuzzleScreen : AY_ScreenView
{
    /// <summary>
    /// The words, parted by spaces or commas.
    /// </summary>
    public InputField WordsInputField;

    /// <summary>
    /// The new puzzle's code, or why none was made.
    /// </summary>
    public Text CodeText;

    /// <summary>
    /// The grid's side; a 3 by 3 grid holds the wheel's most letters.
    /// </summary>
    private const int MapSize = 3;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        WordsInputField.text = string.Empty;
        CodeText.text = string.Empty;
    }

    void OnBtnCreateClick()
    {
        string[] words = WordsInputField.text.ToUpper().Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        string letters = string.Concat(words);
        if (letters.Length < 3 || letters.Length > 7 || !System.Text.RegularExpressions.Regex.IsMatch(letters, "^[A-Z]+$"))
        {
            CodeText.text = AY_Localization.GetViewText(viewName, "WordsError");
            return;
        }

        // The screen stays locked until CreatePuzzle calls back, whatever the result.
        SetDisable();
        AY_ViewManager.SetLoadingHud(true, 0f, false);
        AY_Puzzle.CreatePuzzle(LevelFactory.GenerateMap(MapSize, words).ToString(), (puzzleId) =>
        {
            SetEnable();
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8f, false);
            CodeText.text = puzzleId != null ? string.Format(AY_Localization.GetViewText(viewName, "Code"), puzzleId) : AY_Localization.GetViewText(viewName, "SaveFailed");
        });
    }

    void OnBtnBackClick()
    {
        viewManager.GotoScreen("HomeScreen", GetEffectParam("HomeScreen", viewName, SCREEN_BACK));
    }

    void OnAndroidBackClick()
    {
        OnBtnBackClick();
    }
}
