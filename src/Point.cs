/*
 * Unit owned by a player index that moves according to a mode: out to its sphere's orbit after
 * spawning, wandering around an orbit center, travelling to a position, attacking an enemy point,
 * or conquering or upgrading a sphere. Each Start_ method sets the mode, which also switches the
 * tail, and issues a move. Update calls OnUpdate at randomized intervals, and its Update_ handlers
 * detect arrival or a lost target and choose the next Start_ method. OnTriggerEnter2D resolves
 * combat and sphere capture, usually ending in Kill, which unregisters the point, releases its
 * spawner slot and destroys it.
 */
using UnityEngine;
using Sylania;

public class Point : Bouncer, IAttackable
{
    public GameObject           DeathParticle;

    public int                  Owner;
    public float                MoveOrbitDistance;

    /// <summary>
    /// Tolerance on the distance from the orbit ring, used to end GoToSphere and GoFarSphere.
    /// </summary>
    public float                MaxDeltaDistance = 0.1f;
    public ObjectSpawner        Spawner;

    public RotableObject        RotationScript;
    public SpriteRenderer       PointRenderer;

    [HideInInspector]
    public Transform PointRendererTransform;

    /// <summary>
    /// True means this point still counts toward Spawner.CurrentPoints; StopParent clears it and
    /// decrements the count once.
    /// </summary>
    protected bool              IsChild = true;
    /// <summary>
    /// When false, a point that has a spawner skips the move out to the orbit in Start.
    /// </summary>
    [HideInInspector]
    public bool                 IsSpawned = true;

    private Sphere              parentSphere;
    private float               spawnDistance;

    /// <summary>
    /// Enemy being chased in Attack mode; when it is null or dead, the attack ends.
    /// </summary>
    protected Point             _enemyPointTarget;
    /// <summary>
    /// Remembered after an attack so that RestorePrevCommand can resume the conquest.
    /// </summary>
    private IAttackable         conquerTarget;

    protected Vector3           OrbitPos;

    private Sphere              _sphereToUpgrade;

    /// <summary>
    /// Collider radius while attacking; it is restored to 1 once the target is lost.
    /// </summary>
    private const float InnerRadius = 0.25f;

    private PointMode _mode;
    public PointMode Mode { get { return _mode; } set { _mode = value; } }

    public int LayerNumber
    {
        get; private set;
    }

    public IAttackable ConquerTarget
    {
        get
        {
            return conquerTarget;
        }

        set
        {
            conquerTarget = value;
        }
    }

    WaitForSeconds _pauseCheckAttack = new WaitForSeconds(0.05f);

    #region UnityEvents
    /// <summary>
    /// ObjectSpawner.InitializePoint calls this right after instantiation, before Start runs, so
    /// Start sees the Spawner and Owner set here.
    /// </summary>
    public void Initialize(int owner, ObjectSpawner spawner, float speedModification, int layer)
    {
        SetLayer(layer);
        Owner                   = owner;
        Spawner                 = spawner;
        AddSpeedModifier(new SpeedModification(speedModification, SpeedModification.ModificationType.Relative, SpeedModification.ManageMode.Managed, -1f));
    }

    protected override void Awake()
    {
        base.Awake();
        // PointRenderer must be assigned before Awake, which reads its transform.
        PointRendererTransform = PointRenderer.transform;
    }

    protected override void Start()
    {
        base.Start();
        UpdateTime = UpdateBaseTime;
        UpdateTimer = 0;
        // A point with a spawner takes its sprite and parent sphere from the spawner's object; a
        // point without one registers itself and goes straight to Move mode.
        if (Spawner)
        {
            SetSprite();
            parentSphere = Spawner.GetComponent<Sphere>();
            if (IsSpawned)
            {
                Start_Spawn();
            }
        }
        else
        {
            IsChild = false;
            GameMaster.Instance.AddPoint(this);
            SetMode(PointMode.Move);
        }
    }
    #endregion

