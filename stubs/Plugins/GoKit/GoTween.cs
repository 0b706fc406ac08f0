// Plain stand-in for GoKit's GoTween (the game's fork): a tween of one target object carrying tween
// properties. At its first played frame it prepares its properties (reading their start values);
// each frame it eases its time and sets every property.
using System;
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
    private readonly List<AbstractTweenProperty> _properties = new List<AbstractTweenProperty>();
    private bool _didPrepare;

    public GoTween(object target, float duration, GoTweenConfig config = null,
        Action<AbstractGoTween> onComplete = null)
    {
        this.target = target;
        if (config == null)
        {
            config = new GoTweenConfig();
        }
        easeType = config.easeType;
        SetTiming(duration, config.delay, config.iterations, config.loopType);
        setOnCompleteHandler(onComplete);
    }

    public object target { get; private set; }

    public GoEaseType easeType { get; set; }

    public void addTweenProperty(AbstractTweenProperty tweenProperty)
    {
        if (_properties.Contains(tweenProperty))
        {
            return;
        }
        _properties.Add(tweenProperty);
        tweenProperty.Init(this);
        if (_didPrepare)
        {
            tweenProperty.prepareForUse();
        }
    }

    protected override void OnInit()
    {
        _didPrepare = true;
        foreach (var tweenProperty in _properties)
        {
            tweenProperty.prepareForUse();
        }
    }

    protected override void ApplyIterationTime(float t)
    {
        // Going back under PingPong replays the forward curve in reverse.
        float progress = GoEasing.Ease(easeType, t);
        foreach (var tweenProperty in _properties)
        {
            tweenProperty.Apply(progress);
        }
    }

    internal override object TweenTarget
    {
        get { return target; }
    }
}
