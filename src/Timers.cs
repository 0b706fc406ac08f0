/*
 * Counts down DummyTimer instances, all driven from the Update of one lazily created,
 * scene-persistent TimerManager. Timers from Create wait in TimersToAdd until the next manager
 * Update and stay idle until StartTimer runs. At zero a timer fires OnComplete and reloads its
 * delay, so it repeats unless Dispose was appended, which flags it for removal at the end of that
 * same manager Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DummyTimer {
    public bool IsRunning { get; private set; }
    public float TimeLeft { get; private set; }
    public float TimePassed { get; private set; }
    /// <summary>
    /// Fraction of the current delay elapsed, e.g. 0.5 s of 2 s gives 0.25; TimePassed is not reset
    /// on completion, so a repeating timer goes past 1, and a zero delay yields an infinite or NaN
    /// value.
    /// </summary>
    public float Progress { get { return TimePassed / _initDelay; } }

    private float _initDelay;
    
    public bool IsUnscaled;
    public bool ShouldBeDisposed;
    public Action OnComplete;
    public Action OnTick;

    public DummyTimer(Action onFinish, float delay, bool disposeOnFinish = true, bool isUnscaled = false) {
        IsUnscaled = isUnscaled;
        OnComplete += onFinish;
        _initDelay = TimeLeft = delay;
        if (disposeOnFinish) {
            // Appended after onFinish, so the caller's callback runs before the timer is flagged
            // for removal.
            OnComplete += Dispose;
        }
    }

    public void Update() {
        if (!IsRunning) {
            return;
        }

        TimePassed += IsUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        TimeLeft -= IsUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        
        if (OnTick != null) {
            OnTick();
        }
        
        if (TimeLeft > 0) {
            return;
        }

        if (OnComplete != null) {
            OnComplete();
        }

        // Reloads the full delay rather than carrying the overshoot below zero into the next
        // cycle.
        TimeLeft = _initDelay;
    }

    public void Dispose() {
        IsRunning = false;
        ShouldBeDisposed = true;
    }

    void OnDestroy() {
        OnComplete = null;
    }

    public void StartTimer(float delay) {
        TimePassed = 0;
        _initDelay = TimeLeft = delay;
        IsRunning = true;
    }

    public void Restart() {
        StartTimer(_initDelay);
    }
    
    public void Stop() {
        TimePassed = 0;
        IsRunning = false;
    }
}

public class TimerManager : MonoBehaviour {
    protected TimerManager() {
    }

    private static TimerManager _instance;
    /// <summary>
    /// Creates a TimerManager object on first access; AddComponent runs Awake at once, which also
    /// stores the instance and keeps it across scene loads.
    /// </summary>
    protected static TimerManager Instance {
        get {
            if (_instance != null) {
                return _instance;
            }

            GameObject go = new GameObject("TimerManager");
            _instance = go.AddComponent<TimerManager>();
            return _instance;
        }
        private set {
            _instance = value;
        }
    }

    private void Awake() {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    protected List<DummyTimer> Timers = new List<DummyTimer>(); 
    /// <summary>
    /// Staging list: timers created inside a timer callback land here instead of in Timers, which
    /// is being enumerated and would throw if changed.
    /// </summary>
    protected List<DummyTimer> TimersToAdd = new List<DummyTimer>();

    private void Update() {
        if (TimersToAdd.Count > 0) {
            Timers.AddRange(TimersToAdd);
            TimersToAdd.Clear();
        }

        foreach (DummyTimer timer in Timers) {
            timer.Update();
        }

        Timers.RemoveAll(timer => timer.ShouldBeDisposed);
    }

    public static DummyTimer Create(Action onFinish, float delay, bool disposeOnFinish = true, bool isUnscaled = false) {
        DummyTimer timer = new DummyTimer(onFinish, delay, disposeOnFinish, isUnscaled);
        Instance.TimersToAdd.Add(timer);
        return timer;
    }

    /// <summary>
    /// Always uses scaled time, since isUnscaled is not passed on to Create.
    /// </summary>
    public static DummyTimer CreateAndStart(Action onFinish, float delay, bool disposeOnFinish = true) {
        DummyTimer timer = Create(onFinish, delay, disposeOnFinish);
        timer.StartTimer(delay);
        return timer;
    }

    /// <summary>
    /// Drops only active timers; ones still queued in TimersToAdd join on the next Update.
    /// </summary>
    public static void DisposeAll() {
        Instance.Timers.Clear();
    }
}
