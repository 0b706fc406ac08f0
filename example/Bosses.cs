// The boss of levels 82, 92, 102, 112 and 122: a sphere of owner 6 to 10 named "Boss" at the
// level's centre, with its AI and the spawner of the skill the level unlocks, the prefabs those
// spawners instantiate, and the HUD's boss HP bar made ready to draw and fade.
using Sylania;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the boss hazard prefabs once into these static fields. Then, for each boss level,
        /// it adds an offensive AI, a central "Boss" sphere and the spawner components for the
        /// level's unlocked skill, each pointed at one of these prefabs. RegisterBossPrefabs must
        /// run before BuildLevelBoss, because every spawner's Target, PointToSpawn or MasterToSpawn
        /// reads these fields. The owner computed for the level is written into every boss spawner.
        /// The HUD's boss bar gets its own material and a disabled fade tween.
        /// </summary>
        public static GameObject HazardSlimeCloud, HazardWaveTrail;
        public static PointsIncubator HazardBlob;
        public static FrozenTrail HazardFrozenTrail;
        public static FrozenField HazardFrozenWave;
        public static LightningField HazardLightningField;
        public static InfidelPoint HazardInfidel;
        public static InfidelMaster HazardInfidelMaster;

        static void RegisterBossPrefabs()
        {
            HazardSlimeCloud = SlimeCloudPrefab().gameObject;
            HazardFrozenTrail = Kit.Add<FrozenTrail>(Trigger("FrozenTrail", 1));
            // 8 is the owner BuildLevelBoss computes for level 102; the lightning field below gets
            // 10, the owner computed for level 122.
            HazardFrozenTrail.BossIdx = 8;
            HazardFrozenWave = FrozenFieldPrefab();
            HazardFrozenWave.BossIdx = 8;
            HazardWaveTrail = LevelKit.Particle("WaveTrail", 0);
            HazardLightningField = LightningFieldPrefab();
            HazardLightningField.BossIdx = 10;

            // This is a copy of the point prefab, so the PointDestructionTimer (Delay 14) added
            // next stays off PointPrefab itself and only marks the blob's reinforcement points.
            var reinforcement = Object.Instantiate(PointPrefab);
            reinforcement.name = "Reinforcement";
            Kit.Add<PointDestructionTimer>(reinforcement.gameObject).Delay = 14;
            HazardBlob = Element<PointsIncubator>("Blob", "Untagged", 1.5f, 0);
            Kit.Set(HazardBlob, "PointPrefab", reinforcement, "AmountOfPoints", 8, "PointsMoveRange", 0.1f, "PointsMoveDuration", new Vector2(1, 2), "Owner", 9, "IsBelongToBoss", true,
                "BlossomDelay", 10f, "PointsSpread", 1.5f, "PointsContainer", Kit.Go("Points", HazardBlob.gameObject).transform);
            // The burst is parented without keeping its world position and left inactive; the
            // incubator only gets a reference to its transform as Explosion.
            var burst = LevelKit.Particle("Burst", 1);
            burst.transform.SetParent(HazardBlob.transform, false);
            burst.SetActive(false);
            Kit.Set(HazardBlob, "Explosion", burst.transform);
            // The tween is added disabled so the blob does not start shrinking when instantiated;
            // once enabled it scales to zero over half a second.
            var shrink = Kit.Add<TweenScale>(HazardBlob.gameObject);
            shrink.to = Vector3.zero;
            shrink.duration = 0.5f;
            shrink.enabled = false;

            HazardInfidel = InfidelFromPoint("Infidel");
            HazardInfidel.Owner = -1;
            HazardInfidelMaster = Kit.Add<InfidelMaster>(Kit.Go("InfidelMaster"));
            Kit.Add<Rigidbody2D>(HazardInfidelMaster.gameObject).bodyType = RigidbodyType2D.Kinematic;
            // Kit.Set hands back the component, which lets Speed be set in the same statement.
            Kit.Set(HazardInfidelMaster, "PointToSpawn", HazardInfidel).Speed = 100;
            Kit.Add<RandomMover>(HazardInfidelMaster.gameObject).DelayBetweenMoves = new Vector2(2, 4);
        }

        static partial void BuildLevelBoss(int number)
        {
            // A level with no unlocked skill gets no boss: no AI, no sphere and no HP bar setup.
            var skill = GameSettings.GetUnlockedSkill("level" + number);
            if (skill == PlayerSkill.Undefined)
                return;
            // This maps levels 82, 92, 102, 112 and 122 to owners 6 to 10. For example, 102 gives
            // 6 + 20 / 10 = 8. Because of integer division, numbers in between truncate, so 95
            // gives 7.
            int owner = 6 + (number - 82) / 10;
            AddLevelAI(owner, AIStrategy.Offensive);
            var boss = AddLevelSphere(owner, 2, 0, 0, "Boss").gameObject;
            switch (skill)
            {
                case PlayerSkill.Slime:
                    Kit.Set(Kit.Add<SlimeSpawner>(boss), "Delay", 6f, "Target", HazardSlimeCloud);
                    break;
                case PlayerSkill.Antibodies:
                    Kit.Set(Kit.Add<InfidelSpawner>(boss), "SpawnDuration", 4f, "SpawnPause", 6f, "PointsPerSecond", 3f, "SpawnSpread", 4f,
                        "PointToSpawn", HazardInfidel, "MasterToSpawn", HazardInfidelMaster);
                    break;
                case PlayerSkill.Frozen:
                    Kit.Set(Kit.Add<FrozenTrailSpawner>(boss), "Delay", 0.5f, "Target", HazardFrozenTrail.gameObject, "Scale", 1.5f);
                    Kit.Set(Kit.Add<FrozenWaveSpawner>(boss), "Delay", 10f, "Target", HazardFrozenWave.gameObject, "Size", 4f,
                        "TrailPrefab", HazardWaveTrail.GetComponent<ParticleSystem>());
                    break;
                case PlayerSkill.Blob:
                    Kit.Set(Kit.Add<BlobSpawner>(boss), "Delay", 8f, "Target", HazardBlob.gameObject).SpawnDelay = new[] { 8f, 6f, 4f };
                    break;
                case PlayerSkill.Lightning:
                    Kit.Set(Kit.Add<LightningWaveSpawner>(boss), "Delay", 3f, "Target", HazardLightningField.gameObject, "Scale", 3f);
                    break;
            }
            // This runs after the switch so every spawner it added gets the owner, including both
            // frozen ones. A skill with no case leaves no spawner to set.
            foreach (var spawner in boss.GetComponents<BossSpawnerBase>())
                Kit.Set(spawner, "BossAiIdx", owner);
            var bar = LevelHud.transform.Find("BossHpBar").gameObject;
            // The bar gets a new Material copied from the first sphere's shared material, so
            // changes to the bar's material leave the spheres untouched.
            bar.GetComponent<UI2DSprite>().material = new Material(LevelSpheres[0].SphereRenderer.sharedMaterial);
            // The tween is added disabled; it fades the bar to transparent only once something
            // enables it.
            var fade = Kit.Add<TweenAlpha>(bar);
            fade.to = 0;
            fade.enabled = false;
        }
    }
}
