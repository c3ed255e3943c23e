/*
 * Plays a reward animation in which coin images fly from a source point to a hint counter on the
 * current screen, then counts the counter's text up to the new total. The InitTrans overloads find
 * the destination button, coin icon, hint text and plus sign, and PopUpShopBtn lifts the
 * destination and the coin container onto the effect layer. The CoinIncrease overloads place the
 * coins and call MoveTo or NoMoveAnim, which start the MoveCor or NoMoveCorAnim coroutine. Those
 * coroutines stagger the coin tweens, count the hint text up with DOTween, play the breath effect
 * and particles, hide the container and finally invoke the caller's callback. The static textEnd
 * and tweener are shared by every instance, so overlapping rewards roll into one running target
 * count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using SYVORIX.UIFrame;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class CoinIncreaseSimpleAnim : MonoBehaviour
{
    /// <summary>
    /// Parent of the coin images. Every coin is a direct child, and child 0 is also the helper
    /// object in GetRightLocalPos and the parent that BackCountText returns the count label to.
    /// </summary>
    public Transform CoinContainer;
    /// <summary>
    /// Breath effect of the coin that stays visible at the end. The InitCoinsPos overload that
    /// takes a coin count replaces it with the last activated coin, and with a single coin it is
    /// matched by GameObject name to pick the only coin that flies.
    /// </summary>
    public BreathEffect effect;
    public ParticleSystem particle;

    /// <summary>
    /// Label showing "x" plus the reward next to the coins; its local position is saved in
    /// countTextLocalPos so BackCountText can restore it after reparenting.
    /// </summary>
    public TextMeshProUGUI coinCountText;
    
    private Vector3 countTextLocalPos = Vector3.zero;
	public Transform srcTrans;
    private Transform destTrans;
	private Transform coinTrans;
    private Transform hintText;
    private Transform plusSign;

    /// <summary>
    /// Set by CheckStatusBeforePop when the destination already sorted above its parent canvas;
    /// PopBackTrans then leaves the destination on its layer unless told to ignore this.
    /// </summary>
    private bool isPopuped;

    /// <summary>
    /// Seconds each coin takes to fly; MoveCor also derives its waits from this value.
    /// </summary>
    private float moveAnimTime = 1.2f;

    public GameObject rewardComplete;
    /// <summary>
    /// Target value of the hint counter, shared by all instances; -1 means not yet seeded from the
    /// displayed text. Each MoveCor run adds its reward, so a second reward that arrives mid-count
    /// extends the same target.
    /// </summary>
    public static int textEnd = -1;
    /// <summary>
    /// Reset to 0.8 when a count tween starts and reduced by the frame time on each tween update,
    /// so it roughly tracks the seconds left in the current count.
    /// </summary>
    public static float leftTime = -1f;
    /// <summary>
    /// The running count tween, cleared by its completion callback; a non-null value tells MoveCor
    /// to kill the old tween by textTweenID before starting a new one.
    /// </summary>
    public static DG.Tweening.Tweener tweener;
    private bool textTweening = false;
	public const string textTweenID= "textTween";
	/// <summary>
	/// When true, MoveCor calls the callback 0.4 seconds after the particles start and hides the
	/// coins 0.4 seconds later; otherwise it hides the coins after 0.8 seconds and calls the
	/// callback afterwards.
	/// </summary>
	public bool AdvanceCloseDia = false;
	private bool isCountTextPop = false;

    /// <summary>
    /// Set only by the Vector3 CoinIncrease overload, and kept for later MoveCor runs through other
    /// overloads until that overload sets it again.
    /// </summary>
    private bool isUseAnimUp = false;

    /// <summary>
    /// Resolves the targets from the current screen without popping them, seeds textEnd from the
    /// hint text if no instance has done so yet, and makes all coins transparent until an animation
    /// starts. InitTrans must find a hint text here, since its Text is read right away.
    /// </summary>
    private void Start()
    {
        InitTrans(true);
        var hintCountText = hintText.transform.GetComponent<Text>();
        int hint = 0;
        // If the text is not a number, TryParse leaves hint at 0 and textEnd is seeded with 0.
        int.TryParse(hintCountText.text, out hint);

        if(textEnd<0)
        {
            textEnd = hint;
        }
        InitCoinsAlpha();
    }

    /// <summary>
    /// Moves every coin to the source's position in coin space, raised by moveY, and refreshes the
    /// count label from HintAnim.
    /// </summary>
    public void InitSrcTrans(Transform SrcTrans, float moveY = 0)
    {
        srcTrans = SrcTrans;
        Vector3 pos = GetRightLocalPos (srcTrans);
        InitCountText();
        for (int i = 0; i < CoinContainer.childCount; i++)
        {
            CoinContainer.GetChild (i).localPosition = pos + new Vector3(0, moveY, 0);
        }
    }

    /// <summary>
    /// Finds the four targets by path under the PlayScreen in the scene, prepares the hint text
    /// highlight, then pops the destination and the coins unless noPop is set. A path that is not
    /// found leaves its field null; the hint text and plus sign steps skip null.
    /// </summary>
    public void InitTrans(string destTransPath, string coinPath, string hintTextPath, string plusSignPath, bool noPop = false)
    {
        var playScreen = FindObjectOfType<PlayScreen>();
        destTrans = TutorialManager.Instance.FindTransform(destTransPath, playScreen.transform);
        coinTrans = TutorialManager.Instance.FindTransform(coinPath, playScreen.transform);
        hintText = TutorialManager.Instance.FindTransform(hintTextPath, playScreen.transform);
        plusSign = TutorialManager.Instance.FindTransform(plusSignPath, playScreen.transform);
        
        if (hintText != null)
        {
            GetHintLightAnim.Instance.InitHintText (hintText.gameObject);
        }
        PopUpShopBtn(noPop);
    }

    /// <summary>
    /// Same as the overload above, but searches under the given root instead of the PlayScreen.
    /// </summary>
    public void InitTrans(string destTransPath, string coinPath, string hintTextPath, string plusSignPath, Transform from, bool noPop = false)
    {       
        destTrans = TutorialManager.Instance.FindTransform(destTransPath, from);
        coinTrans = TutorialManager.Instance.FindTransform(coinPath, from);
        hintText = TutorialManager.Instance.FindTransform(hintTextPath, from);
        plusSign = TutorialManager.Instance.FindTransform(plusSignPath, from);

        if (hintText != null)
        {
            GetHintLightAnim.Instance.InitHintText(hintText.gameObject);
        }
        PopUpShopBtn(noPop);
    }

    /// <summary>
    /// Takes the targets from the targetElement group of the current screen, which must implement
    /// IAY_PopupElement. With no current screen it logs an error and falls back to any
    /// AY_ScreenView in the scene. If neither is found, or the view lacks the interface, the fields
    /// keep their previous values.
    /// </summary>
    public void InitTrans(bool noPop = false)
    {
        AY_ScreenView currScreen = AY_ViewManager.main.GetCurrScreen();

        if (currScreen == null)
        {
            Debug.LogError("No ScreenView");
            currScreen = FindObjectOfType<AY_ScreenView>();
            if (currScreen == null)
            {
                return;
            }
        }

        IAY_PopupElement elem = currScreen as IAY_PopupElement;
        if (elem == null)
        {
            Debug.LogError("Current view: " + currScreen + " Doesn't implement the Interface!");
            return;
        }
        var group = elem.targetElement;

        destTrans = group.btn.transform;
        coinTrans = group.coin.transform;
        hintText = group.hintText.transform;
        plusSign = group.plusSigh.transform;
        // Runs before PopUpShopBtn so isPopuped reflects the destination's canvas as it was found,
        // not as this component lifts it.
        CheckStatusBeforePop();
        PopUpShopBtn(noPop);
        if (hintText != null)
        {
            GetHintLightAnim.Instance.InitHintText(hintText.gameObject);
        }
    }

    /// <summary>
    /// Treats a destination with its own Canvas that overrides sorting with a positive order as
    /// already popped. A destination without a Canvas, or with order 0 or less, leaves isPopuped
    /// unchanged.
    /// </summary>
    private void CheckStatusBeforePop()
    {
        var canvas = destTrans.GetComponent<Canvas>();
        if (canvas == null)
        {
            return;
        }
        if (canvas.overrideSorting && canvas.sortingOrder > 0)
        {
            isPopuped = true;
        }
    }

    /// <summary>
    /// Looks up the source under the PlayScreen, refreshes the count label and stacks every coin on
    /// the source position. A missing source only logs an error and leaves the coins where they
    /// were.
    /// </summary>
    private void InitCoinsPos(string srcTranspath)
    {
        var playScreen = FindObjectOfType<PlayScreen>();
        srcTrans = TutorialManager.Instance.FindTransform(srcTranspath, playScreen.transform);
        if (srcTrans != null)
        {
            Vector3 pos = GetRightLocalPos(srcTrans);
            InitCountText();
            for (int i = 0; i < CoinContainer.childCount; i++)
            {
                CoinContainer.GetChild(i).localPosition = pos;
            }
        }
        else
        {
            Debug.LogError("srcTrans is null .. ");
        }
    }

    /// <summary>
    /// The label shows the pending hint increase from HintAnim, e.g. "x3" for an increase of 3.
    /// </summary>
    private void InitCountText()
    {
        if (coinCountText != null)
        {
            coinCountText.text = "x" + HintAnim.Instance.GetHintIncreaseCount();
            countTextLocalPos = coinCountText.transform.localPosition;
        }
    }

    /// <summary>
    /// A reward of 0 means no explicit amount, so the label falls back to HintAnim's pending
    /// increase.
    /// </summary>
    private void InitCountText(int reward)
    {
        if (reward == 0)
        {
            InitCountText();
            return;
        }
        if (coinCountText != null)
        {
            coinCountText.text = "x" + reward.ToString();
            countTextLocalPos = coinCountText.transform.localPosition;
        }
    }

    /// <summary>
    /// Lifts the label three levels up so it no longer moves with the coin it sits on, keeping unit
    /// scale.
    /// </summary>
    private void PopCountText()
    {
        if (coinCountText != null)
        {
            coinCountText.transform.SetParent(coinCountText.transform.parent.parent.parent);
            coinCountText.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// Puts the label back under the first coin at its saved position and full opacity. This undoes
    /// PopCountText and the fade from FadeCountText, so the next run starts from the same state.
    /// </summary>
    private void BackCountText()
    {
        if (coinCountText != null)
        {
            coinCountText.gameObject.transform.SetParent(CoinContainer.GetChild(0));
            coinCountText.transform.localScale = Vector3.one;
            coinCountText.transform.localPosition = countTextLocalPos;
            coinCountText.gameObject.GetAddComponent<CanvasGroup>().alpha = 1;
        }
    }

    /// <summary>
    /// Called by name when the first flying coin's move tween completes. The string parameter
    /// receives the empty oncompleteparams value and is not read. Fades the label out over 0.4
    /// seconds.
    /// </summary>
    private void FadeCountText(string s)
    {
        if(coinCountText!=null)
        {
            AY_Tween.UGUIFadeTo(coinCountText.gameObject, AY_Tween.Hash("time", 0.4f, "alpha", 0f));
        }
    }

	/// <summary>
	/// Stacks all coins on the given source without touching the count label, and clears
	/// isCountTextPop.
	/// </summary>
	private void InitCoinsPos(Transform srcTrans)
	{
        if (srcTrans != null)
        {
            Vector3 pos = GetRightLocalPos(srcTrans);
            for (int i = 0; i < CoinContainer.childCount; i++)
            {
                CoinContainer.GetChild(i).localPosition = pos;
            }
        }
        else
        {
            Debug.LogError("srcTrans is null .. ");
        }
		isCountTextPop = false;
	}

    /// <summary>
    /// Activates only the first coinCount children at full opacity, places them at the source plus
    /// the given offset, and makes the last of them the effect coin. coinCount must not exceed the
    /// number of children, and coinCountText must be assigned because its CanvasGroup is set before
    /// any check. For example, coinCount 1 shows just child 0 and makes it the breath coin.
    /// </summary>
    private void InitCoinsPos(string srcTranspath, Vector3 position, int coinCount = 5, int reward = 0)
    {
        var playScreen = FindObjectOfType<PlayScreen>();
        srcTrans = TutorialManager.Instance.FindTransform(srcTranspath, playScreen.transform);
        coinCountText.gameObject.GetAddComponent<CanvasGroup>().alpha = 1;

        if (srcTrans != null)
        {
            Vector3 pos = GetRightLocalPos(srcTrans);
            InitCountText(reward);
            for (int i = 0; i < coinCount; i++)
            {
                Transform trans = CoinContainer.GetChild(i);
                trans.gameObject.GetAddComponent<CanvasGroup>().alpha = 1;
                trans.gameObject.SetActive(true);
                trans.localPosition = pos + position;
                if (i == coinCount - 1)
                {
                    effect = CoinContainer.GetChild(i).GetComponent<BreathEffect>();
                }
            }
        }
        else
        {
            Debug.LogError("srcTrans is null .. ");
        }
		isCountTextPop = false;
    }

    /// <summary>
    /// Gives each coin an Image sized to its sprite and a CanvasGroup, then hides it with alpha 0;
    /// the fade tweens later bring the alpha back to 1.
    /// </summary>
    private void InitCoinsAlpha()
    {
        for (int i = 0; i < CoinContainer.childCount; i++)
        {
            Transform trans = CoinContainer.GetChild(i);
            var image = trans.gameObject.GetAddComponent<Image>();
            image.SetNativeSize();
            var canvasGroup = trans.gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = trans.gameObject.AddComponent<CanvasGroup>();
            } 
            {
                canvasGroup.alpha = 0;
            }
        }
    }

    /// <summary>
    /// Shows the coins and restacks them on a source found by path if one is given. It resolves
    /// targets from the current screen if none are set yet, then flies the coins with an explicit
    /// reward; count 0 makes every coin fly.
    /// </summary>
    public void CoinIncrease(int reward, UnityEngine.Events.UnityAction callback = null, string srcTransPath = "")
    {
        CoinContainer.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(srcTransPath))
        {
            InitCoinsPos(srcTransPath);
        }
        if (coinTrans == null)
        {
            this.InitTrans();
        }
        MoveTo(coinTrans as RectTransform, 0, reward, callback);
    }

    /// <summary>
    /// Same as above without a reward, so MoveCor takes the amount from HintAnim.
    /// </summary>
    public void CoinIncrease(UnityEngine.Events.UnityAction callback = null, string srcTransPath = "")
    {
        CoinContainer.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(srcTransPath))
        {
            InitCoinsPos(srcTransPath);
        }
        if (coinTrans == null)
        {
            this.InitTrans();
        }
        MoveTo(coinTrans as RectTransform, callback);
    }

    /// <summary>
    /// Like the path overloads but with a source Transform; the count label is not refreshed.
    /// </summary>
    public void CoinIncrease(int reward, Transform srcTF, UnityEngine.Events.UnityAction callback = null)
    {
        CoinContainer.gameObject.SetActive(true);
        InitCoinsPos(srcTF);
        if (this.coinTrans == null)
        {
            this.InitTrans();
        }

        MoveTo(coinTrans as RectTransform, 0, reward, callback);
    }

    public void CoinIncrease(Transform srcTF, UnityEngine.Events.UnityAction callback = null)
    {
        CoinContainer.gameObject.SetActive(true);
        InitCoinsPos(srcTF);
        if (this.coinTrans == null)
        {
            this.InitTrans();
        }

        MoveTo(coinTrans as RectTransform, callback);
    }

    /// <summary>
    /// Skips the flight: coins appear at the destination and the counter counts from begin to begin
    /// plus reward.
    /// </summary>
    public void CoinIncreaseNoMoveAnim(int reward, int begin, UnityEngine.Events.UnityAction callback = null)
    {
        CoinContainer.gameObject.SetActive(true);
        if (this.coinTrans == null)
        {
            this.InitTrans();
        }
        NoMoveAnim(coinTrans as RectTransform, reward, begin, callback);
    }

    /// <summary>
    /// Returns the current screen as IAY_PopupElement, or null after logging an error when there is
    /// no screen or it lacks the interface.
    /// </summary>
    private IAY_PopupElement GetElem()
    {
        var currScreen = AY_ViewManager.main.GetCurrScreen();

        if (currScreen == null)
        {
            Debug.LogError("No ScreenView");
            return null;
        }

        var elem = currScreen as IAY_PopupElement;
        if (elem == null)
        {
            Debug.LogError("Current view: " + currScreen + " Doesn't implement the Interface!");
            return null;
        }
        return elem;
    }

	/// <summary>
	/// Unlike the other overloads, this does not resolve targets when coinTrans is null, so an
	/// earlier InitTrans, as in Start, must have set it. With an empty path the coins stay where
	/// they are and only their alpha is reset.
	/// </summary>
	public void CoinIncrease(Vector3 position, string srcTransPath = "", int coinCount = 5, int reward=0, UnityEngine.Events.UnityAction callback = null, bool useAnimUp = false, bool updateAfterTween = false)
    {
        isUseAnimUp = useAnimUp;
		CoinContainer.gameObject.SetActive (true);
        InitCoinsAlpha();
		if (!string.IsNullOrEmpty(srcTransPath)) {
			InitCoinsPos (srcTransPath, position, coinCount, reward);
		}
        
		// coinCount becomes MoveCor's count, which decides whether one coin or all coins fly and
		// which sound plays.
		MoveTo (coinTrans as RectTransform, coinCount, reward, callback, updateAfterTween);
    }

    /// <summary>
    /// Dims the plus sign and stops it taking clicks, then lifts the destination to the effect
    /// layer with order 0 and the coin container with order 1, so the coins draw above the button
    /// they fly to.
    /// </summary>
    public void PopUpShopBtn(bool noPop = false)
    {
        if(noPop)
        {
            return;
        }
        DiableDestTrans();
        if (destTrans != null)
        {
            AY_ViewManager.main.PopupToLayer(destTrans, Layers.Effect, true, 0, false);
        }
		if (CoinContainer != null)
        {
			AY_ViewManager.main.PopupToLayer(CoinContainer, Layers.Effect, true, 1, false);
        }
    }

    /// <summary>
    /// Adds a CanvasGroup if needed so the plus sign can be dimmed to half opacity and made to
    /// ignore raycasts.
    /// </summary>
    private void DiableDestTrans()
    {
        Debug.Log("DiableDestTrans");
        if(plusSign==null)
        {
            return;
        }
        var sourceCanvasGroup = plusSign.gameObject.GetComponent<CanvasGroup>();
        if (sourceCanvasGroup == null)
        {
            sourceCanvasGroup = plusSign.gameObject.AddComponent<CanvasGroup>();
        } 
        sourceCanvasGroup.alpha = 0.5f;
        sourceCanvasGroup.blocksRaycasts = false;
    }

    private void EnableDestTrans()
    {
        // Like DiableDestTrans, this does nothing when no plus sign was found.
        if(plusSign==null)
        {
            return;
        }
        var sourceCanvasGroup = plusSign.gameObject.GetComponent<CanvasGroup>();
        if (sourceCanvasGroup == null)
        {
            sourceCanvasGroup = plusSign.gameObject.AddComponent<CanvasGroup>();
        }
        sourceCanvasGroup.alpha = 1;
        sourceCanvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Returns the destination to its previous layer and restores the plus sign, unless the
    /// destination was already popped beforehand and ignorePopupedStatus is false. The coin
    /// container is returned in every case.
    /// </summary>
    public void PopBackTrans(bool ignorePopupedStatus = false)
    {
        Debug.Log("PopBackTrans" + isPopuped);
        if (destTrans != null)
        {
            if (ignorePopupedStatus || !isPopuped)
            {
                AY_ViewManager.main.BackToPreLayer(destTrans);
                EnableDestTrans();
            }
        }
        else
        {
            Debug.LogError("Pop Back Trans : destTrans is null");
        }
        AY_ViewManager.main.BackToPreLayer(CoinContainer);
    }

    private void RevertCanvas(Transform transform)
    {
        var Canvas = transform.GetComponent<Canvas>();
        if (Canvas != null)
        {
            Canvas.overrideSorting = false;
        }
    }

    /// <summary>
    /// True from the moment MoveTo or NoMoveAnim starts a coroutine until that coroutine reaches
    /// its end; NoMoveAnim with reward 0 never sets it.
    /// </summary>
    public bool DoingAnim
    {
        get
        {
            return moveCor != null;
        }
    }

    private Coroutine moveCor;

    /// <summary>
    /// Pops the targets again, converts the destination into coin space and starts MoveCor with
    /// count 0 and reward 0, so the reward comes from HintAnim and all coins fly.
    /// </summary>
    public void MoveTo(RectTransform trans, UnityAction callback = null)
    {
        PopUpShopBtn();
        var desPos = GetRightLocalPos(trans);
        moveCor = base.StartCoroutine(MoveCor(desPos, 0.05f, callback, true));
    }

    public void MoveTo(RectTransform trans, int count ,int reward, UnityAction callback = null, bool updateAfterTween = false)
    {
        PopUpShopBtn();
        var desPos = GetRightLocalPos(trans);
        // MoveCor overwrites start by parsing the hint text, so this value is only a placeholder.
        int start = 0;
        moveCor = base.StartCoroutine(MoveCor(desPos, 0.05f, callback, false, start, count, reward, updateAfterTween));
    }

    /// <summary>
    /// With no reward there is nothing to count, so the callback runs at once and moveCor stays
    /// unset.
    /// </summary>
    private void NoMoveAnim(RectTransform rectTransform, int reward, int begin, UnityAction callback)
    {
        var pos = GetRightLocalPos(rectTransform);
        if (reward > 0)
        {
            moveCor = StartCoroutine(NoMoveCorAnim(pos, reward, begin, callback));
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Converts a world position into the coin container's local space. It projects the target to
    /// the screen with the main camera and maps that point into this object's rect. It assigns the
    /// result as child 0's anchoredPosition and reads back localPosition, which accounts for the
    /// coin's anchors. Child 0's position is restored afterwards, so the container needs at least
    /// one child and every coin is assumed to share its anchors.
    /// </summary>
    private Vector2 GetRightLocalPos(Transform trans)
    {
        Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, trans.position);
        Vector2 desPos = new Vector2();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, Camera.main, out desPos);

        var tempPos = (Vector2)CoinContainer.GetChild(0).transform.localPosition;

        (CoinContainer.GetChild(0).transform as RectTransform).anchoredPosition = desPos;
        var truePos = (Vector2)CoinContainer.GetChild(0).transform.localPosition;

        CoinContainer.GetChild(0).transform.localPosition = tempPos;

        return truePos;
    }

    /// <summary>
    /// Runs the full flying sequence: it settles the target count, plays the optional reward and
    /// rise intros and staggers each coin's flight by interval. It then counts the hint text up
    /// with a tagged tween, hides the coins down to the breath coin, plays the particles at the
    /// destination, and ends with cleanup and the callback.
    /// </summary>
    private IEnumerator MoveCor(Vector2 pos, float interval = 0.05f, UnityAction callback = null, bool autoAnim = true, int start = 0, int count = 0, int reward=0, bool updateAfterTween = false)
    {
        // With no explicit reward, the amount comes from HintAnim's pending increase, and
        // HintAnim.DecreaseHint is called with count.
        if (reward <= 0)
        {
            reward = HintAnim.Instance.GetHintIncreaseCount();
            HintAnim.Instance.DecreaseHint(count);
        }
        var hintCountText = hintText.transform.GetComponent<Text>();
        // The displayed number is the count's start; if it does not parse, start becomes 0.
        int.TryParse(hintCountText.text, out start);

        // Example: the text shows 10 and textEnd is 10, so a reward of 3 raises textEnd to 13. If
        // a second reward of 2 starts before the first count ends, textEnd becomes 15, and that
        // run counts from whatever the text shows then up to 15.
        if (textEnd < 0)
        {
            textEnd = start;
        }
        else {
            textEnd+=reward;
        }

        if(rewardComplete != null)
        {
            rewardComplete.SetActive(true);
            rewardComplete.GetComponent<BreathEffect>().StartOwnAnim();
            yield return new WaitForSeconds(0.5f);
        }

        if (isUseAnimUp)
        {
            UseAnimUp(count, 0.25f);
            yield return new WaitForSeconds(0.5f);
        }


        // A count of 1 uses the single-coin sound and flies only the effect coin. Any other count
        // flies every child, each started interval seconds after the previous one.
        if (count == 1)
            AudioHelper.PlaySound("CoinFly1");
        else
            AudioHelper.PlaySound("CoinFly5");
        for (int i=0;i<CoinContainer.childCount;i++)
        {
            Transform trans = CoinContainer.GetChild(i);
            if(count==1) {
                // Matching is by GameObject name, so with count 1 effect must be set, and only
                // coins sharing its name fly.
                if(effect.gameObject.name == trans.gameObject.name)  
                {
				    AY_Tween.MoveTo(trans.gameObject, AY_Tween.Hash ("time", moveAnimTime, "x", pos.x, "y", pos.y,
					    "islocal", true, "easetype", AY_Tween.EaseType.easeOutQuint, "oncomplete", "FadeCountText", "oncompletetarget", this.gameObject, "oncompleteparams", ""));
				    AY_Tween.UGUIFadeTo (trans.gameObject, AY_Tween.Hash ("alpha", 1, "time", 0.1f, "easetype", AY_Tween.EaseType.linear));
				    yield return new WaitForSeconds (interval);
                }
            }
            else {
                if(i == 0) {
				    // Only the first coin's completion fades the count label, so the label fades
				    // once per run.
				    AY_Tween.MoveTo(trans.gameObject, AY_Tween.Hash ("time", moveAnimTime, "x", pos.x, "y", pos.y,
					    "islocal", true, "easetype", AY_Tween.EaseType.easeOutQuint, "oncomplete", "FadeCountText", "oncompletetarget", this.gameObject, "oncompleteparams", ""));
                }
                else {
				    AY_Tween.MoveTo(trans.gameObject, AY_Tween.Hash ("time", moveAnimTime, "x", pos.x, "y", pos.y,
					    "islocal", true, "easetype", AY_Tween.EaseType.easeOutQuint));
                }
				AY_Tween.UGUIFadeTo (trans.gameObject, AY_Tween.Hash ("alpha", 1, "time", 0.1f, "easetype", AY_Tween.EaseType.linear));
				yield return new WaitForSeconds (interval);
            }
        }
        // Waits until the flight is nearly over: with count 5 and interval 0.05 this waits 1.2 -
        // 0.25 - 0.2 = 0.75 seconds, and with count 0 it waits 1.0 seconds.
        yield return new WaitForSeconds(moveAnimTime - count * interval - 0.2f);

        TweenCallback t = () =>
        {
            textTweening = false;
            Debug.Log("tweener completed");
            tweener = null;
        };
        if (count == 0&&reward>1)
            count = 5;
        
        // The text is read again because a count tween from an earlier run may have advanced it
        // during the flight.
        int.TryParse(hintCountText.text, out start);
        // Killing by textTweenID without completing leaves the text at its current value. The new
        // tween starts from that value, so an earlier count hands over smoothly instead of jumping
        // to its end.
        if (tweener != null)
        {
            DOTween.Kill(textTweenID, false);
            Debug.Log("Kill Tween & Start :" + start + "           end:" + (start + reward));
        }
        else
        {
            Debug.Log("No Kill Tween & Start :" + start + "           end:" + (textEnd));
        }
        leftTime = 0.8f;
        // Counts from start to textEnd over 0.8 seconds, writing the rounded value on each update;
        // the id lets a later run find and kill it.
        tweener = DOTween.To((float hint) =>
        {
            leftTime -= Time.deltaTime;
            int hintValue = Mathf.RoundToInt(hint);
            hintCountText.text = hintValue.ToString();
        }, start, textEnd, 0.8f).OnComplete(t).SetId(textTweenID);
        
        // Waits childCount × interval + 0.2 seconds, e.g. 0.45 seconds with 5 coins, before the
        // collect sound.
        yield return new WaitForSeconds(CoinContainer.childCount * interval + 0.2f);

        AudioHelper.PlaySound("Gethints");
        // All coins but the effect coin are hidden so that only one remains to breathe; the wait
        // lasts the effect's own duration.
        if (effect != null)
        {
            for (int i=0; i<CoinContainer.childCount; i++)
            {
                Transform trans = CoinContainer.GetChild(i);
                var canvasGroup = trans.gameObject.GetComponent<CanvasGroup>();
                if (canvasGroup == null)
                {
                    canvasGroup = trans.gameObject.AddComponent<CanvasGroup>();
                } 
                if (effect.gameObject.name != trans.gameObject.name)
                {
                    canvasGroup.alpha = 0;
                }
            }
            effect.StartBreath();
            yield return new WaitForSeconds(effect.m_Duration);
        }
        if (particle != null)
        {
            particle.gameObject.SetActive (true);
            // The particles play at the destination, in the same local space as the coins.
            particle.transform.localPosition = pos;
            particle.time = 0.0f;
            particle.Play();
        }
        if (AdvanceCloseDia)
        {
            yield return new WaitForSeconds(0.4f);
            if (callback != null)
            {
                callback();
            }
            yield return new WaitForSeconds (0.4f);
            BackCountText ();
            CoinContainer.gameObject.SetActive (false);

        } else {
            yield return new WaitForSeconds (0.8f);
            BackCountText ();
            CoinContainer.gameObject.SetActive (false);
            if (callback != null)
            {
                callback();
            }
        }

        // SetEnable and clearing moveCor come after the callback in both branches, so DoingAnim
        // stays true while the callback runs. Unlike NoMoveCorAnim, this does not call
        // PopBackTrans.
        AY_ViewManager.main.SetEnable();
        
        moveCor = null;
    }

    /// <summary>
    /// Resets every coin to alpha 0, then raises each flying coin 75 units over duration and fades
    /// it in over duration plus 0.2 seconds; with one coin only the effect coin rises. MoveCor
    /// waits 0.5 seconds after calling this with 0.25, so the rise finishes before the flight.
    /// </summary>
    private void UseAnimUp(int coinCount, float duration = 0.2f)
    {
        InitCoinsAlpha();
        if (true)
        {
            for (int i = 0; i < CoinContainer.childCount; i++)
            {
                Transform trans = CoinContainer.GetChild(i);
                var localPos = trans.localPosition;
                if (coinCount == 1)
                {
                    if (effect.gameObject.name == trans.gameObject.name)
                    {
                        AY_Tween.MoveTo(trans.gameObject, AY_Tween.Hash("time", duration, "y", localPos.y + 75f,
                            "islocal", true, "easetype", AY_Tween.EaseType.linear));
                        AY_Tween.UGUIFadeTo(trans.gameObject, AY_Tween.Hash("alpha", 1, "time", duration + 0.2f, "easetype", AY_Tween.EaseType.linear));
                    }
                }
                else
                {
                    AY_Tween.MoveTo(trans.gameObject, AY_Tween.Hash("time", duration, "y", localPos.y + 75f,
                        "islocal", true, "easetype", AY_Tween.EaseType.linear));
                    AY_Tween.UGUIFadeTo(trans.gameObject, AY_Tween.Hash("alpha", 1, "time", duration + 0.2f, "easetype", AY_Tween.EaseType.linear));
                }
            }
        }
    }

    /// <summary>
    /// Places all coins at the destination and shows them almost at once, then after 0.3 seconds
    /// counts the hint text from begin to begin plus reward over 0.8 seconds. This count is neither
    /// tagged nor stored in tweener, so MoveCor cannot kill it, and it leaves textEnd unchanged.
    /// </summary>
    private IEnumerator NoMoveCorAnim(Vector2 pos, int reward, int begin, UnityAction callback)
    {
        for (int i = 0; i < CoinContainer.childCount; i++)
        {
            Transform trans = CoinContainer.GetChild(i);
            trans.localPosition = pos;
            AY_Tween.UGUIFadeTo(trans.gameObject, AY_Tween.Hash("alpha", 1, "time", 0.01f, "easetype", AY_Tween.EaseType.linear));
        }
        yield return new WaitForSeconds(0.3f);
        var hintCountText = hintText.transform.GetComponent<Text>();
        DOTween.To((float hint) =>
        {
            int hintValue = Mathf.RoundToInt(hint);
            hintCountText.text = hintValue.ToString();
        }, begin, begin + reward, 0.8f);
        // The collect sound and the breath start 0.4 seconds in, halfway through the count.
        yield return new WaitForSeconds(0.4f);
        
        AudioHelper.PlaySound("Gethints");
        if (effect != null)
        {
            for (int i = 0; i < CoinContainer.childCount; i++)
            {
                Transform trans = CoinContainer.GetChild(i);
                var canvasGroup = trans.gameObject.GetComponent<CanvasGroup>();
                if (canvasGroup == null)
                {
                    canvasGroup = trans.gameObject.AddComponent<CanvasGroup>();
                }
                if (effect.gameObject.name != trans.gameObject.name)
                {
                    canvasGroup.alpha = 0;
                }
            }
            effect.StartBreath();
            yield return new WaitForSeconds(effect.m_Duration);
        }
        if (particle != null)
        {
            particle.gameObject.SetActive(true);
            particle.transform.localPosition = pos;
            particle.time = 0.0f;
            particle.Play();
        }
        // Unlike MoveCor, this path returns the destination and the coins to their layers itself
        // before the callback.
        yield return new WaitForSeconds(0.8f);
        CoinContainer.gameObject.SetActive(false);
        PopBackTrans();
        if (callback != null)
        {
            callback();
        }
        AY_ViewManager.main.SetEnable();
        moveCor = null;
    }
}
