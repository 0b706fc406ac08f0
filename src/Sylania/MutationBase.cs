/*
 * Base for sphere mutations. On Start it finds the host Sphere and subscribes ApplyStatsBonus to
 * its stats changes. It then adds the visual prefab named by VisualPrefabName under the sphere's
 * renderer and applies the bonus once. The base bonus scales that visual by the sphere's level.
 */
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof(Sphere))]
    public class MutationBase : BaseObject
    {
        protected float[] Scales = new float[]
        {
            4f/3.5f,
            4f/3.5f,
            6.02f/3.5f,
            7.28f/3.5f,
        };

        protected Sphere HostSphere;
        protected Transform Visual;
        
        protected virtual string VisualPrefabName { get; set; }

        protected void Start()
        {
            this.Initialize();
        }

        protected virtual void Initialize()
        {
            this.HostSphere = this.GetComponent<Sphere>();
            this.HostSphere.OnStatsChangedSignal.AddListener(this.ApplyStatsBonus);
            
            // The visual must be attached before the first ApplyStatsBonus call, which writes to
            // its scale.
            this.AttachPrefab(this.VisualPrefabName);

            this.ApplyStatsBonus(this.HostSphere);
        }

        protected virtual void ApplyStatsBonus(Sphere sphere)
        {
            var level = sphere.Level;
            
            // Valid levels are 0 to 3; for example, level 2 uses 6.02/3.5, about 1.72. An
            // out-of-range level logs an error and leaves the scale unchanged.
            if (this.Scales.Length <= level || level < 0)
            {
                Debug.LogErrorFormat("No mutation scale found for spere ({0}) level {1}, scene {2}",
                    sphere.name,
                    level,
                    Application.loadedLevelName);
                return;
            }

            var scale = this.Scales[level];

            this.Visual.localScale = Vector2.one * scale;
        }

        protected void AttachPrefab(string prefabName)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            this.Visual = NGUITools.AddChild(this.HostSphere.SphereRenderer.gameObject, prefab).transform;
        }
    }
}
