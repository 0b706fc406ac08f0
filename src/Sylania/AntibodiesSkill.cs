/*
 * Skill whose OnActivate starts the inherited SpawnRoutine with AmountOfBodies. Its Spawn override
 * drops one InfidelPoint at each player sphere, with no owner, told to ignore the player, and made
 * to roam within the wall's camera limits.
 */
using UnityEngine;

namespace Sylania
{
    public class AntibodiesSkill : SkillBase
    {
        [SerializeField] protected int AmountOfBodies;
        [SerializeField] protected InfidelPoint PointPrefab;

        Wall _wall;
        
        public override void Initialize()
        {
            base.Initialize();
            // Initialize must run before any Spawn, because Spawn reads _wall.CameraLimits for
            // every point it creates.
            _wall = Utils.FindWall();
        }
        
        protected override void OnActivate()
        {
            base.OnActivate();            
            StartCoroutine(SpawnRoutine(AmountOfBodies));
        }

        protected override void Spawn()
        {
            foreach (Sphere sphere in GetPlayerSpheres())
            {
                Vector3 pos = sphere.CachedTransform.position;
                GameObject go = Instantiate(PointPrefab.gameObject, pos, Quaternion.identity);
                
                InfidelPoint point = go.GetComponent<InfidelPoint>();
                point.Owner = -1;
                point.IgnoreOwner = Sphere.PlayerIdx;

                go.GetComponent<RandomMover>().SetBounds(_wall.CameraLimits);
            }
        }
    }
}
