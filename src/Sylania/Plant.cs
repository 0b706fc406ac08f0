/*
 * Trigger zone with two effects. Points that enter get PointSpeedModifier, are sent to
 * PointGrabber and are set to ignore other move commands. Spheres and bombs get
 * SphereSpeedModifier on entry and lose it on exit. They are tracked in _contacted, so each is
 * changed only once while it stays inside.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sylania
{    
    public class Plant : MonoBehaviour
    {
        [SerializeField] protected float SphereSpeedModifier = -0.5f;
        [SerializeField] protected float PointSpeedModifier = 2f;
        
        [SerializeField] protected Transform PointGrabber;

        readonly List<SceneElementBase> _contacted = new List<SceneElementBase>(50);
        
        void OnTriggerEnter2D(Collider2D other)
        {
            string tag = other.gameObject.tag;
            if (tag == "Point")
            {
                Point point = other.GetComponent<Point>();
                point.AddSpeedModifier(PointSpeedModifier);
                // Points are not tracked, and nothing undoes these changes when they leave.
                point.SendMove(PointGrabber, true);
                point.IgnoreMoveCommands = true;
            }
            else if (tag == "Sphere" || tag == "Bomb")
            {
                SceneElementBase se = other.GetComponent<SceneElementBase>();
                // Repeated enter events for the same element are ignored, so the modifier is not
                // stacked.
                if (_contacted.Contains(se))
                    return;
                
                _contacted.Add(se);
                se.SetSpeedModifier(SphereSpeedModifier);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            string tag = other.gameObject.tag;            
            if (tag != "Sphere" && tag != "Bomb")
                return;
            
            SceneElementBase se = other.GetComponent<SceneElementBase>();
            if (!_contacted.Contains(se))
                return;
                
            _contacted.Remove(se);
            // Removed by value with type Absolute, and only for elements recorded on entry.
            se.RemoveSpeedModifier(SphereSpeedModifier, SpeedModification.ModificationType.Absolute);
        }     
    }
}
