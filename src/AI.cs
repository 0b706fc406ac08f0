/*
 * Drives one computer opponent. On timed ticks it picks a mode from its strategy and orders the
 * points it owns, through GameMaster, to upgrade, defend, move or attack spheres. Update runs
 * three independent timers. The decision timer rotates the strategy after 30 seconds and
 * dispatches to the mode handlers, which may switch Mode for one another within the same tick.
 * Static fields are shared by every AI instance and limit how often the human player is attacked.
 * InitializeRunes fills the values GetRuneBonus reads, unless UseDirectBonus keeps the serialized
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylania;
using Sylania.UI;
using UnityEngine;
using Random = UnityEngine.Random;

public class AI : MonoBehaviour
{
	/// <summary>
	/// Weight of each player sphere in the weighted target draw, against 1 for neutral and 0.5 for
	/// other spheres; on hard difficulty it acts only as a floor.
	/// </summary>
	protected static readonly float PlayerPriority = 2f;
	/// <summary>
	/// Seconds of accumulated decision-tick time before TriggerStrategySwitch picks a new strategy.
	/// </summary>
	protected static readonly float StrategyTriggerInterval = 30f;

	public int UserID;
	public AIStrategy Strategy;
	public AIMode Mode;
	/// <summary>
	/// Own sphere that CheckDefence found near enemy points; null when none is threatened.
	/// </summary>
	private Sphere _attackedSphere;
	/// <summary>
	/// Time accumulated toward the next decision tick; it is also the elapsed time handed to
	/// TriggerStrategySwitch.
	/// </summary>
	private float _updateTime;
	private float _strategyTimer;
	
	/// <summary>
	/// Shared by all AIs: which AI last attacked a player sphere, and when (Time.time). -1 means no
	/// AI has attacked yet.
	/// </summary>
	protected static int LastPlayerAttackAi = -1;
	protected static float LastPlayerAttack = 0f;
	public static float PlayerAttackThreshold = 3f;
	private static readonly bool DebugStrategy = false;

	/// <summary>
	/// Count of AIs that have started and still own spheres; when it is 1, the player cooldown is
	/// ignored.
	/// </summary>
	protected static int ActiveAIAmount = 0;

	private float _updateTimerDefenceSelf;
	private float _updateTimerSkills;
	
	/// <summary>
	/// Rune bonus profiles keyed by UserID (2 to 5). Each entry gives a relative weight and a fixed
	/// bonus for one rune type. Other IDs get no computed bonus.
	/// </summary>
	protected static Dictionary<int, RuneData[]> CommonRuneBonus = new Dictionary<int, RuneData[]>
	{
		{2, new []{new RuneData(Runes.RuneType.Upgrade, 3f, 2f), new RuneData(Runes.RuneType.SphereSpeed, 1f, 0.1f)}},
		{3, new []{new RuneData(Runes.RuneType.Armor, 3f, 3f), new RuneData(Runes.RuneType.PointsSpeed, 1f, 0.5f)}},
		{4, new []{new RuneData(Runes.RuneType.SphereSpeed, 3f, 0.5f), new RuneData(Runes.RuneType.Upgrade, 1f, 0f)}},
		{5, new []{new RuneData(Runes.RuneType.PointsSpeed, 3f, 0.1f), new RuneData(Runes.RuneType.Armor, 1f, 0f)}},
	};
	[Serializable]
	protected class RuneData
	{
		public Runes.RuneType Rune;
		public float Weight;
		public float FixedBonus;
		/// <summary>
		/// Bonus computed by InitializeRunes and returned by GetRuneBonus.
		/// </summary>
		public float TotalValue;

		public RuneData(Runes.RuneType type, float weight, float bonus)
		{
			Rune = type;
			Weight = weight;
			FixedBonus = bonus;
		}
	}

	[SerializeField]
	protected bool UseDirectBonus;

	[SerializeField] protected RuneData[] RuneBonus;

	/// <summary>
	/// Statics outlive a scene, so they are reset here. Unity runs Awake on scene objects before
	/// any Start, so the counting in Start begins at zero.
	/// </summary>
	private void Awake()
	{
		ActiveAIAmount = 0;
		LastPlayerAttack = 0f;
		LastPlayerAttackAi = -1;
	}

	void Start()
	{
        SetDefenceSelf();

		ActiveAIAmount++;
		InitRandomMove();
		// Rush starts out attacking; every other strategy starts by upgrading.
		Mode = (Strategy == AIStrategy.Rush) ? AIMode.Attack : AIMode.KeepUpgrade;
		InitGlobalSkills();
    }

    private void SetDefenceSelf()
    {
        _radiusDefenseSelf = GameSettings.AIRadiusDefenseSelf;
        _dangerousPercentDefenceSelf = GameSettings.AIDangerousPercentDefenceSelf;
    }

    private void InitGlobalSkills()
	{
		GlobalSkillsContainer.Instance.AddSkillsToOwner(UserID);
	}

	private void InitRandomMove()
	{
		Sphere[] spheres = GetSpheres();

		foreach (var sphere in spheres)
		{
			// Reuses an existing RandomMover or adds one, then binds it to the sphere.
			var randomMover = sphere.GetComponent<RandomMover>() ?? sphere.gameObject.AddComponent<RandomMover>();
			randomMover.Mover = sphere;
			randomMover.SetBounds();
		}
	}

    private void Update()
    {
        // Intervals are reread each frame, so setting changes apply at once. These two timers run
        // before the early return below, so they keep ticking between decision ticks.
        _updateTimeSkills = GameSettings.AIUpdateTimeSkills;
        _updateTimerSkills += Time.deltaTime;
        if (_updateTimerSkills >= _updateTimeSkills)
        {
            UpdateSkills();
            _updateTimerSkills = 0;
        }

        _updateTimeDefenceSelf = GameSettings.AIUpdateTimeDefenceSelf;
        _updateTimerDefenceSelf += Time.deltaTime;
        if (_updateTimerDefenceSelf >= _updateTimeDefenceSelf)
        {
            UpdateDefenceSelf();
            _updateTimerDefenceSelf = 0;
        }

        // Decision logic runs only once the interval has passed. For example, with a 0.5 s
        // interval at 60 fps it runs about every 30 frames.
        if (_updateTime < GameSettings.GetAiUpdateInterval())
		{
			_updateTime += Time.deltaTime;
			return;
		}

		TriggerStrategySwitch(_updateTime);
		_updateTime = 0f;

		// With no spheres left, this AI leaves the game. Deactivating stops further Update calls,
		// so the counter is decremented only once.
		if (GetSpheres().Length == 0)
		{
			gameObject.SetActive(false);
			Mode = AIMode.None;
			ActiveAIAmount--;
			return;
		}

		if (Strategy == AIStrategy.Rush)
		{
			Mode = AIMode.Attack;
			Update_Attack();
			return;
		}

		if (Strategy == AIStrategy.Ravenous && UpgradePossible())
		{
			Mode = AIMode.KeepUpgrade;
			Update_KeepUpgrade();
			return;
		}

		// These checks are not else-if. A handler that changes Mode lets a following check run the
		// new mode in the same tick; for example, Update_Defence switching to Attack leads
		// straight to Update_Attack.
		if (Mode == AIMode.Defence)
		{
			Update_Defence();
		}

		if (Mode == AIMode.KeepUpgrade)
		{
			Update_KeepUpgrade();
		}

		if (Mode == AIMode.Attack)
		{
			Update_Attack();
		}
	}
	
	
	/// <summary>
	/// Rerolls until the new strategy differs from the current one. Random.Range with ints excludes
	/// the upper bound, so the cast yields only enum values 0, 1 or 2.
	/// </summary>
	private void TriggerStrategySwitch(float delta)
	{
		_strategyTimer += delta;
		if (_strategyTimer < StrategyTriggerInterval)
		{
			return;
		}

		_strategyTimer = 0f;
		AIStrategy currentStrategy = Strategy;
		Strategy = (AIStrategy) Random.Range(0, 3);

		while (currentStrategy == Strategy)
		{
			Strategy = (AIStrategy) Random.Range(0, 3);
		}
	}

    /// <summary>
    /// For each own sphere, counts enemy points within the radius that are conquering one of this
    /// AI's spheres. If they are many enough relative to the sphere's Hp, it sends nearby own
    /// points against them, one for one. It then pulls half of all owned points toward a nipper
    /// that targets one of its spheres.
    /// </summary>
    private void UpdateDefenceSelf()
    {
        Sphere[] spheres = GetSpheres();
        for (int i = 0; i < spheres.Length; i++)
        {
            spheres[i].RadiusDefenseSelf = _radiusDefenseSelf;

            // Scratch list shared across spheres, so it is cleared for each one.
            _dangerousEnemyPoints.Clear();
            for (int j = 0; j < GameMaster.Instance.Points.size; j++)
            {
                Point point = GameMaster.Instance.Points[j];

                if (point.Owner != spheres[i].Owner && point.Mode == PointMode.Conquer && point.Mode != PointMode.Dead &&
                    point.ConquerTarget.IsSameOwner(spheres[i].Owner) && Vector3.Distance(spheres[i].transform.position, point.transform.position) < _radiusDefenseSelf)
                {
                    _dangerousEnemyPoints.Add(point);
                }
            }
            if (_dangerousEnemyPoints.size == 0 || (_dangerousEnemyPoints.size / spheres[i].Hp * 100 < _dangerousPercentDefenceSelf))
            {
                continue;
            }

            // Each nearby own point takes the last remaining dangerous point and removes it, so
            // each enemy point draws at most one defender. With 3 enemy and 5 own points, two own
            // points stay idle.
            for (int j = 0; j < GameMaster.Instance.Points.size; j++)
            {
                Point point = GameMaster.Instance.Points[j];

                if (point.Owner == spheres[i].Owner && point.Mode != PointMode.Dead && Vector3.Distance(spheres[i].transform.position, point.transform.position) < _radiusDefenseSelf)
                {
                    if (_dangerousEnemyPoints.size > 0)
                    {
                        point.Start_Attack(_dangerousEnemyPoints[_dangerousEnemyPoints.size - 1]);
                        _dangerousEnemyPoints.RemoveAt(_dangerousEnemyPoints.size - 1);
                    }
                }
            }
        }

        if (GameMaster.Instance.Nippers.Count > 0)
        {
            Nipper attackingNipper = null;
            // There is no break: if several nippers target this AI, the last one in the list is
            // chosen.
            for (int i = 0; i < GameMaster.Instance.Nippers.Count; i++)
            {
                Transform nipperTarget = GameMaster.Instance.Nippers[i].Target;
                if (nipperTarget != null)
                {
                    Sphere targetSphere = nipperTarget.GetComponent<Sphere>();
                    if (targetSphere != null && targetSphere.Owner == UserID)
                    {
                        attackingNipper = GameMaster.Instance.Nippers[i];
                    }
                }
            }

            if (attackingNipper != null)
            {
                Point[] points = GetPoints();
                // Integer division moves the first half, rounded down: of 5 points, 2 move.
                for (int i = 0; i < points.Length / 2; i++)
                {
                    points[i].Start_Move(attackingNipper.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Returns true at the first own sphere that has any enemy sphere's point within 1.5 times its
    /// orbit distance (orbit 4 gives 6), and records that sphere in _attackedSphere.
    /// </summary>
    private bool CheckDefence()
	{
		Sphere[] spheres = GetSpheres();
		Sphere[] enemySpheres = GetEnemySpheres();

		foreach (var enemySphere in enemySpheres)
		{
			Point[] points = enemySphere.GetPoints();
			foreach (var point in points)
			{
				foreach (var mySphere in spheres)
				{
					float threshold = mySphere.OrbitDistance* 1.5f;
					if (Vector3.Distance(mySphere.transform.position, point.transform.position) < threshold)
					{
						_attackedSphere = mySphere;
						return true;
					}
				}
			}
		}
		_attackedSphere = null;
		return false;
	}

	private Sphere[] GetSpheres()
	{
		// Neutral spheres count as enemy spheres here, since only the ID is compared.
		return GameMaster.Instance.SpheresByID((id) => id == UserID);
	}

	private Sphere[] GetEnemySpheres()
	{
		return GameMaster.Instance.SpheresByID((id) => id != UserID);
	}

	private int GetTotalPoints()
	{
		return GameMaster.Instance.PointsAmountByOwner(UserID);
	}

	private int GetFreePointsTotal()
	{
		// Same filter as GetFreePoints: owned points that are not upgrading, attacking, conquering
		// or dead.
		return GameMaster.Instance.PointsAmountBy((p) => p != null && p.Mode != PointMode.Upgrade && p.Owner == UserID && p.Mode != PointMode.Attack && p.Mode != PointMode.Conquer && p.Mode != PointMode.Dead);
	}

	/// <summary>
	/// Returns every sphere tied at the lowest Hp; an empty input gives an empty array.
	/// </summary>
	private static Sphere[] GetMinHealthSpheres(Sphere[] spheres)
	{
		float minHealth = float.MaxValue;

		foreach (var sphere in spheres)
		{
			minHealth = System.Math.Min(minHealth, sphere.Hp);
		}

		var resList = new List<Sphere>();

		foreach (var sphere in spheres)
		{
			if (sphere.Hp == minHealth)
			{
				resList.Add(sphere);
			}
		}

		return resList.ToArray();
	}

	private Point[] GetPoints()
	{
		List<Point> colPoint = new List<Point>();
		// Scans all points in the game, so the result includes the points of every own sphere.
		foreach (var p in GameMaster.Instance.Points)
		{
			if (p.Owner == UserID)
			{
				colPoint.Add(p);
			}
		}

		return colPoint.ToArray();
	}

	/// <summary>
	/// True if any own sphere is below level 3; false when no spheres remain.
	/// </summary>
	private bool UpgradePossible()
	{
		bool checkLeftUpgrades = false;
		foreach (var sphere in GetSpheres())
		{
			if (sphere.Level < 3)
			{
				checkLeftUpgrades = true;
			}
		}

		return checkLeftUpgrades;
	}

	/// <summary>
	/// Offensive AIs stop upgrading once any sphere reaches level 2. Otherwise only the first
	/// sphere below level 3 is handled: if its sizeMode is None, every orbiting point of this AI is
	/// sent to upgrade it. When all spheres are at level 3, the AI switches to Attack.
	/// </summary>
	private void Update_KeepUpgrade()
	{
		bool updating = false;
		Sphere[] spheres = GetSpheres();
		bool haveUpgradedSphere = false;

		foreach (var mySphere in spheres)
		{
			if (mySphere.Level >= 2)
			{
				haveUpgradedSphere = true;
				break;
			}
		}

		if (Strategy == AIStrategy.Offensive && haveUpgradedSphere)
		{
			Mode = AIMode.Attack;
			return;
		}

		foreach (var mySphere in spheres)
		{
			if (mySphere.Level < 3)
			{
				Point[] points = GetPoints();
				if (mySphere.sizeMode == SizeMode.None)
				{
					foreach (var point in points)
					{
						if (point.Mode == PointMode.KeepOrbit)
						{
							point.UpgradeSphere(mySphere);
						}
					}
				}

				// Set even when sizeMode blocks the upgrade, so the AI waits instead of attacking.
				updating = true;
				break;
			}
		}

		if (!updating)
		{
			Mode = AIMode.Attack;
		}
	}

	private void Update_Defence()
	{
		if (DebugStrategy)
		{
			Debug.LogFormat("AI {0} Update_Defence", UserID);
		}
		int totalPoints = GetTotalPoints();
		Sphere[] spheres = GetSpheres();

		int allSphereCapacity = spheres.Sum(sphere => sphere.spawner.MaxPoints);

		// Near full capacity, points are spent on upgrades. For example, three spheres of 30 max
		// points give 90, so 80 or more points triggers upgrading.
		if (totalPoints >= allSphereCapacity - 10)
		{
			Update_KeepUpgrade();
			return;
		}
		foreach (var mySphere in spheres)
		{
			Point[] points = mySphere.GetPoints();

			// Re-evaluated for each sphere. When no threat is found, the AI leaves defence:
			// Ravenous goes to upgrading and the others to attack.
			if (CheckDefence())
			{
				foreach (var point in points)
				{
					if (point.Mode == PointMode.KeepOrbit)
					{
						// Orbiting points move to the threatened sphere to reinforce it.
						point.ChangeOrbit(_attackedSphere);
					}
				}
			}
			else
			{
				Mode = (Strategy != AIStrategy.Ravenous) ? AIMode.Attack : AIMode.KeepUpgrade;
				return;
			}
		}
	}

	private void Update_Attack()
	{
		if (DebugStrategy)
		{
			Debug.LogFormat("AI {0} Update_Attack", UserID);
		}
		var alliedSpheres = GetSpheres();
		var allowedToAttackPlayer = IsPlayerAvailableForAttack();

		bool haveUpgradedSphere = false;
		foreach (var mySphere in alliedSpheres)
		{
			if (mySphere.Level >= 2)
			{
				haveUpgradedSphere = true;
				break;
			}
		}

		// Ravenous, or Offensive without a level-2 sphere, goes back to upgrading while an upgrade
		// is still possible.
		if (Strategy == AIStrategy.Ravenous  || (Strategy == AIStrategy.Offensive && alliedSpheres.Length != 0 && !haveUpgradedSphere))
		{
			if (UpgradePossible())
			{
				if (DebugStrategy)
				{
					Debug.LogFormat("AI {0} abort attack because of strategy {1}", UserID, Strategy);
				}
				Mode = AIMode.KeepUpgrade;
				return;
			}
		}



		// Rage: with a chance taken from the settings, the AI targets the player's lowest-Hp
		// sphere, if the shared cooldown allows.
		float chance = Random.value;

		float threshold = GameSettings.GetAiRageChance();

		// This holds all player spheres, whatever their Hp.
		var playerSpheres = GetEnemySpheres().Where((sphere, i) => sphere.IsPlayerSphere()).ToArray();

		if (chance < threshold && allowedToAttackPlayer)
		{
			if (playerSpheres.Length == 0)
			{
				return;
			}

			float min = playerSpheres.Min(sphere => sphere.Hp);
			var weakestPlayerSphere = playerSpheres.FirstOrDefault(sphere => sphere.Hp == min);

			if (DebugStrategy)
			{
				Debug.LogFormat("AI {0} rage attack on {1}", UserID, weakestPlayerSphere.name);
			}
			Attack(weakestPlayerSphere);

			return;
		}

		//Get the sphere to attack from
		Sphere sourceSphere = alliedSpheres[0];
		// Picks the own sphere with the most current points. Ties keep the earlier sphere, and if
		// all have zero the first sphere is used.
		int maxPoints = 0;
		foreach (var alliedSphere in alliedSpheres)
		{
			int cur = alliedSphere.spawner.CurrentPoints;
			if (cur > maxPoints)
			{
				sourceSphere = alliedSphere;
				maxPoints = cur;
			}
		}

		var sourcePos = sourceSphere.transform.position;
		var enemySpheres = GetEnemySpheres();
		var neutralSpheres = enemySpheres.Where((sphere, i) => sphere.IsNetrualSphere()).ToArray();

		if (neutralSpheres.Length != 0)
		{
			// A neutral sphere this AI is already conquering is finished first. Otherwise it picks
			// the neutral sphere nearest the source that is not under attack.
			var neutralSphere = neutralSpheres.FirstOrDefault((sphere)=>sphere.Conqueror.Idx==UserID);

			if (neutralSphere)
			{
				if (DebugStrategy)
				{
					Debug.LogFormat("AI {0} continue attack neutral sphere {1}", UserID, neutralSphere.name);
				}
				Attack(neutralSphere);
				return;
			}
			else
			{
				neutralSpheres = neutralSpheres.OrderBy((a) =>
				{
					return Vector3.Distance(sourcePos, a.CachedTransform.position);
				}).ToArray();
				neutralSphere = neutralSpheres.FirstOrDefault((sphere) => !sphere.IsUnderAttack);
				if (neutralSphere)
				{
					if (DebugStrategy)
					{
						Debug.LogFormat("AI {0} start attack neutral sphere {1}", UserID, neutralSphere.name);
					}
					Attack(neutralSphere);
					return;
				}
			}
		}

		var playerScore = PlayerPriority;
		// On hard difficulty, player spheres weigh more as their levels grow relative to all other
		// non-neutral spheres, this AI's included. For example, player levels summing 3 against
		// others summing 6 give (1.5 + 6/12)^3 = 8, which replaces the floor of 2.
		if (Utils.IsHardDifficulty)
		{
			float playerLevelsTotal = 0f;

			foreach (var playerSphere in playerSpheres)
			{
				playerLevelsTotal += playerSphere.Level*2f;
			}

			float othersLevelsTotal = 0f;
			foreach (var sphere in GameMaster.Instance.Spheres)
			{
				if (sphere.IsNetrualSphere() || sphere.IsPlayerSphere())
					continue;
				othersLevelsTotal += sphere.Level*2f;
			}

			float boost = Mathf.Pow(1.5f + playerLevelsTotal/othersLevelsTotal, 3);
			playerScore = Mathf.Max(PlayerPriority, boost);
		}

		// Weighted draw over all enemy spheres; player spheres are left out while the cooldown
		// blocks them.
		var targetWeights = new Dictionary<Sphere, float>();
		foreach (var sphere in enemySpheres)
		{
			var player = sphere.IsPlayerSphere();
			if (player && !allowedToAttackPlayer)
				continue;

			float weight = player ? playerScore :
					sphere.IsNetrualSphere() ? 1f :
					0.5f;
			targetWeights.Add(sphere, weight);
		}

		var target = targetWeights.RandomElementByWeight(pair => pair.Value).Key;

		if (DebugStrategy && target)
		{
			Debug.LogFormat("AI {0} start attack last possible sphere {1}", UserID, target.name);
		}
		Attack(target);
	}

	/// <summary>
	/// A null target does nothing. Attacking a player sphere claims the shared cooldown for this
	/// AI, and all free points are sent at the target.
	/// </summary>
	private void Attack(Sphere target)
	{
		if (!target)
		{
			return;
		}

		if (target.IsPlayerSphere())
		{
			MarkPlayerAttacked(UserID);
		}

		Point[] points = GetFreePoints();
		foreach (var point in points)
		{
			point.Attack(target);
		}
	}

	private void UpdateSkills()
    {
        if (!GameSettings.CanUseStaticDLCSkills())
		{
			return;
		}

		// An AI with no spheres uses no skills.
		if (GetSpheres().Length == 0)
		{
			return;
		}

		UpdateGlobalSkills();
	}

	private void UpdateGlobalSkills()
	{
        var skills = GlobalSkillsContainer.Instance.GetSkills(UserID);

        if (skills == null)
		{
            return;
		}
        // Activates one of this AI's global skills, picked at random.
        skills[Random.Range(0, skills.Count)].Activate();
    }

	static void MarkPlayerAttacked(int id)
	{
		LastPlayerAttack = Time.time;
		LastPlayerAttackAi = id;
	}

	/// <summary>
	/// Only one AI at a time harasses the player. An attack is allowed when this is the last active
	/// AI, when PlayerAttackThreshold seconds have passed since any AI attacked the player, or when
	/// this AI made the last attack. For example, if AI 2 attacks at t=10, AI 3 must wait until
	/// t=13 while AI 2 may continue.
	/// </summary>
	protected bool IsPlayerAvailableForAttack()
	{
		return ActiveAIAmount == 1
				|| Time.time - LastPlayerAttack >= PlayerAttackThreshold
				|| LastPlayerAttackAi == UserID;
	}

	/// <summary>
	/// Returns the RandomMover of the first non-null own sphere that has one, or null.
	/// </summary>
	public RandomMover GetSphereRandomMover()
	{
		var spheres = GetSpheres();
		foreach (var sphere in spheres)
		{
			if (sphere == null)
				continue;

			var randomMover = sphere.GetComponent<RandomMover>();
			if (randomMover != null)
				return randomMover;
		}
		return null;
	}

    /// <summary>
    /// Defaults that hold until Start and Update load values from GameSettings.
    /// </summary>
    private float _updateTimeDefenceSelf = 1f;
    private float _updateTimeSkills = 1f;
    private float _radiusDefenseSelf = 30;
    private float _dangerousPercentDefenceSelf = 10;
    private BetterList<Point> _dangerousEnemyPoints = new BetterList<Point>();

    private Point[] GetFreePoints()
	{
		return GameMaster.Instance.PointsByOwner((p) => p != null && p.Owner == UserID
				&& p.Mode != PointMode.Upgrade && p.Mode != PointMode.Attack && p.Mode != PointMode.Conquer && p.Mode != PointMode.Dead);
	}

	public float GetRuneBonus(Runes.RuneType rType)
	{
		// Returns 0 for rune types without a record.
		var record = RuneBonus.FirstOrDefault((e) => e.Rune == rType);
		if (record != null)
			return record.TotalValue;
		return 0;
	}

	/// <summary>
	/// Scales the AI's rune bonuses with the player's rune build. The values of up to 20 build
	/// slots are summed and split among this UserID's rune types by weight. For example, a total of
	/// 20 for UserID 2 (weights 3 and 1) gives Upgrade 15 and SphereSpeed 5.
	/// </summary>
	public void InitializeRunes()
	{
		if (UseDirectBonus)
			return;

		int maxValue = 0;

		for (int i = 0; i < 20; i++)
		{
			string str = UserSettings.Instance.GetBuildRune(EvolutionPanelView.PlayerBuildPrefix, i);
			if (!string.IsNullOrEmpty(str))
			{
				var info = Utils.RuneFromString(str);
				maxValue += info.Value;
			}
		}

		if (!CommonRuneBonus.ContainsKey(UserID))
			return;

		float totalWeight = CommonRuneBonus[UserID].Sum(data => data.Weight);

		var val = CommonRuneBonus[UserID];

		foreach (Runes.RuneType rune in Enum.GetValues(typeof(Runes.RuneType)))
		{
			var record = val.FirstOrDefault((d) => d.Rune == rune);
			if (record != null)
			{
				//Bonus
				int totalValue = Mathf.FloorToInt(maxValue * record.Weight / totalWeight);
				// The share is converted into full stacks of MaxLevel, each worth the level-4
				// value. To these it adds the value at the leftover level count minus one and the
				// fixed bonus, capped at the rune's TotalMaxValue.
				int multipliedLevels =
					Mathf.FloorToInt((float)totalValue / Runes.MaxLevel);
				int addLevel = totalValue - multipliedLevels * Runes.MaxLevel - 1;

				float bonus = record.FixedBonus +
							multipliedLevels * Runes.Stats[rune].ValueByLevel(
									4) + Runes.Stats[rune].ValueByLevel(
									addLevel);

				// Writes into the shared static RuneData objects, so all AIs with the same UserID
				// see the same values.
				record.TotalValue = Mathf.Min(bonus, Runes.Stats[rune].TotalMaxValue);
            }
        }

		// RuneBonus now references the shared array of this UserID's profile.
		RuneBonus = val;
	}
}
