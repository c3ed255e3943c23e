using System.Collections.Generic;
using DevelopEngine;
using DG.Tweening;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plays the coin rewards: coins fly from a source to the coin counter of the screen being shown
/// (targetCoin, registered through GetHintLightAnim), which is raised above the dialogs meanwhile,
/// and the counter then counts up to the new coin total. The coins are the CoinAnim children of
/// this object; when none is free the counter just counts up and the callback runs at once. The
/// coins themselves are added by GoodsManager before the animation.
/// </summary>
public class CoinGroupManager : MonoSingleton<CoinGroupManager>
{
    private const string TEXT_TWEEN_ID = "CoinGroupTextTween";

    private List<CoinAnim> m_CoinAnims = new List<CoinAnim>();
    private bool m_Popped = false;

    /// <summary>
    /// The coin counter the coins land on.
    /// </summary>
    public GameObject targetCoin
    {
        get { return GetHintLightAnim.Instance.hintText; }
    }

    public void Init()
    {
        m_CoinAnims.Clear();
        m_CoinAnims.AddRange(GetComponentsInChildren<CoinAnim>(true));
        foreach (CoinAnim anim in m_CoinAnims)
        {
            anim.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Flies `increaseCount` coins from `trans`. Without useFlyAnim they appear at the counter.
    /// useBorder lets the coins rise out of their source first; the "xN" tag is left off for
    /// isRandom rewards.
    /// </summary>
    public void CoinIncrease(Transform trans, int increaseCount, bool useFlyAnim = true, UnityAction onEnd = null, bool isRandom = false, bool useBorder = false)
    {
        Play(trans, increaseCount, useFlyAnim, onEnd, !isRandom, useBorder);
    }

    /// <summary>
    /// The same flight with no reward tag and no rise, for coins already counted in a dialog (the
    /// shop's packs).
    /// </summary>
    public void CoinIncreaseNoRewardAnim(Transform trans, int increaseCount, bool useFlyAnim, UnityAction onEnd)
    {
        Play(trans, increaseCount, useFlyAnim, onEnd, false, false);
    }

    private void Play(Transform trans, int increaseCount, bool useFlyAnim, UnityAction onEnd, bool hasNumTag, bool useAnimUp)
    {
        CoinAnim anim = m_CoinAnims.Find(a => a.available);
        if (anim == null || targetCoin == null)
        {
            TextTween(increaseCount);
            if (onEnd != null)
            {
                onEnd();
            }
            return;
        }
        PopupBtnsManually(false);
        if (useFlyAnim)
        {
            Vector3 fromScreenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
            anim.Play(fromScreenPos, increaseCount, true, onEnd, hasNumTag, useAnimUp);
        }
        else
        {
            anim.PlayNoMove(increaseCount, true, onEnd, hasNumTag);
        }
    }

    /// <summary>
    /// Counts the counter up to the coin total over `duration`, starting `increaseCount` below
    /// it, and lights it. The coins shown leave HintAnim's waiting count.
    /// </summary>
    public void TextTween(int increaseCount, float duration = 0.8f)
    {
        HintAnim.Instance.DecreaseHint(increaseCount);
        if (targetCoin == null)
        {
            return;
        }
        Text text = targetCoin.GetComponent<Text>();
        int to = GoodsManager.coinCount;
        int from = to - increaseCount;
        DOTween.Kill(TEXT_TWEEN_ID, false);
        text.text = from.ToString();
        DOTween.To((float value) =>
        {
            text.text = Mathf.RoundToInt(value).ToString();
        }, from, to, duration).SetId(TEXT_TWEEN_ID).OnComplete(() =>
        {
            GetHintLightAnim.Instance.PlayLight();
        });
    }

    /// <summary>
    /// Called by a coin animation when it ends; the counter goes back to its layer once no
    /// animation is still running.
    /// </summary>
    public void PopBack(bool needPopBack)
    {
        if (needPopBack && m_CoinAnims.TrueForAll(a => a.available))
        {
            PopBackManually();
        }
    }

    public void PopBackManually()
    {
        if (m_Popped && targetCoin != null)
        {
            AY_ViewManager.main.BackToPreLayer(targetCoin.transform);
        }
        m_Popped = false;
    }

    /// <summary>
    /// Raises the coin counter above the dialogs; raycastEnable keeps it clickable there.
    /// </summary>
    public void PopupBtnsManually(bool raycastEnable)
    {
        if (targetCoin == null)
        {
            return;
        }
        AY_ViewManager.main.PopupToLayer(targetCoin.transform, Layers.Effect, true, 0, raycastEnable);
        m_Popped = true;
    }
}
