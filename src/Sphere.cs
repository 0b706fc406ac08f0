/*
 * Models a capturable, upgradable sphere whose owner is held by its spawner. Points delivered
 * through PutPoint either damage an owned sphere or build a conqueror tally on a neutral one until
 * it changes owner. Level drives all stats through SetStats: spawner limits, HP, rune bonuses,
 * orbit, mass and jelly scale. Upgrade and Downgrade start a shrink-then-grow animation that
 * Update advances through sizeMode, ending in UpgradeComplete. Static flags shared by every sphere
 * are seeded from achievement state in Start and changed by conquest, upgrade and damage events,
 * while signals report owner, stat and upgrade changes.
 */
using System.Collections;
using System.Collections.Generic;
using Sylania;
using Pathfinding;
using strange.extensions.signal.impl;
using UnityEngine;

public class Sphere : Bouncer, IAttackable
{
    #region static
    /// <summary>
    /// Seconds after LastAttackTime during which IsUnderAttack is true; regeneration waits until
    /// this has passed.
    /// </summary>
    protected static readonly float AttackThreshold = 6.0f;
    /// <summary>
    /// Seconds between regeneration ticks; RegenerationThreshold doubles it for neutral spheres.
    /// </summary>
    private static readonly float _regenerationThreshold = 0.2f;
    /// <summary>
    /// Owner indices compared against spawner.Owner to classify a sphere as player, neutral or AI.
    /// </summary>
    public static int PlayerIdx = 1;
    public static int NeutralIdx = 0;
    public static readonly float SelectedAlpha = .7f;
    public static readonly float NormalAlpha = .4f;
    /// <summary>
    /// These four statics are shared by all spheres, reseeded in every Start outside the main menu,
    /// and updated by ChangeOwner, Upgrade and PutPoint.
    /// </summary>
    public static bool IsSphereLost = true;
    public static bool PlayerUpgraded = true;
    public static bool IsSingleOrganism = false;
    public static bool IsTouchedByEnemy = true;
    /// <summary>
    /// Local scale the transform is snapped to when the grow phase begins in StartSizeUp.
    /// </summary>
    private static readonly Vector3 SizedUpScale = new Vector3(.5f, .5f, .5f);
    #endregion
    
    /// <summary>
    /// Expander.Speed is multiplied by this in StartSizeDown and divided by it in StartSizeUp.
    /// </summary>
    public float UpgradeSpeedUp = 3f;
    public Mutation MutationType;
    public LayerMask ChildMask;

	public int MaxLevel = 3;
	public ParticleSystem DegradeEffect;
	public UpgradeVisualiser Upgrader;
	public HPBar HPBar;
	public ObjectSpawner spawner;
    /// <summary>
    /// Indexes _jellyScales, _massMultipliers, _colliderMultipliers and GameSettings.SpheresHp, so
    /// those need entries for every level up to MaxLevel.
    /// </summary>
    public int Level;
	public float Hp;
    public float MaxHP;
	/// <summary>
	/// Tally of the owner currently conquering a neutral sphere.
	/// </summary>
	public ConquerorData Conqueror = new ConquerorData();	
    public UnityJellySprite JellySprite;
    public SpriteRenderer BackRenderer;
    public SpriteRenderer SphereRenderer;
    public SpriteRenderer GlowRenderer;
    public Expander Expander;
    /// <summary>
    /// State of the resize animation that Update advances: None, SizeDown, then SizeUp.
    /// </summary>
    public SizeMode sizeMode;
    public float OrbitDistance;
    public float OrbitChange;
    /// <summary>
    /// Counts down by one per point in AddToUpgrade; SetStats refills it from GameSettings, less
    /// any Upgrade rune bonus.
    /// </summary>
    public float PointsToUpgrade;
    [SerializeField] protected CircleCollider2D ColliderForWalls;
    private Vector3 spritesScale;
    public Signal<Sphere> OnUpgradeSignal = new Signal<Sphere>();
    public Signal<Sphere> OnStatsChangedSignal = new Signal<Sphere>();
    public Signal<Sphere> OnSphereContactSignal = new Signal<Sphere>();
    public Signal<OwnerData> OwnerChangedSignal = new Signal<OwnerData>();
    /// <summary>
    /// Dispatched when a point hits a non-neutral sphere, just before it takes one damage.
    /// </summary>
    public Signal DamagedByPointSignal = new Signal();
    
    [Header("Селекторы по уровням грейда")]
    [SerializeField] private GameObject[] _selectorsByLevel;
    
    [Header("Скейлы для Jelly по уровням апгрейда")] 
    [SerializeField] private JellyScales[] _jellyScales;
    
    [Header("Множители для массы по уровням апгрейда")] 
    [SerializeField] private float[] _massMultipliers;
    
    [Header("Множители для коллайдера по уровням апгрейда")] 
    [SerializeField] private float[] _colliderMultipliers;
    
