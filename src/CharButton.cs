/*
 * Drives one letter tile. Init sizes the backgrounds, hit areas and letter sprite from a style and
 * a size, and Reset reuses that size to show a new letter. A press scales the tile up to 1.1. The
 * cancel paths scale it back to 1, adding a sideways shake for a wrong word or a gold-letter
 * restore for a right word. Moves use UITweener position and scale tweens that start from the
 * position cached by SetPos and set WaitForReset until Init or Reset clears it. Init must run
 * first, because it fetches the tween curves from the parent CoreController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
 
public class CharButton : MonoBehaviour
{
    public GameObject Content;
    public Image BottomImage, CoverImage, Character, GoldCharacter;
    [HideInInspector]
    public string CharacterText;

    public P_BasicEventTrigger ClickArea, HoverArea;

    public Animator explosion;
    public BreathEffect charBreathEffect;

    public TweenScale AnimScale;
    public TweenPosition AnimPos;
    public TweenAlpha AnimAlp, CharacterAnimAlp;

    /// <summary>
    /// Set to true when a fall or answer-box move starts, and cleared only by Init and Reset.
    /// </summary>
    [HideInInspector]
    public bool WaitForReset = false;
    /// <summary>
    /// Start point of both move tweens. It is only refreshed by SetPos, so call SetPos before any
    /// move.
    /// </summary>
    [HideInInspector]
    public Vector3 mPos;

    [HideInInspector]
    public int sortIndex = 0;
    private CoreController.CharStyle style;

    public AnimationCurve rightWordCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public AnimationCurve repeatWordCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    public bool IsGoldLetter { get { return isGoldLetter; } }
    private bool isGoldLetter = false;

    [HideInInspector]
    public Image[] triggerImg;

    /// <summary>
    /// Taken from the parent CoreController in Init. The wrong-word shake and both move tweens read
    /// curves from it, so they need Init to have run.
    /// </summary>
    private CoreController.TweenParam tweenParam;

    /// <summary>
    /// Tile size from Init. Reset and the preferred width and height read it, so it stays (0,0)
    /// until Init runs.
    /// </summary>
    private Vector2 size;


    /// <summary>
    /// Turns off the three UITweeners so no earlier tween keeps driving the reused tile, shows the
    /// content, and hides the pressed cover by setting its alpha to 0.
    /// </summary>
    public void Init(int mapSize, string character , bool isGoldenLetter, CoreController.CharStyle style, Vector2 sizeDelta, Vector2 deviationDelta)
    {
        this.style = style;
        this.size = sizeDelta;

        tweenParam = GetComponentInParent<CoreController>().tweenParam;

        AnimScale.enabled = false;
        AnimAlp.enabled = false;
        AnimPos.enabled = false;

        CharacterButtonEnable();

        WaitForReset = false;

        BottomImage.sprite = style.background;
        BottomImage.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        CoverImage.sprite = style.pressedBackground;
        CoverImage.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        CoverImage.color = new Color(1, 1, 1, 0);

        // Hit areas are larger than the tile: 25 units larger on a 7-wide map and 40 on any other,
        // so a 100x100 tile gets a 125x125 or 140x140 area.
        if(mapSize == 7)
        {
            ClickArea.GetComponent<RectTransform>().sizeDelta = sizeDelta  + new Vector2(25, 25);
            HoverArea.GetComponent<RectTransform>().sizeDelta = sizeDelta + new Vector2(25, 25);
        }
        else
        {
            ClickArea.GetComponent<RectTransform>().sizeDelta = sizeDelta  + new Vector2(40, 40);
            HoverArea.GetComponent<RectTransform>().sizeDelta = sizeDelta + new Vector2(40, 40);
        }

        ClickArea.transform.localPosition = deviationDelta;

        isGoldLetter = isGoldenLetter;
        SetSprite(character, sizeDelta);
    }

    /// <summary>
    /// The sprite index is the first character minus 'A', so 'C' selects Letters[2]. An empty
    /// string throws here. The gold sprite is always hidden, so a tile that was gold shows its
    /// plain letter again.
    /// </summary>
    public void SetSprite(string character , Vector2 sizeDelta)
    {
        CharacterText = character;

        int index = character[0] - 'A';
        Character.sprite = ResourcesManager.Instance.Letters[index];
        Character.color = Color.white;
        Character.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        GoldCharacter.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        if (! Character.gameObject.activeSelf)
        {
            Character.gameObject.SetActive(true);
        }
        if (GoldCharacter.gameObject.activeSelf)
        {
            GoldCharacter.gameObject.SetActive(false);
        }
    }
    public float preferredWidth
    {
        get
        {
            return size.x;
        }
    }
    public float preferredHeight
    {
        get
        {
            return size.y;
        }
    }

    /// <summary>
    /// Same reset steps as Init, but it keeps the size and style from Init and leaves the gold flag
    /// as it is.
    /// </summary>
    public void Reset(string character)
    {
        CharacterButtonEnable();

        WaitForReset = false;

        CoverImage.color = new Color(1, 1, 1, 0);

        SetSprite(character , size);
    }

    public void SetPos()
    {
        mPos = transform.localPosition;
    }

    public void SevenTweenOnInit(int angle , bool GoldCharBoomNeeded = true)
    {
        StartCoroutine(SevenTweenOnInitCor(angle, GoldCharBoomNeeded));
    }

    /// <summary>
    /// Rotates to angle*7 degrees over 0.2 s. The 0.25 s wait lets that rotation finish before a
    /// gold letter swaps to its gold sprite, starts breathing and plays the explosion, which is
    /// hidden again after the current animator state's length.
    /// </summary>
    IEnumerator SevenTweenOnInitCor(int angle , bool goldCharBoomNeeded = true)
    {
        AY_Tween.RotateTo(gameObject, AY_Tween.Hash("time", 0.2f, "z", angle * 7,
             "islocal", true, "easetype", AY_Tween.EaseType.linear));

        if(isGoldLetter && charBreathEffect && goldCharBoomNeeded)
        {
            yield return new WaitForSeconds(0.25f);
            int index = CharacterText[0] - 'A';
            GoldCharacter.gameObject.SetActive(true);
            Character.gameObject.SetActive(false);
            GoldCharacter.sprite = ResourcesManager.Instance.GoldLetters[index];
            GoldCharacter.color = Vector4.one;
            charBreathEffect.StartBreath(false, null, 0);
            explosion.gameObject.SetActive(true);
            explosion.GetComponent<Animator>().Play("CharItemExplode");

            yield return new WaitForSeconds(explosion.GetCurrentAnimatorStateInfo(0).length);
            explosion.gameObject.SetActive(false);
        }

    }

    public void RevertGoldLetterToNormal()
    {
        if (isGoldLetter && GoldCharacter.gameObject.activeSelf)
        {
            StartCoroutine(RevertGoldLetterToNormalCor());
        }
    }

    /// <summary>
    /// Fades the gold sprite out over 0.2 s, then shows the normal letter fading in from alpha 0.
    /// isGoldLetter stays true until the fade-in ends.
    /// </summary>
    IEnumerator RevertGoldLetterToNormalCor()
    {
        GoldCharacter.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.2f);

        GoldCharacter.gameObject.SetActive(false);
        Character.gameObject.SetActive(true);
        Character.DOFade(0, 0.2f).From();

        yield return new WaitForSeconds(0.2f);

        isGoldLetter = false;
    }

    public void TweenOnRevertAngle(float time = 0.1f)
    {
        transform.localRotation = new Quaternion(0, 0, 0, 0);
    }

    public void TweenOnMoveTo(Vector3 pos, float time)
    {
        AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", time,
            "x", pos.x,
            "y", pos.y,
            "islocal", true, "easetype", AY_Tween.EaseType.easeOutBack));
    }

    /// <summary>
    /// 0 is a wrong word, 1 a repeated word, 2 a right word and 3 a hidden word. Any other value
    /// does nothing.
    /// </summary>
    public void TweenOnCancelPress(int answerStyle = 0)
    {
        if (answerStyle == 0)
        {
            StartCoroutine(TweenOnPressWrongWordCor());
        }
        else if (answerStyle == 1)
        {
            StartCoroutine(TweenOnPressRepeatWordCancelCor());
        }
        else if (answerStyle == 2)
        {
            StartCoroutine(TweenOnPressRightWordCancelCor());
        }else if(answerStyle == 3)
        {
            StartCoroutine(TweenOnPressHiddenWordCancelCor());
        }
    }

    /// <summary>
    /// The one-frame wait lets the press tween from OnEffectivePress start first. The gold letter
    /// is reverted only after the 0.5 s scale back to 1 ends.
    /// </summary>
    IEnumerator TweenOnPressRightWordCancelCor()
    {
        yield return null;

        transform.DOScale(1, 0.5f).SetEase(rightWordCurve);

        yield return new WaitForSeconds(0.5f);

        RevertGoldLetterToNormal();
    }

    IEnumerator TweenOnPressHiddenWordCancelCor()
    {
        yield return null;

        transform.DOScale(1, 0.1f).SetEase(Ease.Linear);
    }

    IEnumerator TweenOnPressRepeatWordCancelCor()
    {
        yield return null;

        transform.DOScale(1, 0.1f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Scales back to 1 over 0.2 s, then shakes sideways by up to 5 units times charReleaseCurve
    /// for 0.15 s. At time 0.075 with a curve value of 0.5, the offset is 2.5.
    /// </summary>
    IEnumerator TweenOnPressWrongWordCor()
    {
        yield return null;

        AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.2f,
        "x", 1f,
        "y", 1f,
        "easeType", AY_Tween.EaseType.linear));

        yield return new WaitForSeconds(0.2f);


        float time = 0;
        float duration = 0.15f;
        float maxDistance = 5f;

        Vector3 pos = transform.localPosition;
        while (time < duration)
        {
            float distance = maxDistance * tweenParam.charReleaseCurve.Evaluate(time / duration);
            transform.localPosition = pos + new Vector3(distance, 0, 0);
            time += Time.deltaTime;
            yield return null;
        }
        // Restores the exact start position, because the loop can end on a frame with a nonzero
        // offset.
        transform.localPosition = pos;
    }
    
    /// <summary>
    /// Reparents first and then plays a single position tween from mPos to toPos along
    /// charFallCurve.
    /// </summary>
    public void TweenOnFall(Vector3 toPos, float durationTime, Transform newParent)
    {

        WaitForReset = true;

        transform.SetParent(newParent);


        AnimPos.style = UITweener.Style.Once;
		AnimPos.animationCurve = tweenParam.charFallCurve;
		AnimPos.delay = 0f;
		AnimPos.duration = durationTime;
		AnimPos.@from = mPos;
		AnimPos.@to= toPos;

        AnimPos.ResetToBeginning();
        AnimPos.PlayForward();
    }

    /// <summary>
    /// Runs a position tween along charRevealPosCurve and a scale tween along charRevealScaCurve
    /// from scale 1 to toScale. Both share one duration, so they end together.
    /// </summary>
    public void TweenOnToAnswerBox(Vector3 toPos, Vector3 toScale, float durationTime, Transform newParent)
    {
        WaitForReset = true;

        transform.SetParent(newParent);

        AnimPos.style = UITweener.Style.Once;
        AnimPos.animationCurve = tweenParam.charRevealPosCurve;
        AnimPos.delay = 0f;
        AnimPos.duration = durationTime;
        AnimPos.@from = mPos;
        AnimPos.@to = toPos;

        AnimPos.ResetToBeginning();
        AnimPos.PlayForward();

        AnimScale.enabled = false;

        AnimScale.style = UITweener.Style.Once;
        AnimScale.animationCurve = tweenParam.charRevealScaCurve;
        AnimScale.delay = 0f;
        AnimScale.duration = durationTime;
        AnimScale.transform.localScale = Vector3.one;
        AnimScale.@from = Vector3.one;
        AnimScale.@to = toScale;

        AnimScale.ResetToBeginning();
        AnimScale.PlayForward();
    }

    /// <summary>
    /// Only runs the repeated-word cancel, which scales the tile back to 1 over 0.1 s.
    /// </summary>
    public void ResetAfterTween(Transform newParent)
    {
        TweenOnCancelPress(1);
    }

    public void CharacterButtonDisable()
    {
        Content.SetActive(false);
    }

    public void CharacterButtonEnable()
    {
        Content.SetActive(true);
    }

    /// <summary>
    /// Enlarges the tile to 1.1 over 0.1 s. Each cancel style later scales it back to 1.
    /// </summary>
    public void OnEffectivePress()
    {
        if (!CoverImage.IsActive())
        {
            CoverImage.gameObject.SetActive(true);
        }

        AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", 0.1f,
        "x", 1.1f,
        "y", 1.1f,
        "easeType", AY_Tween.EaseType.linear));
    }

    /// <summary>
    /// With noAlp, stops the alpha and scale tweens at once, hides the cover and sets the scale to
    /// 1. Otherwise it plays the animated wrong-word cancel.
    /// </summary>
    public void OnCancelPress(bool noAlp = false)
    {
        if (noAlp)
        {
            AnimAlp.enabled = false;
            AnimAlp.ResetToBeginning();
            CoverImage.color = new Color(1, 1, 1, 0);
            AnimScale.enabled = false;
            AnimScale.ResetToBeginning();
            AnimScale.transform.localScale = Vector3.one;
        }
        else
        {
            TweenOnCancelPress();
        }
    }

    /// <summary>
    /// Turns off raycasting on every trigger image, so the tile ignores pointer input until
    /// CharEnable runs.
    /// </summary>
    public void CharDisable()
    {
        if (triggerImg.Length > 0)
        {
            for (int i = 0; i < triggerImg.Length; i++)
            {
                triggerImg[i].raycastTarget = false;
            }
        }
    }

    public void CharEnable()
    { 
        if (triggerImg.Length > 0)
        {
            for (int i = 0; i < triggerImg.Length; i++)
            {
                triggerImg[i].raycastTarget = true;
            }
        }
    }
}
