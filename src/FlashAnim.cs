/*
 * Loops a pulse on a UI object: alpha tweens between 1 and fadeValue, and in FadeScale mode the
 * local scale also tweens between m_BigSize and m_SmallSize. Start or StartAnim sets the doingAnim
 * flag after m_RandomDelay. Update consumes the flag and starts the coroutine for blingMode. Each
 * coroutine sets the flag again when it ends, so Update starts the next cycle. Update starts a
 * loop only for Fade and FadeScale. StopBlingCor ends the loop and hides the object at zero scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlashAnim : MonoBehaviour
{
    /// <summary>
    /// Stays true between cycles, because blingCor is cleared only by StopBlingCor.
    /// </summary>
    public bool IsDoingAnim => blingCor != null;

    [SerializeField] private float m_SmallSize = 0.9f;
    [SerializeField] private float m_BigSize = 1.1f;

    [SerializeField] private bool doAnimOnStart = true;

    [SerializeField] private float fadeValue = 0.5f;
    [SerializeField] BlingMode blingMode;
    /// <summary>
    /// Each tween lasts m_time / 2 and each half-cycle waits m_time * 3 / 4, so one cycle takes 1.5
    /// * m_time; with m_time = 2 that is 1 s tweens, 1.5 s waits and a 3 s cycle.
    /// </summary>
    [SerializeField] private float m_time;
    public float m_RandomDelay;

    /// <summary>
    /// One-shot trigger read by Update; it is cleared when consumed so each setting starts exactly
    /// one coroutine.
    /// </summary>
    private bool doingAnim;
    private Coroutine blingCor;

    public enum BlingMode
    {
        Fade = 0,
        Scale = 1,
        FadeScale = 2,
    }

    bool isFirstStartAnim = true;
    void Start()
    {
        if (doAnimOnStart)
        {
            if (blingMode == BlingMode.Scale || blingMode == BlingMode.FadeScale)
            {
                // Begins at the small size so the first tween of the loop grows toward m_BigSize.
                transform.localScale = Vector3.one * m_SmallSize;
            }

            GameUtils.WaitForSecondsDo(m_RandomDelay, () =>
            {
                doingAnim = true;
            });
        }
    }

    void Update()
    {
        if (doingAnim)
        {
            // Cleared before starting the coroutine so the next frame does not start a second one.
            doingAnim = false;

            if (blingMode == BlingMode.FadeScale)
            {
                blingCor = StartCoroutine(ScaleFadeAnimCor());
            }
            else if (blingMode == BlingMode.Fade)
            {
                blingCor = StartCoroutine(FadeAnimCor());
            }
        }
    }

    /// <summary>
    /// The first call only clears isFirstStartAnim; each later call hides the object at zero scale
    /// (Fade keeps full scale, as its loop only fades) and restarts the loop after m_RandomDelay.
    /// </summary>
    public void StartAnim()
    {
        if (isFirstStartAnim)
        {
            isFirstStartAnim = false;
        }
        else
        {
            transform.localScale = blingMode == BlingMode.Fade ? Vector3.one : Vector3.zero;
            GameUtils.WaitForSecondsDo(m_RandomDelay, () =>
            {
                doingAnim = true;
            });
        }
    }

    /// <summary>
    /// A later StartAnim call, after the first, restores the scale and restarts the loop.
    /// </summary>
    public void StopBlingCor()
    {
        if (blingCor != null)
        {
            StopCoroutine(blingCor);
        }
        blingCor = null;
        transform.localScale = Vector3.zero;
    }

    private IEnumerator ScaleFadeAnimCor()
    {
        yield return null;
        AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_BigSize, "y", m_BigSize, "easetype", AY_Tween.EaseType.linear));
        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", 1, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        // The tween takes m_time / 2, so the object holds at peak size and full alpha for the
        // remaining m_time / 4.
        yield return new WaitForSeconds(m_time / 2 + m_time / 4);
        // Unity's overloaded equality makes this false once the component is destroyed during the
        // wait.
        if (this != null)
        {
            AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_SmallSize, "y", m_SmallSize, "easetype", AY_Tween.EaseType.linear));
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", fadeValue, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        }
        yield return new WaitForSeconds(m_time / 2 + m_time / 4);
        // Re-arms the flag so Update starts the next cycle.
        doingAnim = true;
    }

    private IEnumerator FadeAnimCor()
    {
        yield return null;
        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", 1, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        yield return new WaitForSeconds(m_time / 2 + m_time / 4);
        if (this != null)
        {
            AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", fadeValue, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        }
        yield return new WaitForSeconds(m_time / 2 + m_time / 4);
        doingAnim = true;
    }

    /// <summary>
    /// Runs a single cycle in the opposite order: shrinks and dims first, then grows back and
    /// returns to full alpha after m_time * 3 / 4, without looping.
    /// </summary>
    private void ScaleFadeAnim()
    {
        AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_SmallSize, "y", m_SmallSize, "easetype", AY_Tween.EaseType.linear));
        GameUtils.WaitForSecondsDo(m_time / 2 + m_time / 4, () =>
        {
            if (this != null)
            {
                AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_BigSize, "y", m_BigSize, "easetype", AY_Tween.EaseType.linear));
            }
        });

        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", fadeValue, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        GameUtils.WaitForSecondsDo(m_time / 2 + m_time / 4, () =>
        {
            if (this != null)
            {
                AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", 1, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
            }
        });
    }

    private void ScaleAnim()
    {
        AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_SmallSize, "y", m_SmallSize, "easetype", AY_Tween.EaseType.linear));

        GameUtils.WaitForSecondsDo(m_time / 2 + m_time / 4, () =>
        {
            if (this != null)
            {
                AY_Tween.ScaleTo(gameObject, AY_Tween.Hash("time", m_time / 2, "delay", 0, "islocal", true, "x", m_BigSize, "y", m_BigSize, "easetype", AY_Tween.EaseType.linear));
            }
        });
    }

    private void FadeAnim()
    {
        AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", fadeValue, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
        GameUtils.WaitForSecondsDo(m_time / 2 + m_time / 4, () =>
        {
            if (this != null)
            {
                AY_Tween.UGUIFadeTo(gameObject, AY_Tween.Hash("alpha", 1, "time", m_time / 2, "easetype", AY_Tween.EaseType.easeInCubic));
            }
        });
    }
}
