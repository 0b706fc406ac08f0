// Plain stand-in for GoKit's tween properties (the game's fork): AbstractTweenProperty and the
// position, scale, rotation and float-by-name properties. prepareForUse reads the start value from
// the owning tween's target; Apply sets start + (end - start) * eased progress.
using System.Reflection;
using UnityEngine;

public abstract class AbstractTweenProperty
{
    protected GoTween OwnerTween { get; private set; }

    internal void Init(GoTween owner)
    {
        OwnerTween = owner;
    }

    /// <summary>
    /// Reads the start value from the target. Does nothing before the property is added to a tween.
    /// </summary>
    public abstract void prepareForUse();

    internal abstract void Apply(float progress);

    protected static Vector3 LerpUnclamped(Vector3 from, Vector3 to, float progress)
    {
        return from + (to - from) * progress;
    }
}

public class PositionTweenProperty : AbstractTweenProperty
{
    private readonly bool _isRelative;
    private readonly bool _useLocalPosition;
    private Vector3 _originalEndValue;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private Transform _target;

    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false)
    {
        _originalEndValue = endValue;
        _isRelative = isRelative;
        _useLocalPosition = useLocalPosition;
    }

    /// <summary>Takes a new end value and starts again from the target's current position.</summary>
    public void resetWithNewEndValue(Vector3 endValue)
    {
        _originalEndValue = endValue;
        prepareForUse();
    }

    public override void prepareForUse()
    {
        _target = OwnerTween == null ? null : OwnerTween.target as Transform;
        if (_target == null)
        {
            return;
        }
        _startValue = _useLocalPosition ? _target.localPosition : _target.position;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    internal override void Apply(float progress)
    {
        if (_target == null)
        {
            return;
        }
        var value = LerpUnclamped(_startValue, _endValue, progress);
        if (_useLocalPosition)
        {
            _target.localPosition = value;
        }
        else
        {
            _target.position = value;
        }
    }
}

public class ScaleTweenProperty : AbstractTweenProperty
{
    private readonly bool _isRelative;
    private Vector3 _originalEndValue;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private Transform _target;

    public ScaleTweenProperty(Vector3 endValue, bool isRelative = false)
    {
        _originalEndValue = endValue;
        _isRelative = isRelative;
    }

    /// <summary>Takes a new end value and starts again from the target's current scale.</summary>
    public void resetWithNewEndValue(Vector3 endValue)
    {
        _originalEndValue = endValue;
        prepareForUse();
    }

    public override void prepareForUse()
    {
        _target = OwnerTween == null ? null : OwnerTween.target as Transform;
        if (_target == null)
        {
            return;
        }
        _startValue = _target.localScale;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    internal override void Apply(float progress)
    {
        if (_target == null)
        {
            return;
        }
        _target.localScale = LerpUnclamped(_startValue, _endValue, progress);
    }
}

/// <summary>
/// Tweens Euler angles value by value, so an end 270 degrees away turns 270 degrees.
/// </summary>
public class RotationTweenProperty : AbstractTweenProperty
{
    private readonly bool _isRelative;
    private readonly bool _useLocalRotation;
    private readonly Vector3 _originalEndValue;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private Transform _target;

    public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false)
    {
        _originalEndValue = endValue;
        _isRelative = isRelative;
        _useLocalRotation = useLocalRotation;
    }

    public override void prepareForUse()
    {
        _target = OwnerTween == null ? null : OwnerTween.target as Transform;
        if (_target == null)
        {
            return;
        }
        _startValue = _useLocalRotation ? _target.localEulerAngles : _target.eulerAngles;
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    internal override void Apply(float progress)
    {
        if (_target == null)
        {
            return;
        }
        var value = LerpUnclamped(_startValue, _endValue, progress);
        if (_useLocalRotation)
        {
            _target.localEulerAngles = value;
        }
        else
        {
            _target.eulerAngles = value;
        }
    }
}

/// <summary>
/// Tweens a public float property or field of the target found by name through reflection, as
/// "orthographicSize" on a Camera or "alpha" on an NGUI widget.
/// </summary>
public class FloatTweenProperty : AbstractTweenProperty
{
    private readonly string _propertyName;
    private readonly bool _isRelative;
    private readonly float _originalEndValue;
    private float _startValue;
    private float _endValue;
    private object _target;
    private PropertyInfo _property;
    private FieldInfo _field;

    public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false)
    {
        _propertyName = propertyName;
        _originalEndValue = endValue;
        _isRelative = isRelative;
    }

    public override void prepareForUse()
    {
        _target = OwnerTween == null ? null : OwnerTween.target;
        if (_target == null)
        {
            return;
        }
        var type = _target.GetType();
        _property = type.GetProperty(_propertyName, BindingFlags.Public | BindingFlags.Instance);
        _field = _property == null
            ? type.GetField(_propertyName, BindingFlags.Public | BindingFlags.Instance)
            : null;
        if (_property == null && _field == null)
        {
            Debug.LogError("FloatTweenProperty: " + type.Name + " has no float member " + _propertyName);
            _target = null;
            return;
        }
        _startValue = (float)(_property != null ? _property.GetValue(_target) : _field.GetValue(_target));
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    internal override void Apply(float progress)
    {
        if (_target == null || (_target is Object unityObject && unityObject == null))
        {
            return;
        }
        float value = _startValue + (_endValue - _startValue) * progress;
        if (_property != null)
        {
            _property.SetValue(_target, value);
        }
        else
        {
            _field.SetValue(_target, value);
        }
    }
}
