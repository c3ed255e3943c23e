using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// iTween-style tweens. Each static call adds one AY_Tween component to the target, which animates
/// on the frame loop and destroys itself at the end. Hash keys are case-insensitive: time (1 s by
/// default), delay, easetype (an EaseType or an AnimationCurve; easeOutExpo by default), islocal,
/// x, y, z, alpha, from, to, onupdate (ValueTo), oncomplete, oncompletetarget (the tween's own
/// GameObject by default) and oncompleteparams.
/// </summary>
public class AY_Tween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutBack,
        easeOutQuint,
        easeInCubic,
        easeOutSine,
        easeInBack,
        easeInSine,
        easeOutExpo,
    }

    enum TweenKind
    {
        Move,
        Scale,
        Rotate,
        Value,
        Fade,
        Color,
    }

    TweenKind m_Kind;
    Hashtable m_Args;
    float m_Time = 1f;
    float m_Delay;
    float m_Elapsed;
    bool m_IsLocal;
    bool m_Started;
    EaseType m_EaseType = EaseType.easeOutExpo;
    AnimationCurve m_EaseCurve;

    Vector3 m_FromVector;
    Vector3 m_ToVector;
    float m_FromValue;
    float m_ToValue;
    Color m_FromColor;
    Color m_ToColor;
    CanvasGroup m_CanvasGroup;
    Graphic m_Graphic;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashTable = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            hashTable.Add(args[i], args[i + 1]);
        }
        return hashTable;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Move);
    }

    /// <summary>
    /// Puts the object at the given position now and moves it back to where it was.
    /// </summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        bool isLocal = args.Contains("islocal") && (bool)args["islocal"];
        Vector3 original = isLocal ? target.transform.localPosition : target.transform.position;
        Vector3 from = ReadAxes(args, original);
        if (isLocal)
        {
            target.transform.localPosition = from;
        }
        else
        {
            target.transform.position = from;
        }
        args["x"] = original.x;
        args["y"] = original.y;
        args["z"] = original.z;
        Launch(target, args, TweenKind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Scale);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Rotate);
    }

    /// <summary>
    /// Eases a float from "from" to "to" and sends each value to the "onupdate" method.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Value);
    }

    /// <summary>
    /// Fades the object's CanvasGroup, adding one if it has none.
    /// </summary>
    public static void UGUIFadeTo(GameObject target, Hashtable args)
    {
        Launch(target, args, TweenKind.Fade);
    }

    /// <summary>
    /// Sets the CanvasGroup alpha to the given one now and fades back to the alpha it had.
    /// </summary>
    public static void UGUIFadeFrom(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        CanvasGroup group = target.GetAddComponent<CanvasGroup>();
        float original = group.alpha;
        group.alpha = (float)args["alpha"];
        args["alpha"] = original;
        Launch(target, args, TweenKind.Fade);
    }

    /// <summary>
    /// Tweens the color of the object's Graphic.
    /// </summary>
    public static void ColorTo(GameObject target, Color color, float time)
    {
        Launch(target, Hash("color", color, "time", time), TweenKind.Color);
    }

    static void Launch(GameObject target, Hashtable args, TweenKind kind)
    {
        AY_Tween tween = target.AddComponent<AY_Tween>();
        tween.m_Kind = kind;
        tween.m_Args = CleanArgs(args);
        tween.ReadSettings();
    }

    /// <summary>
    /// Lowercases the keys and turns int and double numbers into floats, so "easeType" and
    /// "time", 0.3 work like "easetype" and "time", 0.3f.
    /// </summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int || value is double)
            {
                value = Convert.ToSingle(value);
            }
            clean[item.Key.ToString().ToLower()] = value;
        }
        return clean;
    }

    /// <summary>
    /// The axes named in the hash replace those of current; the others are kept.
    /// </summary>
    static Vector3 ReadAxes(Hashtable args, Vector3 current)
    {
        if (args.Contains("x"))
        {
            current.x = (float)args["x"];
        }
        if (args.Contains("y"))
        {
            current.y = (float)args["y"];
        }
        if (args.Contains("z"))
        {
            current.z = (float)args["z"];
        }
        return current;
    }

    void ReadSettings()
    {
        if (m_Args.Contains("time"))
        {
            m_Time = (float)m_Args["time"];
        }
        if (m_Args.Contains("delay"))
        {
            m_Delay = (float)m_Args["delay"];
        }
        if (m_Args.Contains("islocal"))
        {
            m_IsLocal = (bool)m_Args["islocal"];
        }
        if (m_Args.Contains("easetype"))
        {
            object ease = m_Args["easetype"];
            if (ease is AnimationCurve)
            {
                m_EaseCurve = (AnimationCurve)ease;
            }
            else
            {
                m_EaseType = (EaseType)ease;
            }
        }
    }

    void Update()
    {
        if (!m_Started)
        {
            if (m_Delay > 0)
            {
                m_Delay -= Time.deltaTime;
                return;
            }
            TweenStart();
        }

        m_Elapsed += Time.deltaTime;
        float percentage = m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Apply(Ease(percentage));
        if (percentage >= 1f)
        {
            TweenComplete();
        }
    }

    /// <summary>
    /// Start values are read when the delay has run out. A running tween of the same kind on the
    /// object is stopped, so the newest one wins.
    /// </summary>
    void TweenStart()
    {
        m_Started = true;
        foreach (AY_Tween other in GetComponents<AY_Tween>())
        {
            if (other != this && other.m_Started && other.m_Kind == m_Kind)
            {
                other.enabled = false;
                Destroy(other);
            }
        }

        Transform trans = transform;
        switch (m_Kind)
        {
            case TweenKind.Move:
                m_FromVector = m_IsLocal ? trans.localPosition : trans.position;
                m_ToVector = ReadAxes(m_Args, m_FromVector);
                break;
            case TweenKind.Scale:
                m_FromVector = trans.localScale;
                m_ToVector = ReadAxes(m_Args, m_FromVector);
                break;
            case TweenKind.Rotate:
                m_FromVector = m_IsLocal ? trans.localRotation.eulerAngles : trans.rotation.eulerAngles;
                m_ToVector = ReadAxes(m_Args, m_FromVector);
                // Each axis turns the short way round, as 350 to 10 goes through 0.
                m_ToVector = new Vector3(
                    m_FromVector.x + ShortAngle(m_FromVector.x, m_ToVector.x),
                    m_FromVector.y + ShortAngle(m_FromVector.y, m_ToVector.y),
                    m_FromVector.z + ShortAngle(m_FromVector.z, m_ToVector.z));
                break;
            case TweenKind.Value:
                m_FromValue = (float)m_Args["from"];
                m_ToValue = (float)m_Args["to"];
                break;
            case TweenKind.Fade:
                m_CanvasGroup = gameObject.GetAddComponent<CanvasGroup>();
                m_FromValue = m_CanvasGroup.alpha;
                m_ToValue = (float)m_Args["alpha"];
                break;
            case TweenKind.Color:
                m_Graphic = GetComponent<Graphic>();
                m_FromColor = m_Graphic.color;
                m_ToColor = (Color)m_Args["color"];
                break;
        }
    }

    void Apply(float eased)
    {
        Transform trans = transform;
        switch (m_Kind)
        {
            case TweenKind.Move:
                Vector3 position = Vector3.LerpUnclamped(m_FromVector, m_ToVector, eased);
                if (m_IsLocal)
                {
                    trans.localPosition = position;
                }
                else
                {
                    trans.position = position;
                }
                break;
            case TweenKind.Scale:
                trans.localScale = Vector3.LerpUnclamped(m_FromVector, m_ToVector, eased);
                break;
            case TweenKind.Rotate:
                Vector3 angles = Vector3.LerpUnclamped(m_FromVector, m_ToVector, eased);
                if (m_IsLocal)
                {
                    trans.localRotation = Quaternion.Euler(angles);
                }
                else
                {
                    trans.rotation = Quaternion.Euler(angles);
                }
                break;
            case TweenKind.Value:
                float value = Mathf.LerpUnclamped(m_FromValue, m_ToValue, eased);
                if (m_Args.Contains("onupdate"))
                {
                    gameObject.SendMessage((string)m_Args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case TweenKind.Fade:
                m_CanvasGroup.alpha = Mathf.LerpUnclamped(m_FromValue, m_ToValue, eased);
                break;
            case TweenKind.Color:
                m_Graphic.color = Color.LerpUnclamped(m_FromColor, m_ToColor, eased);
                break;
        }
    }

    /// <summary>
    /// The component goes first, then oncomplete is sent by name to its target with
    /// oncompleteparams as the argument.
    /// </summary>
    void TweenComplete()
    {
        enabled = false;
        Destroy(this);
        if (m_Args.Contains("oncomplete"))
        {
            GameObject target = gameObject;
            if (m_Args.Contains("oncompletetarget"))
            {
                target = (GameObject)m_Args["oncompletetarget"];
            }
            target.SendMessage((string)m_Args["oncomplete"], m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    static float ShortAngle(float from, float to)
    {
        float delta = (to - from) % 360f;
        if (delta > 180f)
        {
            delta -= 360f;
        }
        else if (delta < -180f)
        {
            delta += 360f;
        }
        return delta;
    }

    /// <summary>
    /// Maps the linear progress 0..1 to the eased progress; the Back eases overshoot.
    /// </summary>
    float Ease(float t)
    {
        if (m_EaseCurve != null)
        {
            return m_EaseCurve.Evaluate(t);
        }
        const float s = 1.70158f;
        switch (m_EaseType)
        {
            case EaseType.easeOutBack:
                t -= 1f;
                return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeOutQuint:
                t -= 1f;
                return t * t * t * t * t + 1f;
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutSine:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInBack:
                return t * t * ((s + 1f) * t - s);
            case EaseType.easeInSine:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default:
                return t;
        }
    }
}
