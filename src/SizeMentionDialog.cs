/*
 * Calls AY_ViewUtil.TransformFullParent on its rect transform before base initialization, and adds
 * nothing else.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;

public class SizeMentionDialog : AY_DialogView {

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
    }
}
