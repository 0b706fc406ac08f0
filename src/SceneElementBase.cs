/*
 * Moves a 2D rigidbody toward a fixed point or a followed transform, on top of the AIPath base
 * class. SendMove starts a move by setting OnMove and canMove, and Stop ends it. Move picks the
 * dynamic (force-based) or kinematic (velocity-set) path each step; both recompute velocity from
 * the base class before acting. Speed comes from Speed through ModifySpeed, which folds the
 * absolute modifiers and then the relative ones into CurrentSpeed and the base speed. After Stop,
 * the kinematic path lets the body coast with decaying velocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneElementBase : AIPath
{
    public Transform TargetTransform { get; private set; }

    public Vector3 DestinationPoint { get; private set; }

    [SerializeField]
    protected float FollowRepathTime = 3f;

    /// <summary>
    /// Absolute modifiers are applied before relative ones in ModifySpeed, each list in insertion
    /// order, so a relative factor also scales earlier absolute bonuses.
    /// </summary>
    private readonly List<SpeedModification> _absoluteSpeedModifications = new List<SpeedModification>(0);

    private readonly List<SpeedModification> _relativeSpeedModifications = new List<SpeedModification>(0);

    public bool IsSlow { get; private set; }

    /// <summary>
    /// Applied once per kinematic step while InertiaMove is set; after 100 steps the velocity is
    /// about 0.366 of where it started.
    /// </summary>
    protected static float InertiaScale = 0.99f;

    public bool OnMove = false;

    public float MinDistance;

    public float Speed = 0f;

    [SerializeField]
    protected float CurrentSpeed;

    protected bool InertiaMove;

    private Vector2 _moveDirection = Vector2.zero;

    public bool IsSphere
    {
        get
        {
            return gameObject.tag == "Sphere";
        }
    }

    public bool IsBomb
    {
        get
        {
            return gameObject.tag == "Bomb";
        }
    }
    public bool IgnoreMoveCommands;

    public bool UseDynamicPhysics { get; set; }

    public bool InTrap { get; set; }
    /// <summary>
    /// Set by ModifySpeed, so Start does not overwrite a speed already computed from modifiers
    /// before Start ran.
    /// </summary>
    private bool _speedModified = false;

    protected float _allowedSpeed;

    protected Vector3 _force;

    protected float distanceToTarget;

    protected float _acceleration;

    protected float _distanceDeacceleration;

    protected float _defaultEndReachedDistance;

    protected override void Start()
    {
        base.Start();

        if (!_speedModified)
        {
            this.CurrentSpeed = Speed;
        }

        // Movement stays off until SendMove, and the configured end distance is kept so
        // CheckEndReachedDistance can scale from it.
        this.canMove = false;
        _defaultEndReachedDistance = this.endReachedDistance;
    }

    protected override void OnEnable()
    {
        if (Utils.IsMainMenu())
        {
            return;
        }

        base.OnEnable();
    }

    public override void OnDisable()
    {
        if (Utils.IsMainMenu())
        {
            return;
        }

        base.OnDisable();
    }

    public void SetDynamicPhysics()
    {
        // The collider stops being a trigger even when no rigidbody exists; in that case the
        // method returns and UseDynamicPhysics keeps its old value.
        this.CachedCollider.isTrigger = false;

        if (CachedRigidbody == null)
        {
            return;
        }
        this.UseDynamicPhysics = true;
        this.CachedRigidbody.bodyType = RigidbodyType2D.Dynamic;
        this.CachedRigidbody.freezeRotation = true;
        this.CachedRigidbody.drag = 0.5f;
    }

    public void SetKinematicPhysics()
    {
        this.CachedRigidbody.bodyType = RigidbodyType2D.Kinematic;
        this.UseDynamicPhysics = false;
    }

    public virtual void Move()
    {
        if (this.UseDynamicPhysics)
        {
            MoveDynamicPhysics();
            return;
        }
        MoveKinematicPhysics();

    }

    private void MoveDynamicPhysics()
    {
        if (!OnMove)
        {
            return;
        }

        if (target != null)
        {
            TrySearchPath();
        }

        Vector3 position = GetFeetPosition();
        CalculateVelocity(position);

        // Slow mode uses a third of CurrentSpeed, the same rule as the kinematic path and
        // CheckEndReachedDistance.
        _allowedSpeed = this.IsSlow ? this.CurrentSpeed / 3f : this.CurrentSpeed;
        distanceToTarget = (this.TargetPosition - CachedTransform.position).magnitude;

        _force = this.targetDirection.normalized * _allowedSpeed * _acceleration;
        // The force was already computed above, so this lowers only the velocity cap near the
        // target; e.g. allowed 6, distance 1 and _distanceDeacceleration 2 give a cap of 3.
        if (distanceToTarget <= Sylania.GameSettings.ConqueredSphereDistanceDeacceleration)
        {
            _allowedSpeed = _allowedSpeed * distanceToTarget / _distanceDeacceleration;
        }

        // Force is added only while under the cap; above it, no force is applied and rigidbody
        // drag slows the body.
        if (CachedRigidbody.velocity.magnitude < _allowedSpeed)
        {
            this.CachedRigidbody.AddForce(_force, ForceMode2D.Force);
        }
    }

    public void MoveKinematicPhysics()
    {
        // Runs before the OnMove check, so a stopped body keeps coasting with decaying velocity.
        if (InertiaMove)
        {
            this.CachedRigidbody.velocity *= InertiaScale;
        }

        if (!OnMove)
        {
            return;
        }

        if (target != null)
        {
            TrySearchPath();
        }

        float deltaTime = Time.fixedDeltaTime;
        Vector3 position = GetFeetPosition();
        CalculateVelocity(position);

        this.targetPoint.z = 0;

        float trapDistanceCoef = 1f;
        // Inside a trap, a target direction shorter than 1 scales speed by its length; 0.4 gives
        // 40% speed.
        if (InTrap && this.targetDirection.magnitude < 1f)
        {
            trapDistanceCoef = this.targetDirection.magnitude;
        }

        if (this is Point)
        {
            CheckEndReachedDistance();
        }

        // Velocity is direction × effective speed × fixed delta × trap factor; speed 300 at a 0.02
        // step gives 6 units per second.
        _moveDirection = this.targetDirection.normalized * (this.IsSlow ? this.CurrentSpeed / 3f : this.CurrentSpeed) * deltaTime * trapDistanceCoef;
        this.CachedRigidbody.velocity = (_moveDirection);
    }

    private void CheckEndReachedDistance()
    {
        float currentSpeedWithCoefs = this.IsSlow ? this.CurrentSpeed / 3f : this.CurrentSpeed;
        // The end distance grows with the boost; default 0.5, Speed 10 and effective 20 give 1.0,
        // so fast movers stop before overshooting.
        if (currentSpeedWithCoefs > this.Speed)
        {
            this.endReachedDistance = _defaultEndReachedDistance * currentSpeedWithCoefs / this.Speed;
        }
        else
        {
            this.endReachedDistance = _defaultEndReachedDistance;
        }
    }

    public override void OnTargetReached()
    {
        base.OnTargetReached();

        if (!OnMove)
        {
            return;
        }

        Stop();
        // Stop sets InertiaMove, so this push from the last kinematic direction then decays by
        // InertiaScale; _moveDirection is only written by MoveKinematicPhysics.
        this.CachedRigidbody.velocity = _moveDirection * this.CurrentSpeed * 10f;
    }

    /// <summary>
    /// Replaces every absolute modifier with a single one, disposing their timers; relative
    /// modifiers stay.
    /// </summary>
    public virtual void SetSpeedModifier(float mod)
    {
        foreach (var m in _absoluteSpeedModifications)
        {
            m.Dispose();
        }

        this._absoluteSpeedModifications.Clear();
        this._absoluteSpeedModifications.Add(new SpeedModification(mod, SpeedModification.ModificationType.Absolute, SpeedModification.ManageMode.Managed));
        this.ModifySpeed();
    }

    public virtual void AddSpeedModifier(SpeedModification mod)
    {
        if (mod.Type == SpeedModification.ModificationType.Absolute)
        {
            this._absoluteSpeedModifications.Add(mod);
        }
        else
        {
            this._relativeSpeedModifications.Add(mod);
        }

        if (mod.Mode == SpeedModification.ManageMode.Timer)
        {
            // When the timer ends, the first modifier of that type with an approximately equal
            // value is removed, which may be another instance with the same value.
            mod.OnTimerFinish.AddListener(() => RemoveSpeedModifier(mod.Value, mod.Type));
        }

        this.ModifySpeed(1f);
    }

    public virtual void AddSpeedModifier(float mod)
    {
        this._absoluteSpeedModifications.Add(new SpeedModification(mod, SpeedModification.ModificationType.Absolute, SpeedModification.ManageMode.Managed));
        this.ModifySpeed(1f);
    }

    public virtual void RemoveSpeedModifier(float mod, SpeedModification.ModificationType type = SpeedModification.ModificationType.Absolute)
    {
        if (type == SpeedModification.ModificationType.Absolute)
        {
            // Duplicates are removed one per call; with no match the method returns without
            // recomputing speed.
            var m = this._absoluteSpeedModifications.FirstOrDefault(modification => Mathf.Approximately(modification.Value, mod));
            if (m == null)
            {
                return;
            }
            this._absoluteSpeedModifications.Remove(m);
            m.Dispose();
        }
        else
        {
            var m = this._relativeSpeedModifications.FirstOrDefault(modification => Mathf.Approximately(modification.Value, mod));
            if (m == null)
            {
                return;
            }
            this._relativeSpeedModifications.Remove(m);
            m.Dispose();
        }

        this.ModifySpeed(1f);
    }

    /// <summary>
    /// This does not recompute speed, so CurrentSpeed keeps its last value until ModifySpeed runs
    /// again.
    /// </summary>
    public virtual void ClearSpeedModification()
    {
        foreach (var m in _absoluteSpeedModifications)
        {
            m.Dispose();
        }

        foreach (var m in _relativeSpeedModifications)
        {
            m.Dispose();
        }

        this._absoluteSpeedModifications.Clear();
        this._relativeSpeedModifications.Clear();
    }

    /// <summary>
    /// Example: Speed 5, value 1, absolute +2 and relative ×1.5 give (5+2)×1.5 = 10.5, written to
    /// both the base speed and CurrentSpeed.
    /// </summary>
    public virtual void ModifySpeed(float value = 1f)
    {
        var newSpeed = Speed * value;

        this._speedModified = true;
        newSpeed = this._absoluteSpeedModifications.Aggregate(newSpeed, (current, mod) => mod.Apply(current));
        newSpeed = this._relativeSpeedModifications.Aggregate(newSpeed, (current, mod) => mod.Apply(current));
        this.speed = this.CurrentSpeed = newSpeed;
    }

    protected virtual void OnDestroy()
    {
        ClearSpeedModification();
    }

    public void SetRigidbodyType(RigidbodyType2D rigidbodyType)
    {
        this.CachedRigidbody.bodyType = rigidbodyType;
    }

    /// <summary>
    /// Left empty so the base class's per-frame Update body does not run; movement happens only
    /// through Move.
    /// </summary>
    public override void Update()
    {
    }

    public virtual void FastMove()
    {
        this.IsSlow = false;
    }

    public virtual void SlowMove()
    {
        this.IsSlow = true;
    }

    public virtual void SendMove(Vector3 destination, bool ignoreBouncing = false)
    {
        if (this.IgnoreMoveCommands)
        {
            return;
        }

        OnMove = true;
        InertiaMove = false;

        // A point destination drops any followed transform, and the huge repath rate leaves this
        // single SearchPath as the route.
        TargetPosition = DestinationPoint = destination;
        target = TargetTransform = null;
        canMove = true;
        this.repathRate = 1e10f;

        SearchPath();
    }
    public virtual void SendMove(Transform destination, bool ignoreBouncing = false)
    {
        if (this.IgnoreMoveCommands)
        {
            return;
        }

        OnMove = true;
        InertiaMove = false;
        target = TargetTransform = destination;
        canMove = true;
        // Following a transform repaths every FollowRepathTime seconds, 3 by default, because the
        // target may move.
        this.repathRate = this.FollowRepathTime;

        SearchPath();
    }

    public virtual void Stop()
    {
        this.canMove = false;
        this.InertiaMove = true;
        this.OnMove = false;
        this.TargetTransform = null;

        // With move commands ignored, the element is fully halted: no coasting, modifiers cleared,
        // and ModifySpeed(0) sets speed to zero because both lists are now empty.
        if (this.IgnoreMoveCommands) // reset all
        {
            InertiaMove = false;
            this.CachedRigidbody.velocity = Vector2.zero;
            this.CachedRigidbody.inertia = 0;
            ClearSpeedModification();
            ModifySpeed(0f);
        }
    }
}
