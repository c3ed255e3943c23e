/*
 * Shows the coin balance and the amount just received. It then plays its enter animation and
 * closes itself once that animation's timeline duration has passed.
 */
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购买金币的时候，显示的弹窗
/// </summary>
public class CoinsGetDialog : AY_DialogView
{
    [SerializeField]
    Text CoinsCountText;
    [SerializeField]
    Text CoinsGetText;
    [SerializeField]
    Text CoinsGetText2;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        AY_ViewUtil.TransformFullParent(rectTransform);
        UpdateText(args);
    }

    private void UpdateText(object args)
    {
        CoinsCountText.text = GoodsManager.coinCount.ToString();
        if ( args != null )
        {
            // When args is present it must be a boxed int. It fills both the short "X" count and
            // the localized sentence.
            int getCoinsAmount = (int)args;
            CoinsGetText.text = "X"+getCoinsAmount;
            CoinsGetText2.text = string.Format(AY_Localization.GetViewText(viewName, "CoinsGet"), getCoinsAmount);
        }

    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();
        // The first child starts fully transparent until the enter animation plays. A CanvasGroup
        // is added if it is missing.
        CanvasGroup cg = transform.GetChild(0).GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = transform.GetChild(0).gameObject.AddComponent<CanvasGroup>();
        }
        cg.alpha = 0;
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        
        AY_ViewAnim ani = GetComponent<AY_ViewAnim>();
        ani.Play("enter");

        float a = ani.runningInfo.timeline.duration;

        WaitForSecondsDo(a, () => 
            {
                viewManager.CloseCurrDialog(AY_EffectType.None);
            });
    }

}
