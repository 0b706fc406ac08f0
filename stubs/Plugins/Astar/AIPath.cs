// Plain stand-in for the A* Pathfinding Project's AIPath, in the game's version that derives from
// the game's BaseObject. It steers straight: SearchPath takes the target's position (the target
// transform's, else TargetPosition) as the path's end; TrySearchPath searches again once repathRate
// seconds have passed; CalculateVelocity points targetPoint / targetDirection at that end and calls
// OnTargetReached once per path when within endReachedDistance. Update (when the subclass keeps it)
// moves the transform by that velocity.
using UnityEngine;

public class AIPath : BaseObject
{
    /// <summary>Transform followed; re-read at each path search.</summary>
    public Transform target;

    public bool canMove = true;

    /// <summary>Units per second.</summary>
    public float speed = 3f;

    public float endReachedDistance = 0.2f;

    /// <summary>Seconds between path searches while a target is followed.</summary>
    public float repathRate = 0.5f;

    /// <summary>The point steered at, from the last CalculateVelocity.</summary>
    protected Vector3 targetPoint;

    /// <summary>From the feet to targetPoint, flat (z = 0), from the last CalculateVelocity.</summary>
    protected Vector3 targetDirection;

    private float _lastRepath = float.NegativeInfinity;
    private bool _hasPath;
    private bool _targetReached;

    /// <summary>The end of the current path; setting it does not search again.</summary>
    public Vector3 TargetPosition { get; set; }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        _lastRepath = float.NegativeInfinity;
    }

    public virtual void OnDisable()
    {
        _hasPath = false;
    }

    public virtual void Update()
    {
        if (!canMove)
        {
            return;
        }
        Vector3 velocity = CalculateVelocity(GetFeetPosition());
        CachedTransform.position += velocity * Time.deltaTime;
    }

    /// <summary>Straight path from here to the target; a new path is not reached yet.</summary>
    public virtual void SearchPath()
    {
        _lastRepath = Time.time;
        if (target != null)
        {
            TargetPosition = target.position;
        }
        _hasPath = true;
        _targetReached = false;
    }

    /// <summary>
    /// Searches again when repathRate seconds have passed since the last search. Returns the
    /// seconds until the next search is due.
    /// </summary>
    public float TrySearchPath()
    {
        float sinceLast = Time.time - _lastRepath;
        if (sinceLast >= repathRate)
        {
            SearchPath();
            return repathRate;
        }
        return repathRate - sinceLast;
    }

    public virtual Vector3 GetFeetPosition()
    {
        return CachedTransform.position;
    }

    /// <summary>
    /// The straight direction to the path's end times speed, or zero without a path or once the end
    /// is reached.
    /// </summary>
    protected Vector3 CalculateVelocity(Vector3 currentPosition)
    {
        if (!_hasPath)
        {
            targetPoint = currentPosition;
            targetDirection = Vector3.zero;
            return Vector3.zero;
        }

        targetPoint = TargetPosition;
        targetDirection = targetPoint - currentPosition;
        targetDirection.z = 0f;

        if (targetDirection.magnitude <= endReachedDistance)
        {
            if (!_targetReached)
            {
                _targetReached = true;
                OnTargetReached();
            }
            return Vector3.zero;
        }
        return targetDirection.normalized * speed;
    }

    /// <summary>Called once when a path's end comes within endReachedDistance.</summary>
    public virtual void OnTargetReached()
    {
    }
}
