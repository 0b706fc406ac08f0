// Plain stand-in for Unity's Component and Behaviour: the link to the GameObject, the lookups and
// messages that go through it, and the enabled switch. Engine components (colliders, bodies,
// renderers, audio, camera...) override the internal Engine* hooks, called at the moments scripts
// get Awake, OnEnable, OnDisable and OnDestroy.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awakeCalled;
        internal bool _enabledSent;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject == null ? null : _gameObject._transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            _gameObject.SendMessage(methodName);
        }

        // Whether the component counts as switched on (Behaviour.enabled; other components always).
        internal virtual bool EngineEnabled
        {
            get { return true; }
        }

        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineOnEnable()
        {
        }

        internal virtual void EngineOnDisable()
        {
        }

        internal virtual void EngineOnDestroy()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                EngineWorld.Refresh(this);
            }
        }

        // True once OnEnable has been sent and until OnDisable.
        public bool isActiveAndEnabled
        {
            get { return _enabledSent; }
        }

        internal override bool EngineEnabled
        {
            get { return _enabled; }
        }
    }
}
