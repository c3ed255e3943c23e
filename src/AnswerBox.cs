/*
 * Drives one answer cell in a word-puzzle UI by switching a stack of layered images (bottom, star,
 * hinted, answered, flash, special, gold letter) and a Text on and off to show the cell's current
 * look. Init must run first because it caches the style and tween settings that later calls read,
 * sizes every layer and ends in the closed state. ToHinted, ToOpen, ToOpenGoldLetter and the
 * Set*Display methods then move the cell between looks. The animated transitions are coroutines
 * that shrink the cell with DOTween, swap layers while it is invisible and grow it back. The class
 * also acts as its own layout element, reporting the size from Init as its fixed minimum and
 * preferred size.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnswerBox : MonoBehaviour, ILayoutElement, ILayoutIgnorer
{
    public int WordIndex = -1;

    public int WordIndex2 = -1;

    public int CharIndexOfAll = -1;

    public int CharIndex = -1;

    public Image BottomImage;

    public Image HintedImage;

    public Image AnsweredImage;

    public Image FlashImage;

    public Image SpecialImage;

    public Image GoldLetterImage;

    public Image StarImage;

    public Text Character;

    public Image StarBgImage;

    public GameObject flowLight;

    public static float HintCorDuration = 0.6f;

    public static float revealGoldLetterTime = 0.7f;

    private Outline CharOutline;

    public Vector2 mapCoords = Vector2.zero;

    public Sprite tutorialStarBgSprite;

    public bool isDoubleUse;

    /// <summary>
    /// Defaults to 20x20 and is overwritten by Init; minWidth, minHeight and the preferred sizes
    /// read it, while SetAnswerSize resizes the RectTransform without touching it.
    /// </summary>
    private Vector2 size = new Vector2(20f, 20f);

    /// <summary>
    /// ToClose sets 0, ToHinted 1, SetEmptyDisplay 3 and SetInactiveDisplay 4; the reveal and
    /// gold-letter methods leave it unchanged.
    /// </summary>
    public int state;

    /// <summary>
    /// Cached by Init and read by every later colour change, so those calls depend on Init having
    /// run.
    /// </summary>
    private LayoutAnswerGroupBase.AnswerCharStyle style;

    public AnimationCurve revealedCurveClose = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public AnimationCurve revealedCurveOpen = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    private CoreController.TweenParam tweenParam;

    public bool isGoldenLetter = false;

    public Outline m_CharOutline
    {
        // On first access, GetAddComponent is called on the Character's object and the result is
        // cached in CharOutline.
        get
        {
            if (CharOutline == null)
            {
                CharOutline = Character.gameObject.GetAddComponent<Outline>();
            }
            return CharOutline;
        }
    }

    /// <summary>
    /// After the delay, hides the bottom, star and special layers.
    /// </summary>
    private IEnumerator SetBottomImageFalse(float time)
    {
        yield return new WaitForSeconds(time);
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        SpecialImage.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Does the same as SetBottomImageFalse and also hides the hinted layer.
    /// </summary>
    private IEnumerator SetBottomHintedImageFalse(float time)
    {
        yield return new WaitForSeconds(time);
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        SpecialImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// The isGoldenLetter parameter hides the field and only picks which background layers start
    /// visible; the field itself is left as it was.
    /// </summary>
    public void Init(string character, bool isGoldenLetter, LayoutAnswerGroupBase.AnswerCharStyle style, Vector2 boxSize)
    {
        // Stops coroutines left over from earlier use, so a pending reveal or flash cannot change
        // the freshly set-up cell.
        StopAllCoroutines();
        this.style = style;
        size = boxSize;
        base.transform.GetComponent<RectTransform>().sizeDelta = boxSize;
        // Requires a CoreController on this object or a parent.
        tweenParam = GetComponentInParent<CoreController>().tweenParam;
        BottomImage.sprite = style.background;
        BottomImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        BottomImage.gameObject.SetActive(value: true);
        StarImage.sprite = style.starBackGround;
        // The star is drawn at 80% of the box, for example 48x48 inside a 60x60 box.
        StarImage.GetComponent<RectTransform>().sizeDelta = boxSize * 0.8f;
        StarImage.gameObject.SetActive(value: false);
        HintedImage.sprite = style.hintedBackground;
        HintedImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        AnsweredImage.sprite = style.revealedBackground;
        AnsweredImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        FlashImage.sprite = style.flashBackGround;
        // Two units larger on each axis so the flash frames the box, for example 62x62 for a 60x60
        // box.
        FlashImage.GetComponent<RectTransform>().sizeDelta = boxSize + Vector2.one * 2f;
        SpecialImage.sprite = style.specialBackGroud;
        SpecialImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        SpecialImage.gameObject.SetActive(value: false);
        GoldLetterImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        GoldLetterImage.gameObject.SetActive(value: false);
        if (isGoldenLetter)
        {
            BottomImage.gameObject.SetActive(value: false);
            AnsweredImage.gameObject.SetActive(value: false);
            SpecialImage.gameObject.SetActive(value: true);
        }
        else
        {
            SpecialImage.gameObject.SetActive(value: false);
        }
        Character.fontSize = style.fontSize;
        Character.text = character;
        Character.color = style.textColor;
        // Ends every Init in state 0, with the hinted, answered and flash layers hidden.
        ToClose();
    }

    public void ToClose()
    {
        state = 0;
        HintedImage.gameObject.SetActive(value: false);
        AnsweredImage.gameObject.SetActive(value: false);
        FlashImage.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// A non-null w replaces the shown character. With useAnim, the layers start fully transparent
    /// and then fade in through ToHintedCor.
    /// </summary>
    public void ToHinted(string w = null, bool useAnim = false, bool hasStar = false)
    {
        if (w != null)
        {
            Character.text = w;
        }
        state = 1;
        InitHintedState(useAnim, hasStar);
        if (useAnim)
        {
            StartCoroutine(ToHintedCor());
        }
    }

    /// <summary>
    /// Each step lasts 0.15s. The hinted layer fades to 0.5 while the character rises to 0.8, drops
    /// to 0, then settles at 0.7, so the sequence runs about 0.45s.
    /// </summary>
    private IEnumerator ToHintedCor()
    {
        StarImage.gameObject.SetActive(value: false);
        UGUIFadeTo(HintedImage.gameObject, 0.15f, 0.5f);
        UGUIFadeTo(Character.gameObject, 0.15f, 0.8f);
        yield return new WaitForSeconds(0.15f);
        UGUIFadeTo(Character.gameObject, 0.15f, 0f);
        yield return new WaitForSeconds(0.15f);
        UGUIFadeTo(Character.gameObject, 0.15f, 0.7f);
        yield return null;
    }

    /// <summary>
    /// With animation, both alphas are zeroed first so the fade starts from invisible; a
    /// CanvasGroup is added when one is missing. Without animation, the hinted layer is set
    /// straight to 0.5.
    /// </summary>
    private void InitHintedState(bool useAnim, bool isStarWord = false)
    {
        HintedImage.gameObject.SetActive(value: true);
        if (useAnim)
        {
            if (HintedImage.GetComponent<CanvasGroup>() == null)
            {
                HintedImage.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            }
            else
            {
                HintedImage.GetComponent<CanvasGroup>().alpha = 0f;
            }
            if (Character.GetComponent<CanvasGroup>() == null)
            {
                Character.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            }
            else
            {
                Character.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
        else
        {
            if (isStarWord)
            {
                BottomImage.gameObject.SetActive(value: false);
            }
            if (HintedImage.GetComponent<CanvasGroup>() == null)
            {
                HintedImage.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;
            }
            else
            {
                HintedImage.GetComponent<CanvasGroup>().alpha = 0.5f;
            }
        }
        Character.enabled = true;
        // Golden letters keep their gold colour.
        if (!isGoldenLetter)
        {
            Character.color = style.hintedTextColor;
        }
    }

    private void UGUIFadeTo(GameObject go, float time, float alpha)
    {
        AY_Tween.UGUIFadeTo(go, AY_Tween.Hash("time", time, "alpha", alpha));
    }

    /// <summary>
    /// Without animation, the method only recolours the text and shows the answered layer, ignoring
    /// w and time. With animation, the timeline starts at time: shrink over 0.3s, swap layers at
    /// time+0.4 (0.1s after the cell is fully shrunk), then grow over 0.3s. For time=0.2, the
    /// shrink runs from 0.2 to 0.5, the swap happens at 0.6 and the cell is full size at 0.9.
    /// </summary>
    public IEnumerator ToRevealed(string w = null, bool useAnim = true, float time = 0f, bool isUsehint = false, bool isStarWord = false, bool isGoldWord = false)
    {
        if (!useAnim)
        {
            Character.color = style.revealedTextColor;
            AnsweredImage.gameObject.SetActive(value: true);
            yield return null;
            yield break;
        }
        yield return new WaitForSeconds(time);
        CanvasGroup canvas = Character.GetComponent<CanvasGroup>();
        // When the answer comes from a hint, the text is shown at full opacity before the shrink
        // starts.
        if (isUsehint)
        {
            if (w != null)
            {
                StarImage.gameObject.SetActive(value: false);
                Character.enabled = true;
                Character.text = w;
            }
            if (!isGoldenLetter)
            {
                Character.color = style.hintedTextColor;
                if (canvas != null)
                {
                    canvas.alpha = 1f;
                }
            }
        }
        base.gameObject.transform.DOScale(0f, 0.3f).SetEase(revealedCurveClose);
        yield return new WaitForSeconds(0.4f);
        // Resets the alpha that ToHintedCor may have left at 0.7, so the revealed character is
        // fully opaque.
        if (canvas != null)
        {
            canvas.alpha = 1f;
        }
        base.gameObject.transform.DOScale(1f, 0.3f).SetEase(revealedCurveOpen);
        // Gold words show the gold layer in place of the answered one.
        if (isGoldWord)
        {
            SpecialImage.gameObject.SetActive(value: false);
            GoldLetterImage.gameObject.SetActive(value: true);
            StarImage.gameObject.SetActive(value: false);
        }
        else
        {
            GoldLetterImage.gameObject.SetActive(value: false);
            SpecialImage.gameObject.SetActive(value: false);
            AnsweredImage.gameObject.SetActive(value: true);
        }
        BottomImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
        if (!isGoldenLetter)
        {
            Character.color = style.revealedTextColor;
        }
        if (w != null)
        {
            Character.enabled = true;
            Character.text = w;
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same shrink, swap and grow timing as ToRevealed. SetGoldenLetterState marks the
    /// cell golden, so later colour changes keep the gold text colour.
    /// </summary>
    public IEnumerator ToRevealGoldLetter(string w = null, float time = 0f)
    {
        Debug.Log("ToRevealGoldLetter");
        yield return new WaitForSeconds(time);
        base.gameObject.transform.DOScale(0f, 0.3f).SetEase(revealedCurveClose);
        yield return new WaitForSeconds(0.4f);
        SetGoldenLetterState(isGoldenLetter: true);
        base.gameObject.transform.DOScale(1f, 0.3f).SetEase(revealedCurveOpen);
        GoldLetterImage.gameObject.SetActive(value: true);
        SpecialImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        BottomImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
        AnsweredImage.gameObject.SetActive(value: false);
        if (w != null)
        {
            Character.enabled = true;
            Character.text = w;
        }
        yield return null;
    }

    /// <summary>
    /// isGoldWord is not passed, so ToRevealed takes its non-gold branch. Without animation, only
    /// the answered layer's colour is set to opaque white; the layer is not activated here.
    /// </summary>
    public void ToOpen(bool useAnim = true, string answerChar = null, bool isUsehint = false, bool isStar = false)
    {
        if (useAnim)
        {
            StartCoroutine(ToRevealed(answerChar, useAnim, 0f, isUsehint, isStar));
        }
        else
        {
            AnsweredImage.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// useAnim is ignored: the reveal always animates, with no delay.
    /// </summary>
    public void ToOpenGoldLetter(bool useAnim = true, string answerChar = null)
    {
        StartCoroutine(ToRevealGoldLetter(answerChar));
    }

    public void DoFlowLightEffect()
    {
        StartCoroutine(DoFlowLightEffectCor());
    }

    /// <summary>
    /// Expects flowLight to have a child and a RectTransform. The child starts 1.5 box widths to
    /// the left and moves three widths over 0.3s; for a 60-wide box it goes from -90 to 90. The
    /// effect is hidden at 0.4s.
    /// </summary>
    private IEnumerator DoFlowLightEffectCor()
    {
        flowLight.SetActive(value: true);
        float answerLineWidth = (base.transform as RectTransform).sizeDelta.x;
        Transform light = flowLight.transform.GetChild(0);
        light.SetLocalPosX(-(answerLineWidth * 1.5f));
        (flowLight.transform as RectTransform).sizeDelta = (base.transform as RectTransform).sizeDelta;
        float endPosX = light.localPosition.x + answerLineWidth * 3f;
        light.DOLocalMoveX(endPosX, 0.3f);
        yield return new WaitForSeconds(0.4f);
        flowLight.SetActive(value: false);
    }

    /// <summary>
    /// Hides every layer and the text itself; GoldLetterImage is not touched.
    /// </summary>
    public void SetEmptyDisplay()
    {
        state = 3;
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
        AnsweredImage.gameObject.SetActive(value: false);
        FlashImage.gameObject.SetActive(value: false);
        SpecialImage.gameObject.SetActive(value: false);
        Character.enabled = false;
    }

    /// <summary>
    /// Unlike SetEmptyDisplay, the character stays visible, drawn in the inactive colour.
    /// </summary>
    public void SetInactiveDisplay()
    {
        state = 4;
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
        AnsweredImage.gameObject.SetActive(value: false);
        FlashImage.gameObject.SetActive(value: false);
        SpecialImage.gameObject.SetActive(value: false);
        Character.enabled = true;
        Character.color = style.inactiveTextColor;
    }

    /// <summary>
    /// Stops running transitions and forces the revealed look at a new size. The style argument
    /// only supplies sprites and colour, and the font size comes from the fontSize parameter; the
    /// cached style and size fields stay as they were.
    /// </summary>
    public void SetAnswerSize(string character, Vector2 boxSize, int fontSize, LayoutAnswerGroupBase.AnswerCharStyle style)
    {
        StopAllCoroutines();
        base.transform.GetComponent<RectTransform>().sizeDelta = boxSize;
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
        HintedImage.gameObject.SetActive(value: false);
        FlashImage.gameObject.SetActive(value: false);
        SpecialImage.gameObject.SetActive(value: false);
        AnsweredImage.gameObject.SetActive(value: true);
        Character.gameObject.SetActive(value: true);
        AnsweredImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        FlashImage.GetComponent<RectTransform>().sizeDelta = boxSize;
        Character.GetComponent<RectTransform>().sizeDelta = boxSize;
        AnsweredImage.sprite = style.revealedBackground;
        FlashImage.sprite = style.flashBackGround;
        Character.text = character;
        if (!isGoldenLetter)
        {
            Character.color = style.revealedTextColor;
        }
        Character.fontSize = fontSize;
    }

    public void SetRevealedStarBottom()
    {
        BottomImage.gameObject.SetActive(value: true);
    }

    public void SetStarBottom()
    {
        StarImage.gameObject.SetActive(value: true);
        BottomImage.gameObject.SetActive(value: true);
        GoldLetterImage.gameObject.SetActive(value: false);
    }

    public void SetHStarOtherBG()
    {
        GoldLetterImage.gameObject.SetActive(value: false);
        BottomImage.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// Passing false restores the revealed colour and disables the outline; reading m_CharOutline
    /// adds an Outline if none exists yet.
    /// </summary>
    public void SetGoldenLetterState(bool isGoldenLetter = false)
    {
        this.isGoldenLetter = isGoldenLetter;
        if (isGoldenLetter)
        {
            Character.color = style.goldLetterTextColor;
            GoldLetterImage.gameObject.SetActive(value: true);
            AnsweredImage.gameObject.SetActive(value: false);
        }
        else
        {
            Character.color = style.revealedTextColor;
            m_CharOutline.enabled = false;
        }
    }

    public void SetFlashImg()
    {
        StartCoroutine(SetFlashAnim());
    }

    /// <summary>
    /// Shows the flash layer twice for 0.3s each, with a 0.3s gap between, and ends hidden after
    /// about 0.9s.
    /// </summary>
    private IEnumerator SetFlashAnim()
    {
        FlashImage.gameObject.SetActive(value: true);
        yield return new WaitForSeconds(0.3f);
        FlashImage.gameObject.SetActive(value: false);
        yield return new WaitForSeconds(0.3f);
        FlashImage.gameObject.SetActive(value: true);
        yield return new WaitForSeconds(0.3f);
        FlashImage.gameObject.SetActive(value: false);
    }

    public void SetSpecialBg()
    {
        BottomImage.gameObject.SetActive(value: false);
        StarImage.gameObject.SetActive(value: false);
    }

    /// <summary>
    /// The LayoutElement is fetched or added, then its minimums are set.
    /// </summary>
    public void SetAnswerElement(float x, float y)
    {
        LayoutElement addComponent = base.gameObject.GetAddComponent<LayoutElement>();
        addComponent.minWidth = x;
        addComponent.minHeight = y;
    }

    /// <summary>
    /// Requests a layout rebuild only while the object is active and enabled.
    /// </summary>
    private void SetDirty()
    {
        if (base.enabled && base.isActiveAndEnabled && base.gameObject.activeInHierarchy)
        {
            LayoutRebuilder.MarkLayoutForRebuild(base.transform as RectTransform);
        }
    }

    private bool _ignoreLayout = false;


    /// <summary>
    /// A rebuild is requested only when the value actually changes.
    /// </summary>
    public virtual bool ignoreLayout
    {
        get
        {
            return this._ignoreLayout;
        }
        set
        {
            if (this._ignoreLayout != value)
            {
                this._ignoreLayout = value;
                this.SetDirty();
            }
        }
    }

    /// <summary>
    /// Left empty because every reported size comes directly from the stored size field.
    /// </summary>
    public void CalculateLayoutInputHorizontal()
    {
    }

    public void CalculateLayoutInputVertical()
    {
    }

    public float flexibleHeight
    {
        get
        {
            // -1 is the UI layout convention for "not set", so no flexible size is claimed.
            return -1f;
        }
    }

    public float flexibleWidth
    {
        get
        {
            return -1f;
        }
    }

    public int layoutPriority
    {
        get
        {
            return 1;
        }
    }

    public float minHeight
    {
        get
        {
            return this.size.y;
        }
    }

    public float minWidth
    {
        get
        {
            return this.size.x;
        }
    }

    public float preferredHeight
    {
        // Preferred size equals the minimum, so the cell asks for exactly its Init size.
        get
        {
            return this.minHeight;
        }
    }

    public float preferredWidth
    {
        get
        {
            return this.minWidth;
        }
    }
}