    private BreathScript _sphereBreath;
	private BreathScript _backBreath;
	private GameObject _currentSelector;
    private float _defaultSpeed;
    private float _defaultMass;
    /// <summary>
    /// Countdown for CheckColliderUpdate; reset to ColliderUpdateDuration each time that method
    /// resizes the collider.
    /// </summary>
    private float _colliderUpdateTimer;
    private float _regenerationTimer;
    private const float ColliderUpdateDuration = 5f;
	protected int ConquerorPointsAmount;
	/// <summary>
	/// Target stored by Move(Vector3) so Stop can resend it if the sphere was bouncing.
	/// </summary>
	protected Vector3? TargetPointToRestore;
	private bool _inCollision;
	protected float LastAttackTime;
	protected Vector3 InitialPosition;
	/// <summary>
	/// Overflow damage past zero HP. Example: Hp 3 hit by 5 leaves Hp -2, so 2 is stored here;
	/// SetStats applies it to the refreshed HP and UpgradeComplete clears it.
	/// </summary>
	private int _damageLeft;
	/// <summary>
	/// Transform scale captured in Start before any boss scaling; GetDefaultScale builds on it.
	/// </summary>
	private Vector3 _defaultScale;
	/// <summary>
	/// Rigidbody mass at Start; ReinitalizeRunes restores it before applying owner-specific values.
	/// </summary>
	private float _authoredMass;
	/// <summary>
	/// Remembers the relative speed modifier added last so ReinitalizeRunes can remove it before
	/// adding a new one.
	/// </summary>
	private bool _speedRunesInitialized;
	private float _speedRunesBonus;
	private OrganismSkillsContainer _organismSkillsContainer;
    
    public bool UpgradeDbg;
    public bool ApplyDamageDbg;
    /// <summary>
    /// Radius drawn as the red gizmo in OnDrawGizmos.
    /// </summary>
    [HideInInspector] public float RadiusDefenseSelf;

    /// <summary>
    /// Per-level mesh and rigidbody scales that SetJellyByLevel passes to
    /// JellySprite.SetTransformScale.
    /// </summary>
    [System.Serializable] public class JellyScales
    {
        public float ScaleMesh;
        public float ScaleRigidbodies;
    }

    [System.Serializable]
    public class ConquerorData
    {
        public int Idx;
        public int PointsAmount;

        /// <summary>
        /// When the tally is zero, the incoming point's owner becomes the conqueror; matching
        /// owners add one and others subtract one. Example: Idx 2 with 1 point, then an owner-3
        /// point gives 0, and a second owner-3 point makes Idx 3 with 1. The count cannot drop
        /// below zero through this method.
        /// </summary>
        public void PutPoint(Point p)
        {
			if (PointsAmount == 0)	Idx = p.Owner;

			if(p.Owner == Idx) 		PointsAmount++;
			else					PointsAmount--;
		}

		/// <summary>
		/// Sphere.PutPoint passes MaxHP, so a neutral sphere falls once net points reach its
		/// maximum HP.
		/// </summary>
		public bool IsConquered(float hp)
		{
			return hp <= PointsAmount;
		}

		public void Reset()
		{
			Idx = 0;
			PointsAmount = 0;
		}
	}

    #region normal level flow

    /// <summary>
    /// Neutral spheres regenerate at half speed: one tick per 0.4 s instead of 0.2 s.
    /// </summary>
    protected float RegenerationThreshold =>
        IsNetrualSphere() ? _regenerationThreshold * 2f : _regenerationThreshold;

    /// <summary>
    /// A neutral sphere counts as damaged while any conqueror points remain; an owned one while Hp
    /// differs from MaxHP.
    /// </summary>
    public bool IsDamaged => 
        IsNetrualSphere() ? Conqueror.PointsAmount > 0 : Hp != MaxHP;
    public bool IsUnderAttack => Time.time - LastAttackTime < AttackThreshold;
	/// <summary>
	/// Yields -2 when no spawner is assigned.
	/// </summary>
	public int Owner => spawner ? spawner.Owner : -2;
    
    protected override void Start()
    {
        // The order below matters: mass is captured before SetStats so ReinitalizeRunes can
        // restore it, and the sprite and stats are set before the sprite and transform scales are
        // captured.
        base.Start();
        
    	_organismSkillsContainer = GetComponent<OrganismSkillsContainer>();
        SetDynamicPhysics();
        // Captured after SetDynamicPhysics and before SetStats, which restores this value for
        // non-player spheres.
        _authoredMass = CachedRigidbody.mass;

        //Avoiding sphere slowing down on players interaction (manually setting movement physics)
        CachedRigidbody.interpolation = RigidbodyInterpolation2D.None;
        
        InitializeMutation();

        if (Upgrader)
        {
            OwnerChangedSignal.AddListener(Upgrader.OnOwnerChanged);
        }

        OwnerChangedSignal.AddListener(InitDefaultSelection);

        // Old and new owner are the same here, so listeners such as the upgrader and glow set
        // themselves up for the current owner.
        OwnerChangedSignal.Dispatch(new OwnerData(spawner.Owner, spawner.Owner));
        
		InitialPosition = CachedTransform.position;
        SetSprite();
        SetStats();
        // UpdateScale later returns the sprites to this scale, undoing changes from breathing.
        spritesScale = SphereRenderer.transform.localScale;
        
        _defaultScale = CachedTransform.localScale;
        // Boss owners (6 through 10) get the extra BossSphereScale factor from GetDefaultScale.
        CachedTransform.localScale = GetDefaultScale() * _defaultScale;
        
        _sphereBreath = SphereRenderer.GetComponent<BreathScript>();
        _backBreath = BackRenderer.GetComponent<BreathScript>();
        
        // Radius depends on the sprite scale captured above and on the level multiplier.
        ResizeCollider();
		spawner.Sphere = this;
		
		if (Utils.IsMainMenu())
			return;

		// Only IsSingleOrganism is seeded inverted; the other three flags take the achievement
		// state directly.
		IsSphereLost = SteamWrapper.IsAchieved(SteamWrapper.Achievement.Strategist);
		PlayerUpgraded = SteamWrapper.IsAchieved(SteamWrapper.Achievement.Ascetic);
		IsSingleOrganism = !SteamWrapper.IsAchieved(SteamWrapper.Achievement.Lone_warrior);
		IsTouchedByEnemy = SteamWrapper.IsAchieved(SteamWrapper.Achievement.Untouchable);
		
		if (ColliderForWalls)
			ColliderForWalls.gameObject.layer = Utils.GetLayerNumber(ChildMask.value) - 1;
    }

