// Part of the plain GoKit stand-in: the standard (Penner) easing formulas for the ease types the
// game uses, mapping a 0..1 time to a 0..1 progress (BackOut overshoots past 1).
using System;

internal static class GoEasing
{
    private const float BackOvershoot = 1.70158f;

    public static float Ease(GoEaseType easeType, float t)
    {
        switch (easeType)
        {
            case GoEaseType.SineOut:
                return (float)Math.Sin(t * Math.PI / 2.0);
            case GoEaseType.SineInOut:
                return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1.0));
            case GoEaseType.QuadOut:
                return -t * (t - 2f);
            case GoEaseType.QuadInOut:
                if (t < 0.5f)
                {
                    return 2f * t * t;
                }
                t = 2f * t - 1f;
                return -0.5f * (t * (t - 2f) - 1f);
            case GoEaseType.BackOut:
                t -= 1f;
                return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
            default:
                return t;
        }
    }
}
