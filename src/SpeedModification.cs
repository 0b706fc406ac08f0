using strange.extensions.signal.impl;
using System;

/// <summary>
/// Adds a value to or multiplies gameobject speed; in timer mode it is removed after the indicated number of seconds (duration)
/// </summary>
[Serializable]
public class SpeedModification
{
    public readonly ModificationType Type;
    public readonly ManageMode Mode;
    public readonly float Value;
    protected float Duration;

    /// <summary>
    /// Only created in Timer mode; null otherwise, which Dispose checks.
    /// </summary>
    private readonly DummyTimer _timer;
    public Signal OnTimerFinish = new Signal();

    /// <summary>
    /// A negative duration is only meaningful for Managed mode; Timer mode passes it straight to
    /// the timer.
    /// </summary>
    public SpeedModification(float value, ModificationType type = ModificationType.Absolute, ManageMode mode = ManageMode.Managed, float duration = -1f)
    {
        this.Value = value;
        this.Type = type;
        this.Mode = mode;
        this.Duration = duration;

        if (mode == ManageMode.Timer)
        {
            this._timer = TimerManager.CreateAndStart(() => OnTimerFinish.Dispatch(), duration, true);
        }
    }

    public float Apply(float speed)
    {
        switch (Type)
        {
            case ModificationType.Absolute:
                speed += Value;
                break;
            case ModificationType.Relative:
                speed *= Value;
                break;
        }

        return speed;
    }

    /// <summary>
    /// Inverse of Apply: a Relative value of 0 divides by zero. Also disposes the timer, so this
    /// instance cannot be reused.
    /// </summary>
    public float Remove(float speed)
    {
        switch (Type)
        {
            case ModificationType.Absolute:
                speed -= Value;
                break;
            case ModificationType.Relative:
                speed /= Value;
                break;
        }

        this.Dispose();
        return speed;
    }

    public void Dispose()
    {
        if (this._timer != null)
        {
            this._timer.Dispose();
        }
    }

    public enum ModificationType
    {
        Absolute,
        Relative,
    }

    public enum ManageMode
    {
        /// <summary>
        /// Speed will be managed by scripts and removed on some event
        /// </summary>
        Managed,
        /// <summary>
        /// Speed will be cleared after set duration
        /// </summary>
        Timer,
    }
}
