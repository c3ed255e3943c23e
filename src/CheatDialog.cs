/*
 * Runs cheat codes typed into the input field. Cheats are unlocked by the debug setting or by
 * entering the value saved under appparams/bdcode. A wrong entry while locked closes the dialog.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Private;

public class CheatDialog : AY_DialogView
{
    public InputField CheatInputField;

    static bool cheatUnlocked = RalbeVexSettings.GetDebug();

    private void OnBtnDoCheatClick()
    {
        CheatInput();
    }

    private void CheatInput()
    {
        string inputCode = CheatInputField.text;
        CheatInputField.text = string.Empty;

        if (!cheatUnlocked)
        {
            if (!string.IsNullOrEmpty(inputCode) && inputCode.Equals(RalbeVex.Public.AY_Data.GetString("appparams", "bdcode", string.Empty)))
            {
                cheatUnlocked = true;
            }
            else
            {
                closeDetail = 1;
                NormalClose();
            }
        }
        
        // Right after an unlock, the unlocking code itself is also passed to ExecuteCheatCode.
        if (cheatUnlocked && !string.IsNullOrEmpty(inputCode))
        {
            GameCheat.ExecuteCheatCode(inputCode, true);
        }
    }
}