    /// <summary>
    /// Adds at most one mutation component, chosen by MutationType, and only when the DLC is owned
    /// and this is not the main menu.
    /// </summary>
    private void InitializeMutation()
    {
        if(!SteamWrapper.IsMutationDlcPurchased() || Utils.IsMainMenu())
            return;
        
        switch(MutationType)
        {
            case Mutation.None:
                return;
            case Mutation.Bomb:
                gameObject.AddComponent<MutationBomb>();
                return;
            case Mutation.Armor:
                gameObject.AddComponent<MutationArmor>();
                return;
            case Mutation.OrganismSpeed:
                gameObject.AddComponent<MutationOrganismSpeed>();
                return;
            case Mutation.AntibodiesSpeed:
                gameObject.AddComponent<MutationAntibodiesSpeed>();
                return;
        }
    }

    /// <summary>
    /// Player spheres start dim (NormalAlpha) and brighten on Select; AI spheres stay at
    /// SelectedAlpha; neutral glow is left as it is.
    /// </summary>
    private void InitDefaultSelection(OwnerData data)
    {
        if (IsPlayerSphere())
        {
            SetGlowAlpha(NormalAlpha);
            return;
        }
        
        if(!IsNetrualSphere())
            SetGlowAlpha(SelectedAlpha);
    }

    private void SetGlowAlpha(float a)
    {
        var col = GlowRenderer.color;
        col.a = a;
        GlowRenderer.color = col; 
    }

    public override void Update()
    {
        base.Update();

        // The debug toggles reset themselves, so each inspector tick fires once.
        if(UpgradeDbg)
        {
            UpgradeDbg = false;
            Upgrade();
        }

        if (ApplyDamageDbg)
        {
            ApplyDamageDbg = false;
            ApplyDamage(10, true);
        }

        // Runs the resize state machine. With no resize active, breathing is restarted if it was
        // stopped. When the shrink's Expander is no longer enabled, the grow begins. When the
        // grow's Expander is no longer enabled, the upgrade completes.
        if(sizeMode == SizeMode.None)
        {
            if (_sphereBreath != null && !_sphereBreath.enabled)
            {
                _sphereBreath.enabled = true;
                _sphereBreath.StartItUp();
            }

            if (_backBreath != null && !_backBreath.enabled)
            {
                _backBreath.enabled = true;
                _backBreath.StartItUp();
            }
        }
        else if(sizeMode == SizeMode.SizeDown && !Expander.enabled)
        {
            StartSizeUp();
        }
        else if(sizeMode == SizeMode.SizeUp && !Expander.enabled)
        {
            UpgradeComplete();
        }

		// Healing starts only after AttackThreshold seconds pass with no damage.
		if (IsDamaged && !IsUnderAttack)
			Regenerate();
		
		// InitialPosition follows the sphere except while _inCollision is set.
		if (!_inCollision)
			InitialPosition = CachedTransform.position;
    }

    /// <summary>
    /// Keeps the jelly mesh's central point on the sphere's transform every physics step.
    /// </summary>
    private void FixedUpdate()
    {
        if(JellySprite != null && JellySprite.CentralPoint != null)
        {
            JellySprite.CentralPoint.transform.position = CachedTransform.position;
            JellySprite.CentralPoint.transform.rotation = CachedTransform.rotation;
        }
    }

    #endregion

	protected void Regenerate()
	{
		// Each tick restores one unit: a neutral sphere loses one conqueror point, an owned one
		// gains 1 HP up to MaxHP. Example: MaxHP 20 and Hp 17 take three ticks (0.6 s), then the
		// bar hides.
		_regenerationTimer += Time.deltaTime;
		
		if (_regenerationTimer < RegenerationThreshold)
			return;
		
		_regenerationTimer = 0;
			
		if (IsNetrualSphere())
		{
			Conqueror.PointsAmount--;
			
			UpdateHpProgress();

			if (Conqueror.PointsAmount > 0)
				return;
		}
		else
		{
			Hp = Mathf.Min(Hp + 1, MaxHP);
			
			UpdateHpProgress();
			
			if (Hp < MaxHP)
				return;
		}

		HPBar.Hide();
	}
	
	private void CheckColliderUpdate()
	{
		_colliderUpdateTimer -= Time.deltaTime;
		
		if (_colliderUpdateTimer > 0)
			return;

		_colliderUpdateTimer = ColliderUpdateDuration;
		ResizeCollider();
	}

	/// <summary>
	/// Radius is the sprite's half-width times the renderer's x scale times the level multiplier.
	/// Example: extents 1, scale 2 and multiplier 1.2 give 2.4.
	/// </summary>
	public void ResizeCollider()
	{
	    if (Utils.IsMainMenu()) return;
	    
		var r = SphereRenderer.sprite.bounds.extents.x * SphereRenderer.transform.localScale.x;
		r *= _colliderMultipliers[Level];
		CachedCollider.radius = r;

		// Dividing by the wall collider's own x scale offsets that transform's scaling of the
		// radius.
		if(ColliderForWalls)
			ColliderForWalls.radius = r / ColliderForWalls.transform.localScale.x;
	    else
		    Debug.LogErrorFormat("ColliderForWalls not found for sphere {0} at level {1}", name, Application.loadedLevelName);
	}
	
