// Plain stand-in for GoKit's AbstractGoTween (the game's fork): the timing of a tween. It starts
// running; Go advances it each frame (after its delay) until totalElapsedTime reaches
// totalDuration, then it completes and calls its complete handler.
using System;
using UnityEngine;

public abstract class AbstractGoTween
{
    private Action<AbstractGoTween> _onComplete;
    private float _delayLeft;
    private bool _didInit;

    protected AbstractGoTween()
    {
        state = GoTweenState.Running;
        autoRemoveOnComplete = true;
        iterations = 1;
    }

    public GoTweenState state { get; protected set; }

    /// <summary>Length of one iteration in seconds.</summary>
    public float duration { get; set; }

    /// <summary>Length of all iterations; the tween completes when it is reached.</summary>
    public float totalDuration { get; set; }

    public float delay { get; protected set; }

    public int iterations { get; protected set; }

    public GoLoopType loopType { get; protected set; }

    /// <summary>When true (the default), Go drops the tween once it completes.</summary>
    public bool autoRemoveOnComplete { get; set; }

    /// <summary>Seconds played, without the delay, across all iterations.</summary>
    public float totalElapsedTime { get; protected set; }

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
    {
        _onComplete = onComplete;
    }

    public void play()
    {
        state = GoTweenState.Running;
    }

    public void pause()
    {
        state = GoTweenState.Paused;
    }

    /// <summary>
    /// Plays again from the start. The properties keep the start values they were prepared with.
    /// </summary>
    public void restart(bool skipDelay = true)
    {
        totalElapsedTime = 0f;
        _delayLeft = skipDelay ? 0f : delay;
        play();
    }

    public void destroy()
    {
        state = GoTweenState.Destroyed;
    }

    protected void SetTiming(float oneDuration, float startDelay, int iterationCount, GoLoopType loop)
    {
        duration = oneDuration;
        delay = startDelay;
        _delayLeft = startDelay;
        iterations = iterationCount;
        loopType = loop;
        totalDuration = iterationCount < 0 ? float.PositiveInfinity : oneDuration * iterationCount;
    }

    /// <summary>
    /// Called by Go each frame with the scaled frame time.
    /// </summary>
    internal void Advance(float deltaTime)
    {
        if (state != GoTweenState.Running)
        {
            return;
        }

        if (!_didInit)
        {
            _didInit = true;
            OnInit();
        }

        if (_delayLeft > 0f)
        {
            _delayLeft -= deltaTime;
            if (_delayLeft > 0f)
            {
                return;
            }
            deltaTime = -_delayLeft;
            _delayLeft = 0f;
        }

        totalElapsedTime = Mathf.Min(totalElapsedTime + deltaTime, totalDuration);
        ApplyIterationTime(IterationTime());

        if (totalElapsedTime >= totalDuration)
        {
            state = GoTweenState.Complete;
            if (_onComplete != null)
            {
                _onComplete(this);
            }
        }
    }

    /// <summary>
    /// 0..1 through the current iteration. The end of an iteration shows as 1 of that iteration;
    /// under PingPong odd iterations run backwards.
    /// </summary>
    private float IterationTime()
    {
        if (duration <= 0f)
        {
            return 1f;
        }

        int iteration = 0;
        float elapsed = totalElapsedTime;
        if (totalElapsedTime > 0f)
        {
            iteration = Mathf.Max(0, Mathf.CeilToInt(totalElapsedTime / duration) - 1);
            elapsed = Mathf.Min(totalElapsedTime - iteration * duration, duration);
        }

        float t = elapsed / duration;
        if (loopType == GoLoopType.PingPong && iteration % 2 == 1)
        {
            t = 1f - t;
        }
        return t;
    }

    /// <summary>Runs once, at the first frame the tween plays.</summary>
    protected abstract void OnInit();

    protected abstract void ApplyIterationTime(float t);

    /// <summary>The object the tween animates, checked by Go for destroyed Unity objects.</summary>
    internal abstract object TweenTarget { get; }
}
