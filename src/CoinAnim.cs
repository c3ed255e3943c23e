/*
 * Plays a coin-fly effect on a UI canvas. Play turns a screen point into the start position, moves
 * targetPos onto CoinGroupManager's target coin, snapshots and resets the coins and burst
 * particles, then runs StartcoinFly. StartcoinFly fires the burst particles, starts staggered
 * Move, Scale and Alpha coroutines for each coin, and waits on PlayTargetCoinParticle, which runs
 * the arrival particles and the shine. EndCoinFly then runs the callback, hides the object, sets
 * available and calls CoinGroupManager.PopBack. PlayNoMove skips the coins and goes straight to
 * the arrival sequence. The startPos and particleStartPos lists are rebuilt on every Play and read
 * by ResetInfo and the coroutines, so they must exist before either runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DevelopEngine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class CoinAnim : MonoBehaviour 
{
    /// <summary>
    /// Play and PlayNoMove set this to false and EndCoinFly sets it back to true, so callers can
    /// check it before starting another play.
    /// </summary>
    public bool available = true;//可以播放
    private int curReward = 0;
    private bool hasPopupUp = false;
    /// <summary>
    /// Play sets this when reward == 1; in that case only the last entry of coins animates.
    /// </summary>
    private bool isSingleCoin = false;//是不是特殊的单个硬币动画

    public float timeInternal = 0.2f;
    public float flyTime = 1f;
    public float afterParticleDelay = 0.2f;
    /// <summary>
    /// A coin started after a delay d gets a flight of flyTime - d * delayFactor, so later coins
    /// fly faster and land close to the first one.
    /// </summary>
    public float delayFactor = 1.25f;

    public List<RectTransform> coins;
    public RectTransform targetPos;
    public AnimationCurve moveCurve;
    public AnimationCurve scaleCurve;
    public AnimationCurve alphaCurve;
    public List<ParticleSystem> particalsDown;
    /// <summary>
    /// One entry per particalsDown element, in the same order; ResetInfo puts each system back to
    /// its entry.
    /// </summary>
    private List<Vector3> particleStartPos;
    public List<ParticleSystem> particalsUp;
    public List<ParticleSystem> particalsUpSmall;

    /// <summary>
    /// Anchored start position of each coin, in the same order as coins; the useAnimUp branch
    /// overwrites entries with the raised height.
    /// </summary>
    private List<Vector3> startPos;
    public Material shineMat;
    public float shineSpeed = 2;
    /// <summary>
    /// Largest random offset on each axis that PlayPartical adds to each particle system.
    /// </summary>
    public float scale = 5;
    public RectTransform originalTrans;

    public TextMeshProUGUI coinCountText;
    public RectTransform partcleGroup;

    public Color CoinTextColor = Color.white;

    /// <summary>
    /// 播放金币动画
    /// </summary>
    /// <param name="fromScreenPos">飞行起始点屏幕坐标 GameManager.pointerPos </param>
    /// <param name="reward">特殊需求，金币个数需求文本不一样的时候，自己完成，否则传入一个奖励数量，自动计算（根据金币个数）资源放在本器件的TMP中</param>
    /// <param name="needPopupUP">结束后是否弹待收起的奖励面板（弹出面板金币公式计算）</param>
    /// <param name="callback">结束回调事件</param>
    public void Play(Vector3 fromScreenPos, int reward = 0, bool needPopupUP = false, UnityEngine.Events.UnityAction callback = null, bool hasNumTag = false, bool useAnimUp= false)
    {
        available = false;
        hasPopupUp = needPopupUP;

        if (reward == 1)
        {
            isSingleCoin = true;
        }
        else
        {
            isSingleCoin = false;
        }
        // InitTrans runs first so originalTrans sits at the touch point before the coin positions
        // below are read.
        InitTrans(fromScreenPos);

        curReward = reward;
        if (hasNumTag)
        {
            SetTagInfo(reward);
        }
        else
        {
            SetTagInfo(0);
        }

        // Each coin is snapped to its local origin, so startPos records the anchored position that
        // matches that origin. It must be filled before ResetInfo, which indexes it.
        startPos = new List<Vector3>();
        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].localPosition = Vector3.zero;
            startPos.Add(coins[i].anchoredPosition);
        }

        particleStartPos = new List<Vector3>();
        for (int i = 0; i < particalsDown.Count; i++)
        {
            particleStartPos.Add(particalsDown[i].transform.position);
        }

        gameObject.SetActive(true);
        ResetInfo();
        // Cancels any coroutines left from an earlier play so they can't keep moving or fading
        // coins that were just reset.
        StopAllCoroutines();
        StartCoroutine(StartcoinFly(callback, useAnimUp));
    }

    /// <summary>
    /// Runs no coin flight and no ResetInfo: it only points targetPos at the global coin, runs the
    /// arrival particles and shine, and then ends through the same EndCoinFly as Play.
    /// </summary>
    public void PlayNoMove(int reward = 0, bool needPopupUP = false, UnityEngine.Events.UnityAction callback = null, bool hasNumTag = false)
    {
        available = false;
        hasPopupUp = needPopupUP;
        curReward = reward;
        // 把钱设置到GlobleCoin位置
        targetPos.position = CoinGroupManager.Instance.targetCoin.transform.position;
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(StartNoCoinFly(callback));
    }


    private void SetTagInfo(int reward)
    {
        if (coinCountText != null)
        {
            if (reward > 0)
            {
                // With reward 25 the label reads "x25"; zero or negative values clear the label.
                coinCountText.text = "x" + reward.ToString();
            }
            else
            {
                coinCountText.text = string.Empty;
                
            }
        }
    }

    private void InitTrans(Vector3 fromScreenPos)
    {
        var pos = GetLocalPosFromScreenPos(fromScreenPos, transform);
        originalTrans.localPosition = pos;
        targetPos.position = CoinGroupManager.Instance.targetCoin.transform.position;
    }

    /// <summary>
    /// Converts the screen point through Camera.main into this object's rect space and drops z, so
    /// the result can go straight into localPosition.
    /// </summary>
    private Vector3 GetLocalPosFromScreenPos(Vector3 screenPos, Transform parent)
    {
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent as RectTransform, screenPos, Camera.main, out localPosition);

        return new Vector3(localPosition.x, localPosition.y, 0);
    }

    #region 金币FLY动画
    private IEnumerator StartcoinFly(UnityAction callback = null,bool useAnimUp = false)
    {
        if (useAnimUp)
        {
            // Coins fade in while rising 75 units in 0.2 s. startPos is raised to match, so Move
            // starts from the raised height and the coins don't jump back down.
            float TargetPosY = coins[0].localPosition.y + 75;
            if (isSingleCoin)
            {
                int i = coins.Count - 1;
                coins[i].gameObject.SetActive(true);
                Image coinImg = coins[i].GetComponent<Image>();
                coinImg.color = new Color(1, 1, 1, 0);
                startPos[i] = new Vector3(startPos[i].x, TargetPosY, startPos[i].z);
                coins[i].DOLocalMoveY(TargetPosY, 0.2f);
                coinImg.DOFade(1, 0.2f);
                // Passing useAnimUp reparents the particle group onto the last coin, so the burst
                // follows the rising coin.
                PlayPartical(particalsDown,useAnimUp);
            }
            else
            {
                for (int i = coins.Count - 1; i >= 0; i--)
                {
                    coins[i].gameObject.SetActive(true);
                    Image coinImg = coins[i].GetComponent<Image>();
                    coinImg.color = new Color(1, 1, 1, 0);
                    startPos[i] = new Vector3(startPos[i].x, TargetPosY, startPos[i].z);
                    coins[i].DOLocalMoveY(TargetPosY, 0.2f);
                    coinImg.DOFade(1, 0.2f);
                }
               
                PlayPartical(particalsDown,useAnimUp);
            }
            // 0.3 s covers the 0.2 s rise and fade tweens before the flight starts.
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            PlayPartical(particalsDown);
        }


        if (isSingleCoin)
        {
            int i = coins.Count - 1;
            coins[i].gameObject.SetActive(true);
            StartCoroutine(Move(coins[i], 0, startPos[i]));
            StartCoroutine(Scale(coins[i], 0));
            StartCoroutine(Alpha(coins[i], 0));
            StartCoroutine(SetTextState());
            AudioHelper.PlaySound("CoinFly1");
        }
        else
        {
            for (int i = coins.Count - 1; i >= 0; i--)
            {
                coins[i].gameObject.SetActive(true);
                // The last coin starts at once and each earlier index waits one more timeInternal.
                // With 5 coins and the defaults, index 2 waits 0.4 s and flies 1 - 0.4 * 1.25 =
                // 0.5 s, landing at 0.9 s; index 0 waits 0.8 s, gets a zero-length flight and
                // snaps to the target.
                StartCoroutine(Move(coins[i], (coins.Count - i - 1) * timeInternal, startPos[i]));
                StartCoroutine(Scale(coins[i], (coins.Count - i - 1) * timeInternal));
                StartCoroutine(Alpha(coins[i], (coins.Count - i - 1) * timeInternal));
                if (i == 0)
                {
                    StartCoroutine(SetTextState());
                }
            }
            AudioHelper.PlaySound("CoinFly5");
        }

        // Yielding on the nested coroutine holds EndCoinFly until the whole arrival sequence,
        // shine included, has finished.
        yield return StartCoroutine(PlayTargetCoinParticle(flyTime * 0.8f));

        EndCoinFly(callback);
    }



    private IEnumerator StartNoCoinFly(UnityAction callback = null)
    {

        yield return StartCoroutine(PlayTargetCoinParticle(flyTime * 0.8f));

        EndCoinFly(callback);
    }

    // callback && PopBack
    private void EndCoinFly(UnityAction callback = null)
    {

        // The callback runs while the object is still active. The SetActive(false) after it stops
        // every coroutine still running on this component.
        if (callback != null)
            callback();
        gameObject.SetActive(false);
        available = true;
        CoinGroupManager.Instance.PopBack(hasPopupUp);
    }

    /// <summary>
    /// Hides the target image and strips its shine material. It also pulls the particle group back
    /// under originalTrans after a useAnimUp play, and restores the coins to their start positions
    /// at 0.7 alpha, hidden.
    /// </summary>
    private void ResetInfo()
    {
        Image img = targetPos.GetComponent<Image>();
        img.enabled = false;
        img.material = null;
        partcleGroup.SetParent(originalTrans);
        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].localScale = Vector3.one;
            coins[i].localPosition = startPos[i];
            Image coinImg = coins[i].GetComponent<Image>();
            coinImg.color = new Color(1, 1, 1, 0.7f);
            coins[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < particleStartPos.Count; i++)
        {
            particalsDown[i].transform.position = particleStartPos[i];
        }
    }

    private IEnumerator Move(RectTransform moveTrans, float delay, Vector3 startPos)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);
        // Moves the flying coin to the top of the draw order among its siblings.
        moveTrans.SetAsLastSibling();
        // The target's anchored position, offset by the coin parent's anchored position.
        Vector3 aimPos = targetPos.anchoredPosition - (moveTrans.parent as RectTransform).anchoredPosition;
        // If delay * delayFactor is at least flyTime, the loop never runs and the coin just snaps
        // to aimPos.
        while (time < flyTime - delay * delayFactor)
        {
            time += Time.deltaTime;
            float t = moveCurve.Evaluate(time / (flyTime - delay * delayFactor));
            moveTrans.anchoredPosition = Vector3.Lerp(startPos, aimPos, t);
            yield return null;
        }
        // The last frame's time usually overshoots, so the curve isn't sampled exactly at its end;
        // this forces the exact landing point.
        moveTrans.anchoredPosition = aimPos;
        // The coin stays visible at the target for 0.1 s before it hides.
        yield return new WaitForSeconds(0.1f);
        moveTrans.gameObject.SetActive(false);
    }

    private IEnumerator Scale(RectTransform target, float delay)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);
        // This uses the same shortened duration as Move. There is no final assignment, so the coin
        // keeps whatever scale the last frame sampled.
        while (time < flyTime - delay * delayFactor)
        {
            time += Time.deltaTime;
            float t = scaleCurve.Evaluate(time / (flyTime - delay * delayFactor));
            target.localScale = Vector3.one * t;
            yield return null;
        }
    }


    private IEnumerator Alpha(RectTransform target, float delay)
    {
        float time = 0;
        yield return new WaitForSeconds(delay);
        Image image = target.GetComponent<Image>();
        image.color = new Color(0, 0, 0, 0.5f);
        // Unlike Move and Scale, the fade runs for the full flyTime after its delay.
        while (time < flyTime)
        {
            time += Time.deltaTime;
            float t = alphaCurve.Evaluate(time / flyTime);
            image.color = new Color(256, 256, 256, t);
            yield return null;
        }
    }

    /// <summary>
    /// With flyTime 1, the count label starts fading at 0.4 s, fades over 0.5 s and gets
    /// CoinTextColor back at 1.2 s, so the next play shows it again.
    /// </summary>
    private IEnumerator SetTextState()
    {
        yield return new WaitForSeconds(0.4f);
        coinCountText.DOFade(0, flyTime - 0.5f);
        yield return new WaitForSeconds(flyTime - 0.2f);
        coinCountText.color = CoinTextColor; ;
    }


    private void PlayPartical(List<ParticleSystem> list, bool useAnimUp = false)
    {
        // One random angle is shared by every system in the list. Rotate adds to the current
        // rotation, so the angles build up across plays.
        float randomNum = UnityEngine.Random.Range(0, 360);
        if (useAnimUp == true)
        {
            int i = coins.Count - 1;
            partcleGroup.SetParent(coins[i]);
        }

        for (int i = 0; i < list.Count; i++)
        {
            list[i].transform.Rotate(Vector3.forward, randomNum);
            (list[i].transform as RectTransform).anchoredPosition3D += new Vector3((Random.value * 2 - 1) * scale, (Random.value * 2 - 1) * scale, (Random.value * 2 - 1) * scale);
            list[i].Play();
        }
    }



    /// <summary>
    /// The target image shows with shineMat while the texture offset climbs from about -0.5 to 1 at
    /// shineSpeed per second. With the default 2 that takes about 0.75 s. Without a material the
    /// sweep is skipped. The small particles then play 0.1 s later.
    /// </summary>
    private IEnumerator CoinShine()
    {
        Image image = targetPos.GetComponent<Image>();
        image.enabled = true;
        image.material = shineMat;
        float offSet = -0.5f;
        if (shineMat != null)
        {
            offSet += Time.deltaTime * shineSpeed;
            while (offSet < 1)
            {
                shineMat.SetTextureOffset("_SpeTex", new Vector2(-offSet, offSet));
                offSet += Time.deltaTime * shineSpeed;
                yield return null;
            }
        }
        image.material = null;
        yield return new WaitForSeconds(0.1f);
        PlayPartical(particalsUpSmall);
    }

    /// <summary>
    /// TextTween starts at once. With flyTime 1, particalsUp fires at 0.8 s, the shine starts at
    /// 1.4 s and the small burst lands near 2.25 s.
    /// </summary>
    private IEnumerator PlayTargetCoinParticle(float delay)
    {
        CoinGroupManager.Instance.TextTween(curReward);
        yield return new WaitForSeconds(delay);
        PlayPartical(particalsUp);
        yield return new WaitForSeconds(0.6f);
        yield return StartCoroutine(CoinShine());
    }
    #endregion
}