    private void OnCollisionEnter2D(Collision2D col)
    {
	    // Reports contact with another sphere. Untrapped non-player spheres also clear OnMove on
	    // any collision.
	    if (col.gameObject.CompareTag("Sphere"))
		    OnSphereContactSignal.Dispatch(col.gameObject.GetComponent<Sphere>());
	    if (InTrap) return;
	    if (!this.IsPlayerSphere())
		    OnMove = false;
    }

    /// <summary>
    /// Returns a fraction of the collider radius: half at levels 0 and 1, a quarter at level 2, and
    /// the full radius at any other level.
    /// </summary>
    protected override float GetBounceDistance()
    {
		var multiplier = 1f;
		
		switch (Level)
		{
			case 0:
			case 1:
				multiplier = .5f;
				break;
				
			case 2:
				multiplier = .25f;
				break;
		}

		return CachedCollider.radius * multiplier;
    }

    public override void Move()
    {
		// Trapped spheres switch to kinematic movement instead of the Bouncer path.
		if (InTrap)
		{
			MoveKinematicPhysics();
			return;
		}

		base.Move();
    }

    /// <summary>
    /// Empty override, so directed bounces have no effect on spheres.
    /// </summary>
    public override void BounceDirected(Vector3 normal, float distance = 1)
    {
    }
    
	private void SetStats()
	{
		// Levels without an entry in GameSettings.Upgrades are skipped entirely.
		if (Level >= GameSettings.Upgrades.Length)
			return;
		
		PointsToUpgrade = GameSettings.GetPointsForUpgrade(spawner.Owner, Level);
		
		// Only levels 1 to 3 change the spawner; at level 0 it keeps its current limits.
		switch (Level)
		{
			case 1:
				var component = this.GetComponent<RotableObject>();
				
				if (component != null)
					component.enabled = false;
				
				spawner.MaxPoints = 30;
				spawner.SpawnTime = 1f;
				break;
				
			case 2:
				spawner.MaxPoints = 40;
				spawner.SpawnTime = .5f;
				break;
				
			case 3:
				spawner.MaxPoints = 50;
				spawner.SpawnTime = .33f;
				break;
		}
		
		ChangeSelector();
		
		// Example: if SpheresHp[2] is 30 and BossHpBoost is 2, a boss gets 60. This must run
		// before ReinitalizeRunes, which adds armor on top.
		Hp = MaxHP = IsBoss() ? GameSettings.SpheresHp[Level] * GameSettings.BossHpBoost : GameSettings.SpheresHp[Level];
        
		if(Utils.IsHardDifficulty && IsAiSphere())
            spawner.SpawnTime *= .8f;

		ReinitalizeRunes();

		// Example: OrbitChange 1.5 gives an orbit of 4.5 at level 2.
		OrbitDistance = OrbitChange * (Level + 1);
		
		if (HPBar)
		{
			Upgrader.SetLevel(Level);
			HPBar.SetLevel(Level);
			InitHpBarProgress();
			HPBar.SetOwner(spawner.Owner);
		}

		// Applies any overflow damage from a downgrade to the new level's HP.
		if (_damageLeft > 0)
			ApplyDamage(_damageLeft, true);

		OnStatsChangedSignal.Dispatch(this);
		
        // Must follow ReinitalizeRunes, which sets the _defaultMass scaled here.
        SetMassByLevel(Level);
        StartCoroutine(SetJellyByLevel(Level));
	}

	private void ChangeSelector()
	{
		// Swaps the visible selector only while one is shown, meaning the sphere is selected;
		// otherwise it just records the selector for the new level.
		if (_selectorsByLevel == null || _selectorsByLevel.Length == 0)
			return;
		
		if (_currentSelector != null && _currentSelector.activeSelf)
		{
			_currentSelector.SetActive(false);
			_currentSelector = _selectorsByLevel[Level];
			_currentSelector.SetActive(true);
		}
		else
		{
			_currentSelector = _selectorsByLevel[Level];
		}
	}

	private void SetMassByLevel(int level)
    {
        // Example: _defaultMass 2 with multiplier 1.5 gives mass 3.
        CachedRigidbody.mass = _defaultMass * _massMultipliers[level];
    }
	
    private IEnumerator SetJellyByLevel(int level)
    {
        // Builds the shell sprite name from owner and Level; a missing sprite leaves the jelly
        // unchanged.
        string spriteName = string.Empty;

        var playerColor = UserSettings.Instance.PlayerColorIdx;
        
        if (spawner.Owner == Sphere.PlayerIdx)
        {
            spriteName =
                "player_sphere_" + playerColor +
                "_"
                + Level
                + " Shell";
        }
        else
        {
            spriteName =
                (IsNetrualSphere() ? "0" : spawner.Owner.ToString())
                + " "
                + Level
                + " Shell";
        }

        var sprite = SpritesManager.Instance.GetSprite(spriteName);
        if (sprite != null)
        {
            JellySprite.m_Sprite = sprite;
            JellySprite.ReInitMaterial();
        }
        
        // Scaling waits one frame; when called from Start, _defaultScale, which GetDefaultScale
        // reads, has been captured by then.
        yield return null;
        
        var jellyScale = _jellyScales[level];
        JellySprite.SetTransformScale(jellyScale.ScaleMesh, jellyScale.ScaleRigidbodies * GetDefaultScale());
    }

