using UnityEngine;

namespace Sylania
{
    /// <summary>
    /// Skill that, on activation, places one PointsIncubator at each player sphere and gives it the
    /// player as owner plus the configured point count and blossom delay. A prefab without the
    /// component is still spawned but left unconfigured.
    /// </summary>
    public class BlobSkill : SkillBase
    {
        [SerializeField] protected PointsIncubator BlobPrefab;
        [SerializeField] protected int AmountOfPoints;
        [SerializeField] protected float BlossomDelay = 30f;
        protected override void OnActivate()
        {
            base.OnActivate();
            foreach (Sphere sphere in GetPlayerSpheres())
            {
                Vector3 position = sphere.CachedTransform.position;
                GameObject go = Instantiate(BlobPrefab.gameObject, position, Quaternion.identity);
                PointsIncubator blob = go.GetComponent<PointsIncubator>();
                if (blob)
                {
                    blob.Owner = Sphere.PlayerIdx;
                    blob.AmountOfPoints = AmountOfPoints;
                    blob.BlossomDelay = BlossomDelay;
                }
            }
        }
    }
}
