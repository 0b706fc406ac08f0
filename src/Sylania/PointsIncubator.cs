/*
 * A bouncing container holding AmountOfPoints disabled points, each wobbling around it with a
 * ping-pong tween. A non-boss incubator is captured by the first point, or non-neutral sphere,
 * with an owner index other than -1: it takes that owner and blossoms, releasing its points to
 * that spawner. A boss incubator explodes when another owner touches it. Otherwise it blossoms for
 * its owner after BlossomDelay, or explodes if that owner has no sphere. Blossom always ends in
 * Explode.
 */
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public class PointsIncubator : Bouncer
    {
        /// <summary>
        /// Radius of the initial scatter and of each point's wobble target.
        /// </summary>
        [SerializeField] protected float PointsMoveRange = 1;

        [SerializeField] public int AmountOfPoints;
        [SerializeField] protected Point PointPrefab;
        /// <summary>
        /// Min and max wobble duration in x and y; each point picks its own value.
        /// </summary>
        [SerializeField] protected Vector2 PointsMoveDuration;

        [SerializeField] protected Transform Explosion;

        [SerializeField] protected Transform PointsContainer;

        [SerializeField] protected bool IsBelongToBoss;

        /// <summary>
        /// Seconds before a boss incubator blossoms on its own. It is only used when IsBelongToBoss
        /// is set.
        /// </summary>
        [SerializeField] public float BlossomDelay = 30f;
        [Tooltip("When points released")] public float PointsSpread = 5f;

        public int Owner;

        DummyTimer _blossomTimer;

        Point[] _points;

        protected override void Start()
        {
            base.Start();

            SetDynamicPhysics();

            _acceleration = GameSettings.ConqueredSphereAcceleration;
            _distanceDeacceleration = GameSettings.ConqueredSphereDistanceDeacceleration;

            _points = new Point[AmountOfPoints];

            for (int i = 0; i < _points.Length; i++)
            {
                // Each point starts within PointsMoveRange of the incubator's centre.
                GameObject go = Instantiate(PointPrefab.gameObject,
                    CachedTransform.position + (Vector3) Random.insideUnitCircle * PointsMoveRange, Quaternion.identity);
                
                Point point = go.GetComponent<Point>();

                point.CachedTransform.parent = PointsContainer;
                point.Owner = Owner;
                // Each point's Point behaviour stays disabled until its blossom tween finishes.
                point.enabled = false;
                point.SetSprite();

                _points[i] = point;

                TweenPosition tween = go.AddComponent<TweenPosition>();
                // The wobble runs in local space under PointsContainer. Its target is an offset
                // within PointsMoveRange of the container's origin.
                tween.worldSpace = false;
                tween.SetStartToCurrentValue();
                tween.style = UITweener.Style.PingPong;
                tween.to = (Vector3)(Random.insideUnitCircle * PointsMoveRange);
                tween.duration = Random.Range(PointsMoveDuration.x, PointsMoveDuration.y);
                tween.method = UITweener.Method.EaseInOut;
            }

            if (IsBelongToBoss)
            {
                _blossomTimer = TimerManager.CreateAndStart(OnBlossomTimerFinish, BlossomDelay, true);
            }

            // A trigger 1.2 times the solid collider's radius reaches other objects slightly
            // before the solid collider does. A radius of 0.5 gives a trigger radius of 0.6.
            CircleCollider2D collider = gameObject.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            collider.radius = CachedCollider.radius * 1.2f;
        }

        void OnBlossomTimerFinish()
        {
            // Looks for a sphere still owned by this incubator's owner; if none is found the
            // incubator explodes instead of blossoming.
            Sphere sphere = GameMaster.Instance.Spheres.FirstOrDefault(s => s.spawner.Owner == Owner);
            
            if (sphere == null)
            {
                Explode();
                
                return;
            }

            Blossom(sphere.spawner);
        }

        protected override void OnDestroy()
        {
            if (_blossomTimer != null)
                _blossomTimer.Dispose();
            
            base.OnDestroy();
        }
        
        /// <summary>
        /// Move runs every physics step, and any solid contact in OnCollisionEnter2D clears OnMove.
        /// </summary>
        public void FixedUpdate()
        {
            Move();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            string otherTag = other.gameObject.tag;
            // Stays -1 for other tags and for neutral spheres, and -1 means the contact is
            // ignored.
            int idx = -1;
            ObjectSpawner newSpawner = null;
            
            bool isPoint = otherTag == "Point";
            bool isSphere = otherTag == "Sphere";

            if (isPoint)
            {
                Point point = other.GetComponent<Point>();
                newSpawner = point.Spawner;
                idx = point.Owner;
            }
            
            if (isSphere)
            {
                Sphere sphere = other.GetComponent<Sphere>();
                
                if (!sphere.IsNetrualSphere())
                {
                    idx = sphere.spawner.Owner;
                    newSpawner = sphere.spawner;
                }
            }

            if (idx != -1)
            {
                bool isOwnerColliding = Owner == idx;

                // Boss incubators never change hands. Contact by another owner makes them explode
                // without releasing points, and contact by the owner does nothing.
                if (IsBelongToBoss)
                {
                    if (!isOwnerColliding)
                    {
                        Explode();
                    }
                }
                else
                {
                    // Ownership passes to the first toucher. Its spawner receives the points when
                    // their tweens finish.
                    Owner = idx;
                    Blossom(newSpawner);
                }
            }
        }

        void OnCollisionEnter2D(Collision2D col)
        {
            OnMove = false;
        }

        void Explode()
        {
            // Disabling every collider in the hierarchy prevents further triggers, so a second
            // blossom or explosion cannot start.
            foreach (Collider2D childCollider in GetComponentsInChildren<Collider2D>())
            {
                childCollider.enabled = false;
            }

            // Moving the explosion out to the parent before activation keeps it alive when this
            // object is destroyed.
            Explosion.parent = CachedTransform.parent;
            Explosion.gameObject.SetActive(true);

            UITweener[] tweeners = GetComponents<UITweener>();

            foreach (UITweener tweener in tweeners)
            {
                tweener.PlayForward();
            }

            // Destruction waits for the first UITweener's duration, so this object needs at least
            // one UITweener.
            Destroy(gameObject, tweeners[0].duration);
        }

        void Blossom(ObjectSpawner newSpawner)
        {
            Transform parent = CachedTransform.parent;
            
            foreach (Point point in _points)
            {
                TweenPosition tween = point.GetComponent<TweenPosition>();

                // Replaces the local wobble with one two-second world-space move to a spot within
                // PointsSpread of the incubator.
                tween.worldSpace = true;
                tween.SetStartToCurrentValue();
                tween.style = UITweener.Style.Once;
                tween.to = CachedTransform.position + (Vector3)Random.insideUnitCircle * PointsSpread;
                tween.duration = 2;
                tween.method = UITweener.Method.EaseInOut;
                
                // Reparenting to the incubator's parent keeps the points alive after the incubator
                // is destroyed.
                point.CachedTransform.parent = parent;

                // Owner is read when the move finishes, not when it starts. Removing the tweens
                // stops them from driving the point's position afterwards.
                tween.SetOnFinished(() =>
                {
                    point.Owner = Owner;
                    point.enabled = true;
                    newSpawner.InitializePoint(point);

                    foreach (UITweener tweener in point.GetComponents<UITweener>())
                    {
                        tweener.enabled = false;
                        Destroy(tweener);
                    }
                });
            }

            // Emptying the array means any later Blossom releases nothing.
            _points = new Point[0];
            
            Explode();
        }
    }
}
