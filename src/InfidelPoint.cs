/*
 * Point that is not tied to a spawner. On Start it marks itself as not a child, registers with
 * GameMaster, applies a speed of 1 and enters Move mode. While IgnoreUpdate is true, its periodic
 * update skips the base mode handlers and only manages the end of an attack: it eases to rest and
 * stops once its target is gone. Any IgnoreOwner other than -1 makes its trigger handling skip
 * points, and spheres whose spawner belongs to that owner.
 */
using UnityEngine;

public class InfidelPoint : Point
{
    public int IgnoreOwner = -1;
    [SerializeField]
    private bool ignoreUpdate = true;

    public bool IgnoreUpdate
    {
        get { return ignoreUpdate; }
        set { ignoreUpdate = value; }
    }

    protected override void Start()
    {
        base.Start();
        // Cleared so that StopParent never decrements a spawner's CurrentPoints for this point.
        IsChild = false;
        GameMaster.Instance.AddPoint(this);
        ModifySpeed(1);
        SetMode(PointMode.Move);
    }

    protected override void OnUpdate()
    {
        if (IgnoreUpdate)
        {
            UpdateModeAttack();
            return;
        }
        
        base.OnUpdate();
    }

    private void UpdateModeAttack()
    {
        if (Mode != PointMode.Attack)
        {
            return;
        }

        // With the target gone, the collider radius returns to 1 (attacks shrink it to
        // InnerRadius) and the velocity is lerped toward zero by a factor of Time.deltaTime *
        // speed * 0.2.
        if (_enemyPointTarget == null || _enemyPointTarget.Mode == PointMode.Dead)
        {
            CachedCollider.radius = 1;
            CachedRigidbody.velocity = Vector3.Lerp(CachedRigidbody.velocity, Vector3.zero, Time.deltaTime * speed * 0.2f);
            // Below 0.05 units per second the mode is set directly to Undefined, which ends this
            // handler's work, and Stop also turns the tail off.
            if (CachedRigidbody.velocity.magnitude < 0.05f)
            {
                Mode = PointMode.Undefined;
                Stop();
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        if (IgnoreOwner == -1)
        {
            base.OnTriggerEnter2D(other);
            return;
        }
        else
        {
            if (other.gameObject.CompareTag("Point"))
            {
                // A Point-tagged collider with no Point component falls through to the base
                // handling.
                Point otherPoint = other.GetComponent<Point>();
                if (otherPoint != null)
                {
                    if (otherPoint.Owner == IgnoreOwner)
                    {
                        return;
                    }
                }
            }

            if (other.gameObject.CompareTag("Sphere"))
            {
                // Sphere-tagged colliders whose spawner belongs to IgnoreOwner are ignored
                // entirely.
                if (other.GetComponent<Sphere>().spawner.Owner == IgnoreOwner)
                {
                    return;
                }
            }
            base.OnTriggerEnter2D(other);
        }
    }
}
