/*
 * Leader that creates or gathers InfidelPoint children and fans each move order out to them. Start
 * can instantiate GeneratePoints copies at random spots within GenerationRadius of this object. It
 * then reparents every gathered point to this object's own parent, so the points move
 * independently of the leader. SendMove moves the leader itself, then starts a coroutine that
 * sends each living point to a randomly offset copy of the destination.
 */
using System.Collections;
using UnityEngine;

public class InfidelMaster: SceneElementBase
{
    [SerializeField]
    protected InfidelPoint PointToSpawn;
    protected Vector2 Spread = new Vector2(5,5);

    public int GeneratePoints;
    public float GenerationRadius;
    private InfidelPoint[] _points;

    protected InfidelPoint[] Points
    {
        get
        {
            // Cached on first read, which in Start happens after generation and before
            // reparenting; later reads return that same set even though the points are no longer
            // children.
            return _points ?? (_points = GetComponentsInChildren<InfidelPoint>());
        }
    }

    protected override void Start()
    {
        base.Start();
        var parent = transform.parent;
        if (GeneratePoints > 0)
        {
            for (int i = 0; i < GeneratePoints; ++i)
            {
                InfidelPoint pnt = Instantiate(PointToSpawn);
                pnt.CachedTransform.parent = CachedTransform;
                pnt.CachedTransform.localPosition = GenerationRadius * Random.insideUnitCircle;
            }
        }

        foreach (var p in Points)
        {
            // Moving the points out from under the leader keeps the leader's own movement from
            // carrying them along.
            p.transform.parent = parent;
        }
    }

    public void FixedUpdate()
    {
        Move();
    }

    public override void SendMove(Vector3 destination, bool ignoreBouncing = false)
    {
        // Passes true so the leader's move bypasses the bounce guard.
        base.SendMove(destination, true);
        StartCoroutine(RoutineSendMove(destination));
    }

    private IEnumerator RoutineSendMove(Vector3 destination)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        foreach (var p in Points)
        {
            if (p.Mode == PointMode.Dead)
            {
                continue;
            }

            p.SendMove(ApplySpread(destination), true);
            // Waits for the end of the frame after each order, so the points start one per frame;
            // dead points are skipped without a wait.
            yield return wait;
        }
    }

    /// <summary>
    /// Offsets x and y independently; for example, Spread (5,5) and destination (10,0) give x
    /// between 5 and 15 and y between -5 and 5, with z unchanged.
    /// </summary>
    private Vector3 ApplySpread(Vector3 destination)
    {
        destination.x += Random.Range(-Spread.x, Spread.x);
        destination.y += Random.Range(-Spread.y, Spread.y);
        return destination;
    }
}
