using UnityEngine;
using UnityEngine.Events;

namespace Sylania
{
    /// <summary>
    /// Draws a line from this object to a target sphere. Init stores the target, reduction percent
    /// and sphere, draws the line and fires the start event. Update keeps both line ends on the
    /// moving transforms. Once _duration seconds have built up, Update posts CONNECTION_DESTROYED
    /// and fires the end event. The timer never destroys the object itself; only DestroyObject
    /// does.
    /// </summary>
    public class Connection : MonoBehaviour
    {
        [SerializeField] private Transform _target;
        [SerializeField] private float _duration = 30f;

        [SerializeField] UnityEvent _startEvent;
        [SerializeField] UnityEvent _endLiveEvent;

        LineRenderer _lineRenderer;
        float _destroyTimer;
        
        public float ReduceDamagePercent { get; set; }
        public Sphere ConnectedSphere { get; set; }
        
        public void Init(Transform target, float reduceDamagePercent, Sphere connectedSphere)
        {
            _target = target;
            ReduceDamagePercent = reduceDamagePercent;
            ConnectedSphere = connectedSphere;
            
            SetLine();
            
            _startEvent.Invoke();
        }

        public void ApplyDamage(float damage)
        {
            
            // Passes the damage on unchanged to the connected sphere, with false as the second
            // argument, and shows that sphere's HP bar.
            ConnectedSphere.ApplyDamage(damage, false);
            ConnectedSphere.HPBar.Show();
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }

        void Awake()
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }
        
        void Update()
        {
            if (_target != null)
            {
                SetLine();
            }

            // The timer is never reset. Once it passes _duration, the check stays true, so
            // DestroyIt runs again every frame until the object is destroyed.
            _destroyTimer += Time.deltaTime;
            if (_destroyTimer >= _duration)
            {
                DestroyIt();
            }
        }

        [ContextMenu("Set Line")]
        void SetLine()
        {
            _lineRenderer.SetPosition(0, transform.position);
            _lineRenderer.SetPosition(1, _target.position);
        }

        void DestroyIt()
        {
            EventManager.Instance.PostNotification(EVENT_TYPE.CONNECTION_DESTROYED, this, this);
            _endLiveEvent.Invoke();
        }
    }
}
