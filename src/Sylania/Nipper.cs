/*
 * Small unit that damages spheres and shields of other owners. Init sets owner-specific visuals,
 * gives a random push on the next physics step and adds the nipper to the game master's list;
 * Explode removes it. Player-owned nippers lose random movement and stalking and instead follow
 * selection events: a selected nipper takes a move-to-point or follow-target order and then
 * deselects. A coroutine started in Start re-sends the move toward the follow target every two
 * seconds.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public class Nipper : AlienStalker, IListener
    {
        public SpriteRenderer GlowSprite;
        public Sprite[] Sprites;

        public int Owner;
        public float ForceOnSpawn = 10f;

        bool _canStalk = true;
        bool _isSelected;
        
        Transform _target;
        WaitForSeconds _pauseAttackTarget;
        
        public Transform Target
        {
            get { return _target; }
            set { _target = value; }
        }
        
        protected override void Start()
        {
            base.Start();

            EventManager.Instance.AddListener(EVENT_TYPE.ALL_ORGANISM_DESELECTED, this);
            EventManager.Instance.AddListener(EVENT_TYPE.NIPPER_SELECTED, this);
            EventManager.Instance.AddListener(EVENT_TYPE.ORGANISM_PLAYER_SELECTED, this);
            EventManager.Instance.AddListener(EVENT_TYPE.TRY_MOVE_SELECTED_NIPPER, this);
            EventManager.Instance.AddListener(EVENT_TYPE.SET_TARGET_TO_NIPPER, this);

            // One cached wait object, reused on every pass of MoveToTargetRoutine.
            _pauseAttackTarget = new WaitForSeconds(2f);

            StartCoroutine(MoveToTargetRoutine());
        }

        public void Init(int owner)
        {
            HPBar bar = GetComponentInChildren<HPBar>();
            bar.SetOwner(owner);
            bar.SetLevel(1);
            GetComponent<SpriteRenderer>().sprite = Sprites[owner];
            Owner = owner;

            if (owner == Sphere.PlayerIdx)
            {
                // Player units move only on orders, so stalking is turned off and the RandomMover
                // is removed; units of other owners keep both.
                _canStalk = false;
                Destroy(GetComponent<RandomMover>());                
            }
            
            StartCoroutine(DoForceRoutine());
            
            GameMaster.Instance.Nippers.Add(this);
        }

        public void Select()
        {
            GlowSprite.enabled = true;
            _isSelected = true;
        }

        public void Deselect()
        {
            GlowSprite.enabled = false;
            _isSelected = false;
        }
        
        IEnumerator DoForceRoutine()
        {
            // The push is held until the fixed-update point. Example: ForceOnSpawn 10 gives an
            // impulse of magnitude 10 in a random direction, because the random vector is
            // normalized.
            yield return new WaitForFixedUpdate();
            CachedRigidbody.AddForce(UnityEngine.Random.insideUnitCircle.normalized * ForceOnSpawn, ForceMode2D.Impulse);
        }
        
        protected override void OnSphereHit(Sphere sphere)
        {
            // Spheres with the same owner take no damage and show no effect.
            if (sphere.Owner == Owner) return;
            sphere.ApplyDamage(DamageToSpheres, true);
            ShowAttackEffect(sphere.CachedTransform);
        }

        protected override IEnumerator StalkRoutine()
        {
            if (_canStalk)
            {
                yield return base.StalkRoutine();
            }
        }
        
        protected override Sphere FindTarget()
        {
            // Neutral spheres and this nipper's own spheres are left out.
            var enemies = GameMaster.Instance.Spheres.Where(sphere => { return !sphere.IsNetrualSphere() && sphere.Owner != Owner; });

            // SearchRadius is the starting bound, so spheres beyond it are never picked, and the
            // result is null if none qualify. Example: with radius 10 and enemies at 6 and 4, the
            // bound drops to 6 and then 4, so the nearer one wins. Because of <=, a later sphere
            // at equal distance replaces an earlier one.
            float minDistance = SearchRadius;
            Vector2 position = CachedTransform.position;
            Sphere closest = null;
            foreach (Sphere enemy in enemies)
            {
                float distance = ((Vector2)enemy.CachedTransform.position - position).magnitude;
                if (distance <= minDistance)
                {
                    minDistance = distance;
                    closest = enemy;
                }
            }
            return closest;
        }
        
        IEnumerator MoveToTargetRoutine()
        {
            while (true)
            {
                yield return _pauseAttackTarget;

                if (_target != null)
                {
                    // Re-sent every 2 seconds so the move keeps following a target that moves. A
                    // null target is skipped without ending the loop.
                    SendMove(_target, false);
                }
            }
        }
        
        public override void OnCollisionEnter2D(Collision2D col)
        {
            // Every collision stops the current move first, including obstacle hits that return
            // right after.
            OnMove = false;

            if (col.gameObject.CompareTag("Obstacle")) return;

            // A Shield anywhere in the hit object's children is handled in place of the base
            // collision logic.
            Shield shield = col.gameObject.GetComponentInChildren<Shield>();
            if (shield != null)
            {
                OnShieldHit(shield);
                return;
            }

            base.OnCollisionEnter2D(col);
        }

        public override void Explode()
        {
            // Removed from the shared list before the base explosion runs.
            GameMaster.Instance.Nippers.Remove(this);
            base.Explode();
        }

        void OnShieldHit(Shield shield)
        {
            if (shield.Owner == Owner) return;
            shield.ApplyDamage(DamageToSpheres, true);
        }
        
        public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
        {
            // Selecting a sphere also clears any nipper selection.
            if (Event_Type == EVENT_TYPE.ALL_ORGANISM_DESELECTED || Event_Type == EVENT_TYPE.ORGANISM_PLAYER_SELECTED)
            {
                Deselect();
            }

            if (Event_Type == EVENT_TYPE.NIPPER_SELECTED)
            {
                // Only the nipper passed as Param selects itself and every other one deselects, so
                // this event leaves at most one selected.
                if ((Nipper)Param == this)
                {
                    Select();
                }
                else
                {
                    Deselect();
                }
            }

            if (Event_Type == EVENT_TYPE.TRY_MOVE_SELECTED_NIPPER && _isSelected)
            {
                // A move to a point clears any follow target, so MoveToTargetRoutine stops
                // redirecting this nipper.
                _target = null;
                SendMove((Vector3)Param, false);
                SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
                Deselect();
            }

            if (Event_Type == EVENT_TYPE.SET_TARGET_TO_NIPPER && _isSelected)
            {
                // Follow order: the target is stored so MoveToTargetRoutine keeps re-sending
                // moves, and one move is sent at once.
                _target = (Transform)Param;
                SendMove(_target, false);
                SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
                Deselect();
            }
        }
    }
}