    #region Spawning
    private void Start_Spawn()
    {
        SetMode(PointMode.Spawn);
        // Reach distance is 0.4 while spawning and is tightened to 0.2 when the spawn move ends.
        endReachedDistance = 0.4f;
        spawnDistance = parentSphere.OrbitDistance;
        // Passes true so the spawn move is not blocked by a bounce.
        SendMove(GetRandomPointOnDistance(parentSphere.CachedTransform.position, spawnDistance), true);
    }

    private static Vector3 GetRandomPointOnDistance(Vector3 point, float distance)
    {
        // Picks a point anywhere inside a circle of the given radius around point, leaving z
        // unchanged.
        return point + (Vector3) Random.insideUnitCircle * distance;
    }

    public void Start_KeepOrbit(Vector3 orbitPos = default(Vector3))
    {
        // Each Start_ method begins with this guard: dead points ignore orders, and !gameObject
        // uses Unity's object test to catch a destroyed object.
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        OrbitPos = orbitPos;
        SetMode(PointMode.KeepOrbit);
        if (Spawner)
        {
            RotationScript.CenterPoint = Spawner.transform;
        }

        SlowMove();

        // A zero orbitPos means orbit the parent sphere at its OrbitDistance; any other position,
        // or no parent sphere, uses MoveOrbitDistance around orbitPos. An explicit (0,0,0) counts
        // as zero.
        bool orbitParent = orbitPos == default(Vector3) && parentSphere;
        float distance = orbitParent? parentSphere.OrbitDistance : MoveOrbitDistance;
        // Each offset lies between -distance and distance, so with distance 2 the target falls in
        // a 4 by 4 square around the center, up to about 2.83 from it at the corners.
        float deltaX = Random.value * (distance*2) - distance;
        float deltaY = Random.value * (distance*2) - distance;
        Vector3 center = orbitParent? parentSphere.transform.position : orbitPos;
        Vector3 newPos = new Vector3(center.x + deltaX,
                                      center.y + deltaY,
                                      center.z);
        // A plain SendMove, so while the point is bouncing it does not move.
        SendMove(newPos);
    }

