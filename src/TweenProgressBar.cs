/*
 * Wraps a UIProgressBar so its value can be set at once or animated. SetValueTo records the
 * current and target values and restarts a LerpDuration timer whose ticks lerp the bar between
 * them. Every bar change goes through OnBarChange, which raises values below MinValue to MinValue
 * and then sends the final value on OnBarChangeSignal.
 */
using System;
using UnityEngine;
using Sylania;
using strange.extensions.signal.impl;


[RequireComponent(typeof(UIProgressBar))]
public class TweenProgressBar : MonoBehaviour
{
    public Signal<float> OnBarChangeSignal = new Signal<float>();

    public float MinValue;
    [SerializeField]
    protected float LerpDuration = 0.25f;
    protected UIProgressBar Bar;

    private DummyTimer _timer;
    
    private float _animationTargetTo;
    private float _animationTargetFrom;

    public float Value
    {
        get { return Bar.value; }
    }

    private void Awake()
    {
        Bar = GetComponent<UIProgressBar>();
        _timer = TimerManager.Create(null, LerpDuration, false, false);
        _timer.OnTick = OnTimerTick;
        EventDelegate.Set(Bar.onChange, OnBarChange);
    }

    public void SetValue(float newValue)
    {
        Bar.value = newValue;
    }

    public void SetValueTo(float newValue)
    {
        // A near-equal target is ignored and leaves any running animation alone.
        if (Mathf.Approximately(newValue, Bar.value))
        {
            return;
        }
        _animationTargetFrom = Bar.value;
        _animationTargetTo = newValue;
        _timer.Restart();
    }

    public void SetValue(float from, float to)
    {
        // Jumps to from first, so the animation starts there.
        SetValue(from);
        SetValueTo(to);
    }

    private void OnBarChange()
    {
        if (Bar.value < MinValue)
        {
            Bar.value = MinValue;
        }
        OnBarChangeSignal.Dispatch(Bar.value);
    }

    private void OnTimerTick()
    {
        Bar.value = Mathf.Lerp(_animationTargetFrom, _animationTargetTo, _timer.Progress);
    }
}
