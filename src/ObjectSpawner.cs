/*
 * Spawns Point objects for one owner on a timer, up to a cap. Update does nothing for owner 0,
 * while CurrentPoints is at MaxPoints, or when GameMaster reports the owner's limit. Otherwise it
 * spawns the prespawned batch once, then one point each time the timer passes SpawnTime. Spawn
 * instantiates Obj, and InitializePoint configures the point, registers it, counts it and
 * dispatches OnPointSpawnedSignal; Point.StopParent lowers the count again. Owners other than the
 * player get a shorter spawn time and a higher cap than the stored defaults.
 */
using strange.extensions.signal.impl;
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public float SpawnTime
    {
        get
        {
            // Owners other than the player spawn 20% faster when no sphere is assigned or its
            // level is 3 or more, so a 2-second default becomes 1.6; every other case uses the
            // default.
            if (Owner != Sphere.PlayerIdx)
            {
                if (Sphere == null || Sphere.Level >= 3)
                {
                    return _defaultSpawnTime * 0.8f;
                }
            }

            return _defaultSpawnTime;
        }

        set
        {
            _defaultSpawnTime = value;
        }
    }

    public int MaxPoints
    {
        get
        {
            if (Owner != Sphere.PlayerIdx)
            {
                // The cap for owners other than the player is 1.2 times the default, truncated: 10
                // becomes 12, and 7 becomes 8 (from 8.4).
                return (int)(_defaultMaxPoints * 1.2);
            }

            return _defaultMaxPoints;
        }

        set
        {
            _defaultMaxPoints = value;
        }
    }

    /// <summary>
    /// Level-based cap: for owners other than the player the multiplier is 1.2 at level 1 or below
    /// and 1.1 above, so a default of 10 gives 12 at level 1 and 11 at level 2.
    /// </summary>
    public int GetMaxPoints(int level)
    {
        if (Owner == Sphere.PlayerIdx)
        {
            return _defaultMaxPoints;
        }
        float multiplier = 1.1f;
        if (level <= 1)
        {
            multiplier = 1.2f;
        }
        return (int)(_defaultMaxPoints * multiplier);
    }

    [SerializeField]
    public LayerMask        Layer;
    [SerializeField]
    public int              Owner;
    public GameObject       Obj;
    [HideInInspector]
    public float            PointsSpeedModification;

    /// <summary>
    /// Counts up in seconds since the last timed spawn.
    /// </summary>
    private float spawnTimer = 0;
    private float _defaultSpawnTime;

    [HideInInspector]
    public Sphere Sphere;

    private int _defaultMaxPoints;
    public int CurrentPoints = 0;
    public int TrailMod; // after each X point colorfull trail begins
    [SerializeField]
    protected int PrespwanedAmount;
    private int withoutTrails = 0;
    private bool _prespawnedSpawned;
    public Signal<Point> OnPointSpawnedSignal = new Signal<Point>();

    private int _layerNumber;
    #region UnityEvents

    private void Start()
    {
        withoutTrails = TrailMod;
        SetSpawnLayer(Layer.value);
    }

    public void SetSpawnLayer(int layerMask)
    {
        // Points receive one less than this layer number in InitializePoint.
        _layerNumber = Utils.GetLayerNumber(layerMask);
        Layer.value = layerMask;
    }

    // Update is called once per frame
    void Update ()
    {
		// Owner 0 never spawns here, whatever its cap.
		if(CurrentPoints >= MaxPoints || Owner == 0 || GameMaster.Instance.IsLimitReached(Owner))
        {
            return;
        }

        // The batch runs only once, on the first frame that passes the checks above, and calls
        // Spawn PrespwanedAmount times without checking MaxPoints between calls.
        if (!_prespawnedSpawned && PrespwanedAmount > 0)
        {
            _prespawnedSpawned = true;
            for(int i = 0;i<PrespwanedAmount;++i)
            {
                Spawn();
            }
        }

        // Because the timer resets to 0 only after a spawn, the interval is a little over
        // SpawnTime and at most one timed spawn happens per frame.
        if (spawnTimer > SpawnTime) // Spawn Check
        {
            Spawn();
            spawnTimer = 0;
        }
        else
        {
            spawnTimer += Time.deltaTime;
        }
    }

    #endregion

    #region instanstiate
    public void Spawn()
    {
        GameObject go = Instantiate(Obj, transform.position, Quaternion.identity);
        Point newPoint = go.GetComponent<Point>();

        // An object without a Point component stays in the scene but is not initialized or
        // counted.
        if(newPoint == null)
        {
            return;
        }

        InitializePoint(newPoint);

        // withoutTrails starts at TrailMod and cycles: with TrailMod 3 it goes 3, 0, 1, 2, 3, 0.
        if (withoutTrails >= TrailMod)
        {
            withoutTrails = 0;
        }
        else withoutTrails++;
        
    }

    public void InitializePoint(Point p)
    {
        p.Initialize(Owner, this, PointsSpeedModification, _layerNumber - 1);
        GameMaster.Instance.AddPoint(p);
        // This count is what Update compares with MaxPoints.
        ++CurrentPoints;
        OnPointSpawnedSignal.Dispatch(p);
    }
    #endregion
}
