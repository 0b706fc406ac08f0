/*
 * Skill that, on activation, runs the base activation and then drops one LightningField at each
 * player sphere's position, initialized with Scale and owned by the player.
 */
using UnityEngine;

namespace Sylania
{
    public class LightningSkill : SkillBase
    {
        [SerializeField] protected LightningField FieldPrefab;
        [SerializeField] protected float Scale;
        
        protected override void OnActivate()
        {
            base.OnActivate();
            foreach (Sphere sphere in GetPlayerSpheres())
            {
                GameObject go = Instantiate(FieldPrefab.gameObject, sphere.transform.position, Quaternion.identity);
                LightningField field = go.GetComponent<LightningField>();
                field.Initialize(Scale);
                field.BossIdx = Sphere.PlayerIdx;
            }
        }
    }
}