    public bool IsBoss()
    {
        if (spawner == null)
        {
            return false;
        }
        
        // Owners 6 through 10 are bosses; GetDefaultScale uses the same range.
        return 5 < spawner.Owner && spawner.Owner < 11;
    }

    /// <summary>
    /// Сброс рун и приобретения новых
    /// </summary>
    private void ReinitalizeRunes()
    {
        // Speed, mass and acceleration first reset to conquered-sphere defaults, then player
        // values replace them. Neutral spheres keep zero bonuses. If the AI lookup fails, the
        // method returns before changing HP, speed modifiers or the captured defaults.
        float armor = 0f;
        float upgrade = 0f;
        float speedPerLevel = 0f;
        float pointsSpeed = 0f;

        Speed = GameSettings.DefaultConqueredSphereSpeed;
        CachedRigidbody.mass = _authoredMass;
        _acceleration = GameSettings.ConqueredSphereAcceleration;
        _distanceDeacceleration = GameSettings.ConqueredSphereDistanceDeacceleration;

        if (IsPlayerSphere())
        {
            Speed = GameSettings.DefaultPlayerSphereSpeed;
            CachedRigidbody.mass = GameSettings.PlayerSphereMass;
            _acceleration = GameSettings.PlayerSphereAcceleration;
            _distanceDeacceleration = GameSettings.PlayerSphereDistanceDeacceleration;
            
            armor = UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Armor);
            upgrade = UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.Upgrade);
            speedPerLevel = UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.SphereSpeed);
            pointsSpeed = UserSettings.Instance.GetPlayerRuneBonus(Runes.RuneType.PointsSpeed);
        }
        else if (!IsNetrualSphere())
        {
            var ai = GameMaster.Instance.GetAI(spawner.Owner);
            if (ai == null)
            {
                Debug.LogErrorFormat("AI not found for UserID {0}", spawner.Owner);
                return;
            }

            armor = ai.GetRuneBonus(Runes.RuneType.Armor);
            upgrade = ai.GetRuneBonus(Runes.RuneType.Upgrade);
            speedPerLevel = ai.GetRuneBonus(Runes.RuneType.SphereSpeed);
            pointsSpeed = ai.GetRuneBonus(Runes.RuneType.PointsSpeed);
        }

        // Armor raises both values, so the sphere stays at full health. Example: MaxHP 20 with
        // armor 5 gives 25/25.
        MaxHP += armor;
        Hp += armor;
        PointsToUpgrade -= upgrade;
        
        // The last speed rune modifier is taken off before the current owner's is added, because
        // SetStats runs on every level or owner change and would otherwise stack it.
        if (_speedRunesInitialized)
        {
            RemoveSpeedModifier(_speedRunesBonus, SpeedModification.ModificationType.Relative);
        }

        // Example: a speed bonus of 0.1 adds a relative modifier of 1.1.
        _speedRunesBonus = 1.0f + speedPerLevel;
        AddSpeedModifier(new SpeedModification(_speedRunesBonus, SpeedModification.ModificationType.Relative,
            SpeedModification.ManageMode.Managed));
        _speedRunesInitialized = true;
        
        spawner.PointsSpeedModification = 1.0f + pointsSpeed;
        
        // Base speed and mass are captured after the rune and owner changes.
        // SetMassByLevel scales mass from this captured value.
        _defaultSpeed = Speed;
        _defaultMass = CachedRigidbody.mass;
    }

	public void InitHpBarProgress()
	{
		// Neutral bars start empty and fill with the conquest; owned bars start full.
		HPBar.InitProgress(IsNetrualSphere() ? 0 : 1);
	}

	public Point[] GetPoints()
	{
		// Collects every live point owned by this sphere's owner across the whole map.
		var pts = new List<Point>(GameMaster.Instance.Points.size);
		
		foreach (var p in GameMaster.Instance.Points)
		{
		    if(p == null)
                continue;

			if (p.Owner == spawner.Owner)
				pts.Add(p);
		}
		
		return pts.ToArray();
	}

	public int GetPointsAmount()
	{
		int amount = 0;
		
		// Returns 0 when GameMaster or its point list does not exist.
		if (GameMaster.Instance == null || GameMaster.Instance.Points == null)
			return amount;
		
		foreach (var p in GameMaster.Instance.Points)
		{
		    if(p == null)
		        continue;
			
			if (p.Owner == spawner.Owner)
				amount++;
		}

		return amount;
	}
	
	public bool IsAiSphere()
	{
		return !IsPlayerSphere() && !IsNetrualSphere();
	}

	public bool IsPlayerSphere()
	{
		return spawner.Owner == Sphere.PlayerIdx;
	}
	
	public bool IsNetrualSphere()
	{
		return spawner.Owner == Sphere.NeutralIdx;
	}

	public float GetHpProgress()
	{
		return IsNetrualSphere() ? ConquerorPointsAmount : (Hp / MaxHP);
	}

    public void PutPoint(Point p)
    {
		// The first hit reveals the HP bar with a fresh starting progress.
		if(!HPBar.IsVisible)
		{
			InitHpBarProgress();
			HPBar.Show();
		}
		
		// Any enemy point reaching a player sphere sets the shared flag.
		if (!IsTouchedByEnemy && p.Owner != PlayerIdx && IsPlayerSphere())
			IsTouchedByEnemy = true;
		
		// For a neutral sphere, the point feeds the conqueror tally, and the bar takes the
		// conqueror's color. Example: with MaxHP 10, ten net points from one owner capture it.
		if(IsNetrualSphere())
		{
			LastAttackTime = Time.time;
			Conqueror.PutPoint(p);
			
			UpdateHpProgress();
			HPBar.SetOwner(Conqueror.Idx);
			
			if(!Conqueror.IsConquered(MaxHP))
				return;
			
			// Downgrade applies stats and starts the shrink; ChangeOwner then sets at least level
			// 1 and reapplies stats for the new owner.
			Downgrade();
			ChangeOwner(p.Owner, p.LayerNumber);

			return;
		}

		DamagedByPointSignal.Dispatch();
        // Owned spheres lose one HP per point, before any reduction from connections.
        ApplyDamage(1);
    }

	public void ApplyDamage(float value, bool checkConnections = true)
	{
	    // With connections, part of the damage is spread to connected spheres and this sphere's
	    // share is scaled down.
	    if (checkConnections)
	    {
		    value *= GetDamageValueConnections(value);
	    }
	    
		LastAttackTime = Time.time;		
		Hp -= value;
		UpdateHpProgress();
		
		if (Hp > 0)
			return;

		// Overflow is kept for SetStats. Level decrements, clamped at 0, before Downgrade
		// reapplies stats.
		_damageLeft = (int)Mathf.Abs(Hp);
		Hp = 0;
		Level = Mathf.Max(--Level, 0);

		Downgrade();

		// At level 0 the sphere becomes neutral, and ChangeOwner raises it to level 1. Leftover
		// damage is dropped.
		if (Level == 0)
		{
			ChangeOwner(0, 0);
			_damageLeft = 0;
		}
        
        SetSprite();
	}

	private float GetDamageValueConnections(float value)
	{
		// Returns the multiplier for this sphere's own damage. With connections, each live one
		// receives an equal share of the reduced damage. Example: value 10, ReduceDamagePercent
		// 40, two connections: each gets (10-4)/2=3 and the return is 0.4, so this sphere takes 4.
		if (_organismSkillsContainer.ConnectionSkill == null)
			return 1.0f;
		
		List<Connection> connections = _organismSkillsContainer.ConnectionSkill.Connections;
		
		if (connections.Count > 0)
		{
			float damage = (value - value * connections[0].ReduceDamagePercent * 0.01f) / connections.Count;
			foreach (var con in connections)
				if (con != null)
					con.ApplyDamage(damage);
		}

		if(connections.Count > 0)
			return connections[0].ReduceDamagePercent * 0.01f;

		return 1.0f;
	}

    private void UpdateHpProgress()
    {
        float progress = 0;
        
        // For a neutral sphere the bar shows conqueror points as a fraction of MaxHP.
        if (IsNetrualSphere())
            progress = Conqueror.PointsAmount / MaxHP;
        else
            progress = Hp / MaxHP;

		HPBar.SetProgress(progress);
    }
	
	private void ChangeOwner(int ownerIdx, int layerNumber)
	{
		// The tally is cleared and the bar hidden, since the ownership contest is over.
		Conqueror.Reset();
		HPBar.SetOwner(ownerIdx);
		HPBar.Hide();
		UpdateScale();
        ResizeCollider();

		var parent = CachedTransform.parent;
		
		// A sphere parented to a "Spinner" is reparented to that spinner's parent.
		if (parent != null && parent.tag == "Spinner")
			CachedTransform.parent = parent.parent;
		
		Level = Mathf.Max(Level, 1);

		// The degrade effect plays only when the previous owner is not neutral, tinted with that
		// owner's color.
		if (spawner.Owner != NeutralIdx && DegradeEffect)
		{
			DegradeEffect.gameObject.SetActive(true);
            DegradeEffect.Play();

		    var color = GameSettings.GetActiveColor(spawner.Owner);

		    var effectHolder = DegradeEffect.transform.GetChild(0);

		    if (effectHolder)
		    {
		        var renderer = effectHolder.GetComponentInChildren<ParticleSystemRenderer>();
		        if (renderer)
		        {
		            renderer.material.SetColor ("_TintColor", color);
		        }
		    }

		    var particleRenderer = DegradeEffect.GetComponent<ParticleSystemRenderer>();
		    if (particleRenderer)
		    {
		        var mat = particleRenderer.material;
		       
		        // Each tint keeps the material's existing alpha and takes only the owner color's
		        // RGB.
		        color.a = mat.GetColor("_TintColor").a;
		        mat.SetColor("_TintColor", color);
		       
		        color.a = mat.GetColor("_CoreColor").a;
		        mat.SetColor("_CoreColor", color);
		    }

		    StartCoroutine(DeactivateUpgradeParticles(DegradeEffect));

		}

		// An owned sphere always becomes neutral here, whatever ownerIdx was passed, and its
		// spawner stops. A neutral sphere takes ownerIdx (negative means neutral) and spawns on
		// the given layer.
		if (IsNetrualSphere() == false)
		{
			ownerIdx = NeutralIdx;
			spawner.enabled = false;
			spawner.Layer.value = 0;
		}
		else
		{
			if (ownerIdx < 0)
				ownerIdx = NeutralIdx;

			spawner.enabled = true;
			// Example: layerNumber 9 gives mask 512.
			spawner.SetSpawnLayer(1 << layerNumber);
		}
		
		if (ownerIdx == PlayerIdx)
		{
			SteamWrapper.OnSphereConquered();
			IsSingleOrganism = false;
		}
		
		// Because an owned sphere can only become neutral here, any player sphere passing through
		// sets IsSphereLost.
		if (!IsSphereLost && IsPlayerSphere() && ownerIdx != PlayerIdx)
			IsSphereLost = true;
		
		// The old owner is read before reassignment so the signal can report both.
		int oldOwnerIdx = spawner.Owner;
		
		spawner.Owner = ownerIdx;
		SetSprite();
		SetStats();
		GameMaster.Instance.CheckStatus();
		OwnerChangedSignal.Dispatch(new OwnerData(ownerIdx, oldOwnerIdx));

		// An existing RandomMover is enabled only for AI owners; player and neutral spheres stop.
		// Without one, an AI owner gets a copy of its AI's template mover, or none if the AI has
		// no template.
		var rMover = GetComponent<RandomMover>();

		if (rMover != null)
		{
			if (IsPlayerSphere() || IsNetrualSphere())
			{
				Stop();
				rMover.enabled = false;
				return;
			}

			rMover.enabled = true;
			return;
		}

		if (IsPlayerSphere() || IsNetrualSphere())
			return;
		
		var origMover = GameMaster.Instance.GetAI(ownerIdx).GetSphereRandomMover();
		var rm = gameObject.AddComponent<RandomMover>();

		if (origMover)
			rm.CopyFrom(origMover);
		else
		{
			Destroy(rm);
			Debug.LogErrorFormat("Can't clone random mover at level {0} for player {1}", Application.loadedLevelName, ownerIdx);
		}
	}
	
	public bool IsAbleToUpgrade()
	{
		return Level < MaxLevel;
	}
	
	/// <summary>
	/// Each non-null point is asked to upgrade this sphere; nothing happens at MaxLevel.
	/// </summary>
	public void StartUpgrade(Point[] points)
	{
		if(!IsAbleToUpgrade())
			return;
		
		foreach (var p in points)
            if(p != null)
		        p.UpgradeSphere(this);
	}
	
	private void Upgrade()
	{
		if (IsPlayerSphere())
			Upgrader.Hide();
		
		HPBar.Hide();
		
		SoundPlayer.Instance.Play("upgrade");

		// Stats for the new level are applied later, in UpgradeComplete, after the resize
		// animation.
		Level = Mathf.Min(++Level, MaxLevel);
		StopBreath();
		StartSizeDown();
		
		SignalProvider.SpawnSplashSignal.Dispatch(CachedTransform.position);
        
		if (IsPlayerSphere())
			PlayerUpgraded = true;
	}

	private static IEnumerator DeactivateUpgradeParticles(ParticleSystem upgradeEffect)
	{
		// Waits the particle system's duration before stopping and hiding it.
		yield return new WaitForSeconds(upgradeEffect.duration);
		upgradeEffect.Stop();
		upgradeEffect.gameObject.SetActive(false);
	}

	public void Downgrade()
	{
		// Unlike Upgrade, stats apply at once; callers lower Level before calling.
		if (IsPlayerSphere())
			Upgrader.Hide();

		SoundPlayer.Instance.Play("downgrade");
        
		SetStats();

        StopBreath();
		
        StartSizeDown();
	}

    private void StopBreath()
    {
        // Resets sprite scale and collider before halting breathing, so the resize starts from the
        // captured size.
        UpdateScale();
        ResizeCollider();
        
        if (_sphereBreath != null)
            _sphereBreath.Stop();

        if (_backBreath != null)
            _backBreath.Stop();
    }
    
    private void ContinueBreath()
    {
        UpdateScale();
        ResizeCollider();
        
        if (_sphereBreath != null)
            _sphereBreath.StartItUp();

        if (_backBreath != null)
            _backBreath.StartItUp();
    }

	private void UpdateScale()
	{
		// Returns the sprites to the scale captured in Start.
		SphereRenderer.transform.localScale = spritesScale;
		
		if (BackRenderer)
		    BackRenderer.transform.localScale = spritesScale;
	}
	
	private void StartSizeDown()
	{
		// The Expander speed is multiplied here and divided by the same factor in StartSizeUp, so
		// one full cycle leaves it unchanged; a shrink restarted before its grow keeps the factor once.
		if (sizeMode != SizeMode.SizeDown)
			Expander.Speed *= UpgradeSpeedUp;
		sizeMode = SizeMode.SizeDown;
		Expander.EndSize = .5f;
		Expander.enabled = true;
		Expander.Init();
	}
	
    /// <summary>
    /// Loads the new level's sprite, removes the shrink's speed factor, snaps to SizedUpScale, and
    /// grows toward twice GetDefaultScale. Example: a default scale of 1 targets 2.
    /// </summary>
    private void StartSizeUp()
	{
        sizeMode = SizeMode.SizeUp;
        SetSprite();
		Expander.Speed /= UpgradeSpeedUp;
		CachedTransform.localScale = SizedUpScale;
		Expander.EndSize = 2 * GetDefaultScale();
		Expander.enabled = true;
		Expander.Init();
	}

    private float GetDefaultScale()
    {
        // Owners 6 through 10 get BossSphereScale on top of the captured x scale.
        if (spawner.Owner <= 5 || spawner.Owner >= 11)
            return _defaultScale.x;

        return _defaultScale.x * GameSettings.BossSphereScale;
    }

	private void UpgradeComplete()
	{
		// Resetting sizeMode first lets Update resume breathing and lets AddToUpgrade trigger a
		// new upgrade.
		sizeMode = SizeMode.None;
		SetStats();
		// Damage carried by a downgrade lasts to the end of its animation, not into the next upgrade.
		_damageLeft = 0;
		ContinueBreath();
		OnUpgradeSignal.Dispatch(this);
	}

	public void SetSprite()
	{
		// Player names use the color index and level. Other owners use "owner level". Neutral
		// spheres use "0 2" at level 2 and "0 1" otherwise.
		string name;
		var playerColor = UserSettings.Instance.PlayerColorIdx;
		
		if (spawner.Owner == Sphere.PlayerIdx)
		{
			name = "player_sphere_" + playerColor +
			       "_"
			       + Level;
		}
		else
		{
            name =
                (IsNetrualSphere() ?  "0" : spawner.Owner.ToString())
                + " "
                + Level;
		    
		    if (IsNetrualSphere())
		    {
		        name = "0" + " " + (Level == 2 ? 2 : 1);
            }
		}

	    if (BackRenderer)
	    {
	        // BackRenderer receives the sprite SphereRenderer holds before the lookup below
	        // replaces it.
	        BackRenderer.sprite = SphereRenderer.sprite;
	        BackRenderer.gameObject.AddComponent<Transperator>().Initialize(false, BackRenderer, true);
	    }
	    
	    // A level 1 sphere whose owner has no points starts transparent and gets a Transperator
	    // with Up set.
	    if (Level == 1 && GetPointsAmount() == 0)
	    {
	        SphereRenderer.color = new Color(SphereRenderer.color.r, SphereRenderer.color.g, SphereRenderer.color.b, 0f);
	        var up = SphereRenderer.gameObject.AddComponent<Transperator>();
	        up.Renderer = SphereRenderer;
	        up.Up = true;
	    }
	    
        var sprite = SpritesManager.Instance.GetSprite(name);
        
        if (sprite != null)
            SphereRenderer.sprite = sprite;

        // The glow changes only when a "{Level}_glow" sprite exists; the sprite used comes from
        // GameSettings.GetGlowSpriteName.
        name = Level + "_glow";
        var spriteGlow = SpritesManager.Instance.GetSprite(name);
        if (spriteGlow != null)
        {
            GlowRenderer.sprite = GameSettings.GetGlowSpriteName(spawner.Owner, Level);
        }
	}


	public void AddToUpgrade(Point p)
	{
		// Each point is consumed while points are still needed. For a player sphere below level 3,
		// upgrade progress is shown. Example: 10 needed with 4 remaining shows 0.6. The upgrade
		// starts when the count reaches zero and no resize is running.
		if (PointsToUpgrade > 0)
		{
			PointsToUpgrade -= 1;
			p.Kill(false);
            
            if((IsPlayerSphere()))
            {
                if(Level < 3)
                {
                    if(!Upgrader.IsVisible)
                    {
                        Upgrader.Show();
                        Upgrader.InitProgress(0);
                    }
                
                    var ptsForUpgrade = GameSettings.GetPointsForUpgrade(spawner.Owner, Level);
                    Upgrader.SetProgress(
                        (ptsForUpgrade - PointsToUpgrade) / ptsForUpgrade);
                }
            }

			if (PointsToUpgrade <= 0 && sizeMode == SizeMode.None)
			{
				Upgrade();
				return;
			}
			
            return;
		}

		// Once no more points are needed, the point is sent to orbit instead.
		p.Start_KeepOrbit(new Vector3());
	}

	public override void SendMove(Vector3 destination, bool ignoreBouncing = false)
	{
	    // Move commands are dropped while IgnoreMoveCommands is set.
	    if (IgnoreMoveCommands)
	        return;
		
		base.SendMove(destination, ignoreBouncing);
	}
	
	public void Move(Vector3 pos)
	{
		TargetPointToRestore = pos;
		FastMove();
		SendMove(pos);
	}

	public override void Stop()
	{
		// If the sphere was bouncing and has a remembered target, movement toward it resumes after
		// the stop; otherwise the target is forgotten.
		var moving = IsBouncing;
		
		base.Stop();
		
		if (moving && TargetPointToRestore != null && TargetPointToRestore.HasValue == true)
		{
			SendMove(TargetPointToRestore.Value);
		}
		else
			TargetPointToRestore = null;
	}

	public bool AvailableForUpgrade()
	{
		// Same test as IsAbleToUpgrade.
		return Level < MaxLevel;
	}

	public Transform GetTransform()
	{
		return CachedTransform;
	}

	public bool IsSameOwner(int id)
	{
		return spawner.Owner == id;
	}

	public void Select()
	{
		// Brightens the glow, shows the current level's selector, and posts the selection event;
		// Unselect reverses all three.
		SetGlowAlpha(SelectedAlpha);

        if (_currentSelector != null)
        	_currentSelector.SetActive(true);
		
        EventManager.Instance.PostNotification(EVENT_TYPE.ORGANISM_PLAYER_SELECTED, this, this);
	}

	public void Unselect()
	{       
		SetGlowAlpha(NormalAlpha);
		
		if (_currentSelector != null)
			_currentSelector.SetActive(false);
		
		EventManager.Instance.PostNotification(EVENT_TYPE.ORGANISM_PLAYER_DESELECTED, this, this);
	}
	
	public bool HasMutation()
	{
		return MutationType != Mutation.None;
	}

	protected void OnDrawGizmos()
	{
		// Yellow shows the orbit radius and red shows RadiusDefenseSelf.
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, OrbitDistance);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, RadiusDefenseSelf);
	}
}
