// Plain stand-in for GoKit's Go (the game's fork): the list of live tweens. It advances them once a
// frame, after Update, through the engine stand-in's Engine.FrameUpdated event, by the scaled
// Time.deltaTime; it drops completed tweens whose autoRemoveOnComplete is set, and tweens whose
// target Unity object has been destroyed.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
    private static readonly List<AbstractGoTween> Tweens = new List<AbstractGoTween>();

    public static void addTween(AbstractGoTween tween)
    {
        // Re-subscribing each time keeps exactly one subscription, even after the engine has been
        // reset by a test.
        Engine.FrameUpdated -= OnFrameUpdated;
        Engine.FrameUpdated += OnFrameUpdated;

        if (!Tweens.Contains(tween))
        {
            Tweens.Add(tween);
        }
    }

    public static void killAllTweens()
    {
        foreach (var tween in Tweens)
        {
            tween.destroy();
        }
        Tweens.Clear();
    }

    private static void OnFrameUpdated()
    {
        float deltaTime = Time.deltaTime;
        // A complete handler may add or kill tweens, so the frame runs over a copy.
        var frameTweens = Tweens.ToArray();
        foreach (var tween in frameTweens)
        {
            if (IsTargetDestroyed(tween))
            {
                tween.destroy();
                continue;
            }
            tween.Advance(deltaTime);
        }

        Tweens.RemoveAll(tween => tween.state == GoTweenState.Destroyed
            || (tween.state == GoTweenState.Complete && tween.autoRemoveOnComplete));
    }

    private static bool IsTargetDestroyed(AbstractGoTween tween)
    {
        var unityObject = tween.TweenTarget as Object;
        // Unity's == treats a destroyed object as null.
        return !ReferenceEquals(unityObject, null) && unityObject == null;
    }
}
