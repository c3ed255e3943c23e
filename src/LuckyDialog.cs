/*
 * Offers the coin bonus for a level. OnLoad takes the level from args, gets its coin amount from
 * GameApp and shows it in both texts. Closing grants those coins with a fly-in animation and then
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class LuckyDialog : AY_DialogView
{
    [SerializeField]
    private Text m_InfoText;
    [SerializeField]
    private Text m_CoinCountText;
    [SerializeField]
    private Transform m_AnimPos;

    private int curLevel;
    private int coinCount;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // When args is null, curLevel keeps its current value.
        if (args != null)
        {
            curLevel = (int)args;
        }
        UpdateCoinInfo();
    }

    private void UpdateCoinInfo()
    {
        coinCount =  GameApp.GetCruTatgetCoins(curLevel);
        m_InfoText.text = string.Format(AY_Localization.GetViewText(viewName, "info"), coinCount);
        m_CoinCountText.text = "× " + coinCount;
    }

    protected override void OnBtnCloseDialogClick()
    {
        SetDisable();

        // Coins are added with source 109 before the animation starts; zero or fewer coins close
        // the dialog straight away.
        if (coinCount > 0)
        {
            GoodsManager.IncreaseCoin(coinCount, 109, null, 0f);

            CoinGroupManager.Instance.CoinIncrease(m_AnimPos, coinCount, true, () =>
            {
                NormalClose();
            });
        }
        else
        {
            NormalClose();
        }
    }

    protected override void OnAndroidBackClick()
    {
        OnBtnCloseDialogClick();
    }
}
