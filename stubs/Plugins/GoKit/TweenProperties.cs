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
}

/// <summary>
/// A Vector3 of the tween's target transform, tweened value by value from where it is to the end
/// value (added to the start when relative).
/// </summary>
public abstract class TransformTweenProperty : AbstractTweenProperty
{
    private readonly bool _isRelative;
    private Vector3 _originalEndValue;
    private Vector3 _startValue;
    private Vector3 _endValue;
    private Transform _target;

    protected TransformTweenProperty(Vector3 endValue, bool isRelative)
    {
        _originalEndValue = endValue;
        _isRelative = isRelative;
    }

    protected abstract Vector3 Read(Transform target);

    protected abstract void Write(Transform target, Vector3 value);

    /// <summary>Takes a new end value and starts again from the target's current value.</summary>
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
        _startValue = Read(_target);
        _endValue = _isRelative ? _startValue + _originalEndValue : _originalEndValue;
    }

    internal override void Apply(float progress)
    {
        if (_target != null)
        {
            Write(_target, _startValue + (_endValue - _startValue) * progress);
        }
    }
}

public class PositionTweenProperty : TransformTweenProperty
{
    private readonly bool _useLocalPosition;

    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative)
    {
        _useLocalPosition = useLocalPosition;
    }

    protected override Vector3 Read(Transform target)
    {
        return _useLocalPosition ? target.localPosition : target.position;
    }

    protected override void Write(Transform target, Vector3 value)
    {
        if (_useLocalPosition)
        {
            target.localPosition = value;
        }
        else
        {
            target.position = value;
        }
    }
}

public class ScaleTweenProperty : TransformTweenProperty
{
    public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative)
    {
    }

    protected override Vector3 Read(Transform target)
    {
        return target.localScale;
    }

    protected override void Write(Transform target, Vector3 value)
    {
        target.localScale = value;
    }
}

/// <summary>
/// Tweens Euler angles value by value, so an end 270 degrees away turns 270 degrees.
/// </summary>
public class RotationTweenProperty : TransformTweenProperty
{
    private readonly bool _useLocalRotation;

    public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative)
    {
        _useLocalRotation = useLocalRotation;
    }

    protected override Vector3 Read(Transform target)
    {
        return _useLocalRotation ? target.localEulerAngles : target.eulerAngles;
    }

    protected override void Write(Transform target, Vector3 value)
    {
        if (_useLocalRotation)
        {
            target.localEulerAngles = value;
        }
        else
        {
            target.eulerAngles = value;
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
