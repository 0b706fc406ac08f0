/*
 * Scene element that blocks ordinary movement while a bounce is active and drives an optional
 * particle tail. BounceDirected pushes the object along a normal through the bypassing path of
 * SendMove, then sets IsBouncing. After that, plain SendMove calls return without moving until the
 * object leaves a collider tagged "Obstacle" or Stop runs. Every accepted move starts the tail and
 * Stop halts it. IsTailAvailable is static and shared by every instance; it is applied in Awake
 * and again whenever AdjustTailAvailable is called.
 */
using UnityEngine;

public class Bouncer : SceneElementBase
{
    public ParticleSystem Tail;
    /// <summary>
    /// Static, so one switch covers every Bouncer; existing instances keep their current tail state
    /// until AdjustTailAvailable runs on them.
    /// </summary>
    public static bool IsTailAvailable = true;
    protected bool IsBouncing;

    protected override void Awake()
    {
        base.Awake();
        AdjustTailAvailable();
    }
    
    public void AdjustTailAvailable() //saved performance mod
    {
        if (Tail)
        {
            Tail.gameObject.SetActive(IsTailAvailable);
        }
    }

    /// <summary>
    /// Returns 1 when there is no cached collider, otherwise the collider's radius.
    /// </summary>
    protected virtual float GetBounceDistance()
    {
        if (!CachedCollider)
        {
            return 1;
        }
        return CachedCollider.radius;
    }

    protected void SetTailActive(bool isActive)
    {
        if (!Tail)
            return;

        // Rewinds the tail only when it is being switched on from a stopped state, so a tail that
        // is already playing is not restarted.
        if (!Tail.isPlaying & isActive) Tail.time = 0;

        if (!isActive) Tail.Stop();
        else Tail.Play();
    }

    /// <summary>
    /// The bounce move ignores the bounce guard, so a bounce still running is replaced; IsBouncing is
    /// set after moving, so later plain SendMove calls are blocked.
    /// </summary>
    public virtual void BounceDirected(Vector3 normal, float distance = 1)
    {
        Vector3 bouncePosition = CachedTransform.position + normal * distance;
        SendMove(bouncePosition, true);
        IsBouncing = true;
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        // Only leaving an obstacle ends the bounce; leaving any other trigger keeps IsBouncing
        // set.
        if(other.tag == "Obstacle")
        {
            IsBouncing = false;
        }
    }

    public override void Stop()
    {
        base.Stop();
        SetTailActive(false);
        IsBouncing = false;
    }

    public override void SendMove(Vector3 destination, bool ignoreBouncing = false)
    {
        // While bouncing, ordinary move requests are dropped; passing ignoreBouncing true
        // overrides the guard and clears the flag.
        if (IsBouncing && !ignoreBouncing)
        { 
            return;
        }

        if (ignoreBouncing)
        {
            IsBouncing = false;
        }
        SetTailActive(true);
        // The base always receives false because the bounce decision has already been made here.
        base.SendMove(destination, false);
    }

    public override void SendMove(Transform destination, bool ignoreBouncing = false)
    {
        if (IsBouncing && !ignoreBouncing)
        {
            return;
        }

        if (ignoreBouncing)
        {
            IsBouncing = false;
        }

        SetTailActive(true);
        base.SendMove(destination, false);
    }

    /// <summary>
    /// Skips the bounce guard and the tail handling, so it moves even while bouncing and leaves
    /// IsBouncing unchanged.
    /// </summary>
    public void SendMoveNow(Transform destination)
    {
        base.SendMove(destination, false);
    }
}
