// Plain stand-in for NGUI's RealTime: time that runs whatever Time.timeScale is, taken from the
// engine's unscaled time.
using UnityEngine;

public static class RealTime
{
    public static float time
    {
        get { return Time.unscaledTime; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