    private void Start_GoToSphere()
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        SetMode(PointMode.GoToSphere);
        SendMove(parentSphere.transform);
        FastMove();
    }
    
    private void Start_GoFarSphere()
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        SetMode(PointMode.GoFarSphere);
        SendMove(GetSphereFarPoint(parentSphere.OrbitDistance));
        FastMove();
    }

    public void Start_Attack(Point p)
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        _enemyPointTarget = p;
        SetMode(PointMode.Attack);
        RotationScript.enabled = false;
        FastMove();
        SendMove(p.CachedTransform, true);
    }

    private void Start_Conquer(IAttackable s)
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        // Leaving for a conquest releases the point's slot in its spawner.
        StopParent();
        SetMode(PointMode.Conquer);
        conquerTarget = s;
        SendMove(s.GetTransform(), true);
        FastMove();
        RotationScript.enabled = false;
    }

    private void Start_Upgrade(Sphere s)
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        _sphereToUpgrade = s;
        StopParent();
        SetMode(PointMode.Upgrade);
        FastMove();
        SendMove(s.CachedTransform, true);
        RotationScript.enabled = false;
    }

    public void Start_Move(Vector3 pos)
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        StopParent();
        SetMode(PointMode.Move);
        FastMove();
        SendMove(pos);
    }

    private Vector3 GetSphereFarPoint(float distance)
    {
        float curDist = GetDistanceToSphere();
        // Traced with curDist 1 and distance 2: the multiplier is 2; a point at (1,0) beside a
        // sphere at (0,0) has direction (-1,0), so (1,0) - (-1,0) = (2,0), which is scaled to
        // (4,0).
        float multiplier = distance / curDist;
        Vector3 direction = parentSphere.transform.position - transform.position;
        return (transform.position - direction) * multiplier;
    }

    /// <summary>
    /// Sets the sprite on this point.
    /// </summary>
    public void SetSprite()
    {
        // The player's points use the color index from UserSettings followed by " Antibody";
        // others use the owner number, so owner 2 looks up the sprite "2".
        string imageNamePrefix;
        if (Owner == Sphere.PlayerIdx)
        {
            imageNamePrefix = UserSettings.Instance.PlayerColorIdx + " Antibody";
        }
        else
        {
            imageNamePrefix = Owner.ToString();
        }

        PointRenderer.sprite = SpritesManager.Instance.GetSprite(imageNamePrefix);
    }

    public override void Update()
    {
        base.Update();
        // UpdateTime is re-rolled between 0.5 and 1 second on every tick, so points make decisions
        // at staggered times; the first tick comes after more than 1 second, as set in Start.
        if(UpdateTimer > UpdateTime)
        {
            UpdateTimer = 0;
            UpdateTime = Random.Range(.5f, 1) * UpdateBaseTime;
            OnUpdate();
        }
        else
        {
            UpdateTimer += Time.deltaTime;
        }

        // The upgrade distance is checked every frame, not only on ticks.
        if(Mode == PointMode.Upgrade)
        {
            CheckUpgradeDistance();
        }
    }

    const float UpdateBaseTime = 1f;
    protected float UpdateTimer;
    protected float UpdateTime;

    protected virtual void OnUpdate()
    {
        switch (Mode)
        {
            case PointMode.Spawn:
                Update_Spawn();
                break;
            case PointMode.Move:
                Update_Move();
                break;
            case PointMode.KeepOrbit:
                Update_KeepOrbit();
                break;
            case PointMode.GoToSphere:
                Update_GoToSphere();
                break;
            case PointMode.GoFarSphere:
                Update_GoFarSphere();
                break;
            case PointMode.Attack:
                Update_Attack();
                break;
            case PointMode.Conquer:
                Update_Conquer();
                break;
            case PointMode.Upgrade:
                Update_Upgrade();
                break;
            default:
                break;
        }
    }

    private void Update_Spawn()
    {
        // Once the spawn move ends, the reach distance is tightened and the point starts orbiting
        // its parent sphere.
        if (!OnMove)
        {
            endReachedDistance = 0.2f;
            Start_KeepOrbit();
        }
    }

    private void Update_Move()
    {
        if (!OnMove)
        {
            // After a Move order arrives, the point keeps wandering around the place it reached.
            Start_KeepOrbit(DestinationPoint);
        }
    }

    private float GetDistanceToSphere()
    {
        return Vector3.Distance(transform.position, RotationScript.CenterPoint.position);
    }

    private float _currentDistanceA;
    private float _needDistanceA;
    private float _deltaA;
    /// <summary>
    /// Positive outside the orbit ring and negative inside: 3 units from the center with
    /// OrbitDistance 2 gives 1. The fields are overwritten on every call.
    /// </summary>
    private float GetDistanceDeltaToSphere()
    {
        _currentDistanceA = Vector3.Distance(transform.position, RotationScript.CenterPoint.position);
        _needDistanceA = parentSphere.OrbitDistance;
        _deltaA = _currentDistanceA - _needDistanceA;
        return _deltaA;
    }

    void CheckUpgradeDistance()
    {
        // A squared distance of 0.1 is about 0.32 units; while the point stays that close in
        // Upgrade mode, AddToUpgrade is called every frame.
        if((_sphereToUpgrade.CachedTransform.position - CachedTransform.position).sqrMagnitude <= 0.1f)
        {
            _sphereToUpgrade.AddToUpgrade(this);
        }
    }

    private void Update_KeepOrbit()
    {
        if (!OnMove)
        {
            // Picks a new random target around the same center each time a move ends, which keeps
            // the point wandering.
            Start_KeepOrbit(OrbitPos);
        }
    }

    private void Update_Attack()
    {
        // Target lost: the radius is restored, then the point resumes its conquest or orbits.
        if (_enemyPointTarget == null || _enemyPointTarget.Mode == PointMode.Dead)
        {
            CachedCollider.radius = 1;
            RestorePrevCommand();
        }
    }

    private void Update_Conquer()
    {
        // Once the target shares this owner, it is adopted as the orbit; the cast requires that
        // target to be a Sphere.
        if (conquerTarget.IsSameOwner(Owner))
        {
            ChangeOrbit((Sphere) conquerTarget);
        }

        // If the move target has gone, the conquest order is issued again.
        if (TargetTransform == null)
        {
            Start_Conquer(conquerTarget);
        }
    }

    /// <summary>
    /// Conquering points have already left their old spawner's count through StopParent, and
    /// nothing here adds them to the new spawner's CurrentPoints.
    /// </summary>
    public void ChangeOrbit(Sphere s)
    {
        parentSphere = s;
        Spawner = s.spawner;
        RotationScript.Distance = s.OrbitDistance;
        Start_KeepOrbit();
    }

    private void Update_Upgrade()
    {
        // Re-sends the move to the sphere whenever the point has stopped, unless move commands are
        // being ignored.
        if (!OnMove && !IgnoreMoveCommands)
        {
            FastMove();
            SendMove(_sphereToUpgrade.CachedTransform, true);
        }
    }

    private void Update_GoToSphere()
    {
        float delta = GetDistanceDeltaToSphere();
        // Ends on stop, when the delta is below MaxDeltaDistance (any position inside the ring
        // qualifies because the delta is then negative), or once the point is within OrbitDistance
        // of the sphere.
        if (!OnMove ||
            delta < MaxDeltaDistance ||
            Vector3.Distance(CachedTransform.position, parentSphere.CachedTransform.position) < parentSphere.OrbitDistance)
        {
            Start_KeepOrbit(); 
        }
    }

    private void Update_GoFarSphere()
    {
        float delta = GetDistanceDeltaToSphere();
        // Mirror of GoToSphere: ends on stop, or once the point is beyond the ring by more than
        // the tolerance or beyond OrbitDistance.
        if (!OnMove ||
            delta > MaxDeltaDistance ||
            Vector3.Distance(transform.position, parentSphere.transform.position) > parentSphere.OrbitDistance)
        {
            Start_KeepOrbit();
        }
    }

    private void RestorePrevCommand()
    {
        // After an attack, a remembered conquest takes priority over orbiting.
        if (conquerTarget != null)
        {
            Start_Conquer(conquerTarget);
            return;
        }
        Start_KeepOrbit();
    }
    #endregion

    #region GameLogic
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        // Slime clouds are ignored entirely.
        if (other.gameObject.CompareTag("SlimeCloud"))
        {
            return;
        }

        Shield sh = other.gameObject.GetComponent<Shield>();
        // An enemy shield or nipper takes the hit and ends the handling; ones with the same owner
        // fall through to the checks below.
        if (sh != null) if (sh.Owner != Owner)
            {
                sh.OnPointHit(this);
                return;
            }

        Nipper nip = other.gameObject.GetComponent<Nipper>();

        if(nip != null) if (nip.Owner != Owner)
            {
                nip.OnPointHit(this);
                return;
            }

        // Bomb and alien hits do not return, so the same collider is still checked against the
        // later tags.
        if (other.gameObject.CompareTag("Bomb"))
        {
            Bomb b = other.gameObject.GetComponent<Bomb>();
            if (b != null)
            {
                b.OnPointHit(this);
            }
        }

        if (other.gameObject.CompareTag("Alien"))
        {
            Alien alien = other.gameObject.GetComponent<Alien>();
            if (alien != null)
            {
                alien.OnPointHit(this);
            }

            var nest = other.gameObject.GetComponent<Nest>();
            if (nest != null)
            {
                nest.OnPointHit(this);
            }
        }

        if (other.gameObject.CompareTag("Point"))
        {
            var pnt = other.gameObject.GetComponent<Point>();
            if(pnt == null)
            {
                return;
            }
            // When not attacking, touching a living enemy point starts an attack and shrinks this
            // point's collider to InnerRadius. When already attacking, touching any enemy point,
            // target or not, kills both.
            if (Mode != PointMode.Attack)
            {
                if (pnt.Owner != Owner && pnt.Mode != PointMode.Dead)
                {
                    Start_Attack(pnt);
                    CachedCollider.radius = InnerRadius;
                }
            }
            else
            {
                if(pnt.Owner != Owner)
                {
                    pnt.Kill(true);
                    Kill(true);
                }
            }
        }

        if (other.gameObject.CompareTag("Sphere"))
        {
            var s = other.gameObject.GetComponent<Sphere>();

            if (s == null)
            {
                return;
            }

            // In Upgrade mode, any sphere that accepts upgrades takes the point, whichever sphere
            // it is.
            if (Mode == PointMode.Upgrade && s.AvailableForUpgrade())
            {
                s.AddToUpgrade(this);
            }
            else
            {
                // Reaching the targeted sphere while conquering: a friendly sphere either takes
                // the point as an upgrade or becomes its new orbit, and an enemy sphere receives
                // it through PutPoint and the point dies. Passing through any other enemy sphere
                // also spends the point on it.
                if (TargetTransform == s.CachedTransform)
                {
                    if (Mode == PointMode.Conquer)
                    {
                        if (Owner == s.Owner)
                        {
                            if (s.AvailableForUpgrade())
                            {
                                s.AddToUpgrade(this);
                            }
                            else
                            {
                                ChangeOrbit(s);
                            }
                        }
                        else
                        {
                            s.PutPoint(this);
                            Kill(true);
                        }
                    }
                }
                else
                {
                    if (Owner != s.Owner)
                    {
                        s.PutPoint(this);
                        Kill(true);
                    }
                }
            }
        }
    }

    public void Attack(IAttackable sphere)
    {
        if (Mode == PointMode.Dead || !gameObject)
        {
            return;
        }
        Start_Conquer(sphere);
    }

    /// <summary>
    /// The IsChild test makes this safe to repeat, so the spawner count drops at most once per
    /// point; while IsChild is true, Spawner must be set.
    /// </summary>
    public void StopParent()
    {
        if (IsChild)
        {
            IsChild = false;
            Spawner.CurrentPoints--;
        }
    }

    public void Kill(bool battle = true)
    {
        // Returning when already dead keeps a second Kill from unregistering or sounding again.
        if (Mode == PointMode.Dead)
        {
            return;
        }

        GameMaster.Instance.RemovePoint(this);
        
        SetMode(PointMode.Dead);
        StopParent();

        // Unity destroys the object at the end of the frame, so transform.position is still
        // readable below; the sound plays whether or not the death was in battle.
        Destroy(gameObject);
        if (battle)
        {
            Instantiate(DeathParticle, transform.position, Quaternion.identity);
        }

        SoundPlayer.Instance.Play("battle");
    }

    public void SetMode(PointMode newMode)
    {
        _mode = newMode;
        // The tail shows only in Attack, Conquer, Move and Upgrade modes.
        if (Mode == PointMode.Attack || Mode == PointMode.Conquer || Mode == PointMode.Move || Mode == PointMode.Upgrade)
        {
            SetTailActive(true);
        }
        else
        {
            SetTailActive(false);
        }
    }

    public void UpgradeSphere(Sphere s)
    {
        Start_Upgrade(s);
    }

    public void SetLayer(int layerNumber)
    {
        LayerNumber = layerNumber;
        // Sets the GameObject's layer as well as storing the number.
        gameObject.layer = layerNumber;
    }

    public Transform GetTransform()
    {
        return CachedTransform;
    }

    public bool IsSameOwner(int id)
    {
        return Owner == id;
    }

    /// <summary>
    /// Any damage kills the point; dmg and checkConnections are not used.
    /// </summary>
    public void ApplyDamage(float dmg, bool checkConnections = true)
    {
        Kill(true);
    }
    #endregion
}
