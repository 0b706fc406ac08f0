/*
 * Trigger field that freezes or slows scene elements with a tag in ValidTags, depending on Mode.
 * Freeze stops an element, sets IgnoreMoveCommands and gives spheres and bombs a FixedTransform.
 * Slow adds a negative speed modifier, which is larger for points. Each field records what it
 * affected in _slowed and _frozen, and each instance registers in the static ActiveFields. An
 * element held by another field is neither affected again nor released here. Exits and destruction
 * undo the effects unless another field still holds the element.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public class FrozenFieldBase : FieldBase
    {
        [SerializeField] protected FlowMode Mode;
        
        /// <summary>
        /// Only the enter handler reads this array. OnTriggerExit2D tests the same three tag names
        /// written inline.
        /// </summary>
        [SerializeField] protected string[] ValidTags = { "Sphere", "Point", "Bomb" };

        /// <summary>
        /// Elements this field slowed or froze, used to undo exactly those effects. The capacity of
        /// 50 only presizes the lists.
        /// </summary>
        private readonly List<SceneElementBase> _slowed = new List<SceneElementBase>(50);
        private readonly List<SceneElementBase> _frozen = new List<SceneElementBase>(50);

        [SerializeField] protected float ParticlesScale = 2.5f;
        [SerializeField] protected float DelayForCollider = 3;

        /// <summary>
        /// Passed negated to AddSpeedModifier for spheres and bombs, and removed with the Absolute
        /// modification type. Points use SlowdownPoints instead.
        /// </summary>
        [Tooltip("absolute value")]
        [SerializeField] protected float Slowdown = 1f;
        [SerializeField] protected float SlowdownPoints = 100f;

        /// <summary>
        /// Static registry shared by every instance of this type and its subclasses. Fields add
        /// themselves in Start and remove themselves in OnDestroy.
        /// </summary>
        protected static List<FrozenFieldBase> ActiveFields = new List<FrozenFieldBase>(); 
        
        protected enum FlowMode
        {
            Idle,
            Freeze,
            Slow
        }

        void Start()
        {
            ActiveFields.Add(this);
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            string otherTag = other.gameObject.tag;
            
            if (!ValidTags.Contains(otherTag)) return;

            SceneElementBase element = other.GetComponent<SceneElementBase>();
            
            // Skips boss-owned elements, elements already ignoring move commands (such as ones
            // frozen earlier), and elements held by another field.
            if (IsBoss(element) || element.IgnoreMoveCommands || IsAffectedByOther(element)) return;
            
            switch (Mode)
            {
                case FlowMode.Idle:
                    return;
                case FlowMode.Freeze:
                    // IgnoreMoveCommands, Stop and the list entry together make the freeze
                    // reversible by RemoveFrozenEffect.
                    element.IgnoreMoveCommands = true;
                    element.Stop();
                    _frozen.Add(element);
            
                    if (element.IsSphere || element.IsBomb)
                    {
                        // The component is added only when absent, so re-freezing never stacks a
                        // second FixedTransform.
                        if (!element.gameObject.GetComponent<FixedTransform>())
                        {
                            element.gameObject.AddComponent<FixedTransform>();
                        }
                    }
                    break;
                
                case FlowMode.Slow:
                    // Stops the modifier being added twice if an element re-enters while still
                    // listed.
                    if (Contains(element)) 
                        return;
                    
                    _slowed.Add(element);
                
                    // Points get SlowdownPoints (default 100) and other tags get Slowdown (default
                    // 1).
                    if (otherTag.Equals("Point"))
                    {
                        element.AddSpeedModifier(-SlowdownPoints);
                    }
                    else
                    {
                        element.AddSpeedModifier(-Slowdown);
                    }
                    break;
            }
        }

        /// <summary>
        /// Spheres match through their spawner's owner and points through Point.Owner. Bombs always
        /// return false.
        /// </summary>
        private bool IsBoss(SceneElementBase element)
        {
            string tag = element.gameObject.tag;
            
            if (tag == "Sphere")
            {
                return element.GetComponent<Sphere>().spawner.Owner == BossIdx;
            }

            return tag == "Point" && element.GetComponent<Point>().Owner == BossIdx;
        }

        protected virtual void OnTriggerExit2D(Collider2D other)
        {
            // Exits are ignored in Idle and Freeze modes. Frozen elements therefore stay frozen
            // until the field is destroyed or Mode becomes Slow.
            if (Mode == FlowMode.Idle || Mode == FlowMode.Freeze)
                return;

            string tag = other.gameObject.tag;

            if (tag == "Sphere" || tag == "Point" || tag == "Bomb")
            {
                SceneElementBase element = other.GetComponent<SceneElementBase>();

                if (IsAffectedByOther(element)) return;
                
                // Removes the same negative amount with the Absolute type, mirroring what the
                // enter handler added for that tag.
                if (_slowed.Contains(element))
                {
                    _slowed.Remove(element);
            
                    if (tag.Equals("Point"))
                    {
                        element.RemoveSpeedModifier(-SlowdownPoints, SpeedModification.ModificationType.Absolute);
                    }
                    else
                    {
                        element.RemoveSpeedModifier(-Slowdown, SpeedModification.ModificationType.Absolute);
                    }   
                }
                
                if (_frozen.Contains(element))
                {
                    _frozen.Remove(element);
                    RemoveFrozenEffect(element);
                }
            }
        }

        /// <summary>
        /// Scans every other registered field's lists, so the cost grows with the number of fields
        /// times their list sizes.
        /// </summary>
        private bool IsAffectedByOther(SceneElementBase element)
        {
            return ActiveFields.Where(field => field != this).Any(field => field.Contains(element));
        }

        private bool Contains(SceneElementBase element)
        {
            return _slowed.Contains(element) || _frozen.Contains(element);
        }

        /// <summary>
        /// Destroyed elements compare equal to null under Unity's object equality and are skipped.
        /// </summary>
        void OnDestroy()
        {
            foreach (SceneElementBase element in _slowed)
            {
                if (element != null && !IsAffectedByOther(element))
                {
                    // The tag picks the same amount that was subtracted on enter.
                    float slowdown = element.gameObject.tag.Equals("Point") ? SlowdownPoints : Slowdown;
                    element.RemoveSpeedModifier(-slowdown, SpeedModification.ModificationType.Absolute);
                }
            }
            
            foreach (SceneElementBase element in _frozen)
            {
                if (element == null) continue;
                
                if (!IsAffectedByOther(element))
                {
                    RemoveFrozenEffect(element);
                }
            }

            // This field stays in ActiveFields during both loops. That is harmless because
            // IsAffectedByOther excludes this instance.
            ActiveFields.Remove(this);
        }

        /// <summary>
        /// Reverses a freeze. It clears IgnoreMoveCommands, calls ModifySpeed(1) and resumes motion
        /// with Move. For spheres and bombs it also destroys the FixedTransform added on freeze.
        /// </summary>
        static void RemoveFrozenEffect(SceneElementBase element)
        {
            element.IgnoreMoveCommands = false;
            element.Stop();
            element.ModifySpeed(1);
            element.Move();

            if (!element.IsSphere && !element.IsBomb)
                return;

            FixedTransform ft = element.gameObject.GetComponent<FixedTransform>();

            if (ft)
                Destroy(ft);
        }
    }
}
