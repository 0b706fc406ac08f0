// Plain stand-in for Unity's GameObject: name, tag (any string), layer, active state, its
// Transform and components, messages, and the static Find calls (active objects only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _awaitingLoad;
        internal bool _dontDestroyOnLoad;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components) : this(typeof(Transform), name)
        {
            EngineWorld.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // An object not yet in the scene (Instantiate's clones), with a Transform of that type.
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform._gameObject = this;
            _components.Add(_transform);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is kept as the tag here. Unity accepts only tags defined in the project
            // and raises an error for any other tag.
            set { _tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for a value
        /// outside that range.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform._parent;
                return parent == null || parent._gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            EngineWorld.SetActive(this, value);
        }

        /// <summary>
        /// An undefined tag simply compares false here. Unity reports an error when CompareTag is
        /// given a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)EngineWorld.AddComponent(this, typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineWorld.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            GetComponents(found);
            return found.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    results.Add((T)(object)component);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = Collect(type, true, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            GetComponentsInChildren(includeInactive, found);
            return found.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component component in Collect(typeof(T), true, includeInactive))
            {
                results.Add((T)(object)component);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            List<Component> found = CollectUp(type, false);
            return found.Count > 0 ? found[0] : null;
        }

        public void SendMessage(string methodName)
        {
            Message(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            Message(methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Message(methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Message(methodName, value, true, options);
        }

        /// <summary>
        /// A tag that is not defined gives null here. Unity throws for such a tag in
        /// FindGameObjectWithTag and FindGameObjectsWithTag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineWorld.GameObjects)
            {
                if (go._tag == tag && !go._isAsset && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in EngineWorld.GameObjects)
            {
                if (go._tag == tag && !go._isAsset && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        // This object's components of the type; with children, depth first, skipping inactive
        // objects unless asked.
        List<Component> Collect(Type type, bool children, bool includeInactive)
        {
            var found = new List<Component>();
            CollectInto(this, type, children, includeInactive, found);
            return found;
        }

        static void CollectInto(GameObject go, Type type, bool children, bool includeInactive, List<Component> found)
        {
            if (children && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in go._components)
            {
                if (type.IsInstanceOfType(component))
                {
                    found.Add(component);
                }
            }
            if (children)
            {
                foreach (Transform child in go._transform._children)
                {
                    CollectInto(child._gameObject, type, true, includeInactive, found);
                }
            }
        }

        List<Component> CollectUp(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            for (Transform t = _transform; t != null; t = t._parent)
            {
                GameObject go = t._gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go._components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found;
        }

        // Sends the message to this object's scripts.
        void Message(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in _components.ToArray())
            {
                var script = component as MonoBehaviour;
                if (script != null && !script._destroyed &&
                    EngineMessages.Send(script, methodName, value, hasValue))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
