// Plain stand-in for NGUI's UITweener: the base of the Tween* components. An enabled tweener moves
// its factor from 0 to 1 (forward) or 1 to 0 (reverse) over `duration` seconds after `delay`, on
// real time when ignoreTimeScale (the default) and on game time otherwise, and applies the eased
// factor through OnUpdate. Once: it stops at the end, disables itself and runs onFinished with
// `current` set; Loop: it starts over; PingPong: it turns round at each end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _factor;
    private bool _forward = true;
    private bool _started;
    private float _startTime;

    private void Update()
    {
        Step();
    }

    private void Step()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!_started)
        {
            _started = true;
            _startTime = time + delay;
        }
        if (time < _startTime)
        {
            return;
        }

        float move = duration > 0f ? delta / duration : 1000f;
        _factor += _forward ? move : -move;

        if (style == Style.Loop)
        {
            if (_factor > 1f || _factor < 0f)
            {
                _factor -= Mathf.Floor(_factor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1f)
            {
                _factor = 1f - (_factor - Mathf.Floor(_factor));
                _forward = false;
            }
            else if (_factor < 0f)
            {
                _factor = -_factor;
                _factor -= Mathf.Floor(_factor);
                _forward = true;
            }
        }

        if (style == Style.Once && (duration == 0f || _factor > 1f || _factor < 0f))
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onFinished);
            }
            finally
            {
                current = before;
            }
        }
        else
        {
            Sample(_factor, false);
        }
    }

    /// <summary>
    /// Applies the factor, eased by the method and then the animation curve.
    /// </summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Cos(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        }
        else if (method == Method.EaseInOut)
        {
            val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI);
        }
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>
    /// Sets the direction and runs the tweener (a stopped one waits its delay again), stepping it
    /// at once as NGUI does: a Once tweener already at that end finishes right away.
    /// </summary>
    public void Play(bool forward)
    {
        _forward = forward;
        if (!enabled)
        {
            enabled = true;
            _started = false;
        }
        Step();
    }

    /// <summary>
    /// Puts the tweener back at the start of its current direction and waits its delay again.
    /// </summary>
    public void ResetToBeginning()
    {
        _started = false;
        _factor = _forward ? 0f : 1f;
        Sample(_factor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public virtual void SetStartToCurrentValue()
    {
    }

    /// <summary>
    /// Gets or adds the tweener on the object and sets it playing forward from the start, once,
    /// over the duration.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp._started = false;
        comp._factor = 0f;
        comp._forward = true;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}
