/*
 * The OK button sets closeDetail to 1 before closing the dialog normally.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class FreeHintDialog : AY_DialogView {

    private void OnBtnOKClick() {
        closeDetail = 1;
        NormalClose();
    }
}
