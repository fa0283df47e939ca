// Stand-in for the LeanTween tweening library: the tween calls the game makes, driven once a frame by Engine.frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Easing curves a tween can follow.</summary>
public enum LeanTweenType
{
    linear,
    easeInOutCubic
}

/// <summary>
/// Starts tweens and advances them every frame. Each tween moves by Time.deltaTime, or by
/// Time.unscaledDeltaTime once setUseEstimatedTime(true) is called.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    static LeanTween()
    {
        Engine.frame += Update;
        Engine.reset += tweens.Clear;
    }

    /// <summary>Moves the object's world position to the given point.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.Move, gameObject, time);
        tween.fromVector = gameObject.transform.position;
        tween.toVector = to;
        return Add(tween);
    }

    /// <summary>Scales the object's local scale to the given size.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.Scale, gameObject, time);
        tween.fromVector = gameObject.transform.localScale;
        tween.toVector = to;
        return Add(tween);
    }

    /// <summary>Turns the object's local z angle to the given degrees.</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.RotateZ, gameObject, time);
        tween.fromValue = gameObject.transform.localEulerAngles.z;
        tween.toValue = to;
        return Add(tween);
    }

    /// <summary>Runs a number from one value to another; setOnUpdate receives it.</summary>
    public static LTDescr value(float from, float to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.Float, null, time);
        tween.fromValue = from;
        tween.toValue = to;
        return Add(tween);
    }

    /// <summary>Runs a colour from one value to another; setOnUpdate receives it.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        var tween = new LTDescr(LTDescr.Kind.Color, gameObject, time);
        tween.fromColor = from;
        tween.toColor = to;
        return Add(tween);
    }

    /// <summary>Stops the tween with the given id; it never completes.</summary>
    public static void cancel(int id)
    {
        tweens.RemoveAll(tween => tween.id == id);
    }

    private static LTDescr Add(LTDescr tween)
    {
        tween.id = ++lastId;
        tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        // A copy, since completion callbacks may start new tweens.
        foreach (var tween in tweens.ToArray())
        {
            if (!tween.Advance())
            {
                tweens.Remove(tween);
            }
        }
    }
}

/// <summary>One running tween; its setters return it so calls can be chained.</summary>
public class LTDescr
{
    internal enum Kind { Move, Scale, RotateZ, Float, Color }

    /// <summary>The tween's id, for LeanTween.cancel.</summary>
    public int id { get; internal set; }

    internal Vector3 fromVector, toVector;
    internal float fromValue, toValue;
    internal Color fromColor, toColor;

    private readonly Kind kind;
    private readonly GameObject gameObject;
    private readonly bool hasObject;
    private readonly float duration;
    private float elapsed;
    private LeanTweenType ease = LeanTweenType.linear;
    private bool pingPong;
    private int loops;
    private bool useUnscaledTime;
    private bool paused;
    private Action onComplete;
    private Action<float> onUpdateFloat;
    private Action<Color> onUpdateColor;

    internal LTDescr(Kind kind, GameObject gameObject, float duration)
    {
        this.kind = kind;
        this.gameObject = gameObject;
        hasObject = !ReferenceEquals(gameObject, null);
        this.duration = duration;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    /// <summary>
    /// Goes to the end value and back, count times, finishing where it started. A count below 1
    /// repeats forever.
    /// </summary>
    public LTDescr setLoopPingPong(int count)
    {
        pingPong = true;
        loops = count;
        return this;
    }

    /// <summary>Replaces the start value of a number or angle tween.</summary>
    public LTDescr setFrom(float from)
    {
        fromValue = from;
        return this;
    }

    /// <summary>When true, the tween runs on unscaled time, so it goes on while Time.timeScale is 0.</summary>
    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        useUnscaledTime = useEstimatedTime;
        return this;
    }

    /// <summary>Stops the tween where it is; it never completes.</summary>
    public LTDescr pause()
    {
        paused = true;
        return this;
    }

    /// <summary>Moves the tween on by one frame; returns false once it is over and should be dropped.</summary>
    internal bool Advance()
    {
        // A tween on a destroyed object ends silently.
        if (hasObject && gameObject == null)
        {
            return false;
        }
        if (paused)
        {
            return true;
        }

        elapsed += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        bool finished;
        float ratio;
        if (duration <= 0f)
        {
            finished = true;
            ratio = pingPong ? 0f : 1f;
        }
        else if (pingPong)
        {
            finished = loops >= 1 && elapsed >= duration * 2f * loops;
            float phase = (elapsed % (duration * 2f)) / duration;
            ratio = finished ? 0f : (phase <= 1f ? phase : 2f - phase);
        }
        else
        {
            finished = elapsed >= duration;
            ratio = finished ? 1f : elapsed / duration;
        }

        Apply(Ease(ratio));

        if (finished && onComplete != null)
        {
            onComplete();
        }
        return !finished;
    }

    private float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutCubic:
                if (t < 0.5f)
                {
                    return 4f * t * t * t;
                }
                float u = -2f * t + 2f;
                return 1f - u * u * u / 2f;
            default:
                return t;
        }
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.Move:
                gameObject.transform.position = fromVector + (toVector - fromVector) * t;
                break;
            case Kind.Scale:
                gameObject.transform.localScale = fromVector + (toVector - fromVector) * t;
                break;
            case Kind.RotateZ:
                Vector3 angles = gameObject.transform.localEulerAngles;
                angles.z = fromValue + (toValue - fromValue) * t;
                gameObject.transform.localEulerAngles = angles;
                break;
            case Kind.Float:
                if (onUpdateFloat != null)
                {
                    onUpdateFloat(fromValue + (toValue - fromValue) * t);
                }
                break;
            case Kind.Color:
                if (onUpdateColor != null)
                {
                    onUpdateColor(Color.Lerp(fromColor, toColor, t));
                }
                break;
        }
    }
}
