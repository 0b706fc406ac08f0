// Plain stand-in for Unity's scene bookkeeping: the live objects and components in creation
// order, the Awake/OnEnable/OnDisable/OnDestroy messages (and the Engine* hooks of engine
// components) at Unity's moments, Start before the first Update, deferred Destroy, and scene loads
// (all but DontDestroyOnLoad roots destroyed, the new scene built, woken, then OnLevelWasLoaded).
// Prefab assets built in code are GameObjects flagged as assets: they get no messages and are not
// part of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class EngineWorld
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();

        // Above 0 while the start builds prefabs: new GameObjects are assets.
        internal static int PrefabDepth;

        // While a scene builds, its new objects wait here for their Awake until the build is done.
        static List<GameObject> _loading;

        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly HashSet<Object> _pendingSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly List<KeyValuePair<Object, double>> _timedDestroy = new List<KeyValuePair<Object, double>>();

        // A new GameObject (with its Transform) joins the scene, or the assets while prefabs build.
        internal static void Register(GameObject go)
        {
            if (PrefabDepth > 0)
            {
                go._isAsset = true;
                return;
            }
            GameObjects.Add(go);
            Components.Add(go._transform);
            if (_loading != null)
            {
                go._awaitingLoad = true;
                _loading.Add(go);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.Name));
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go._transform;
            }
            // Only the first type named in each RequireComponent is added here. Unity's attribute
            // can name up to three types and adds each one that is missing.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                AddRequired(go, require.m_Type0);
            }
            // DisallowMultipleComponent is never checked, so a second copy of such a type is still
            // added here. Unity refuses that and logs an error.
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(go, component);
            Refresh(component);
            return component;
        }

        internal static void Attach(GameObject go, Component component)
        {
            component._gameObject = go;
            go._components.Add(component);
            if (!go._isAsset)
            {
                Components.Add(component);
            }
        }

        // Brings one component's messages up to date with its object's state: Awake once the object
        // is active, OnEnable/OnDisable as it turns on or off; coroutines stop when it goes inactive.
        internal static void Refresh(Component component)
        {
            GameObject go = component._gameObject;
            if (component._destroyed || go == null || go._isAsset || go._awaitingLoad)
            {
                return;
            }
            bool live = go.activeInHierarchy;
            var script = component as MonoBehaviour;
            if (live && !component._awakeCalled)
            {
                component._awakeCalled = true;
                Guard(component.EngineAwake);
                if (script != null)
                {
                    EngineMessages.Send(script, "Awake");
                }
                if (component._destroyed)
                {
                    return;
                }
                live = go.activeInHierarchy;
            }
            bool on = live && component.EngineEnabled;
            if (on && !component._enabledSent)
            {
                component._enabledSent = true;
                Guard(component.EngineOnEnable);
                if (script != null)
                {
                    EngineMessages.Send(script, "OnEnable");
                }
            }
            else if (!on && component._enabledSent)
            {
                component._enabledSent = false;
                Guard(component.EngineOnDisable);
                if (script != null)
                {
                    EngineMessages.Send(script, "OnDisable");
                }
            }
            if (!go.activeInHierarchy && script != null)
            {
                EngineScheduler.StopAll(script);
            }
        }

        // Refresh for an object and everything under it, parents first.
        internal static void RefreshTree(GameObject go)
        {
            if (go._destroyed)
            {
                return;
            }
            foreach (Component component in go._components.ToArray())
            {
                Refresh(component);
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                RefreshTree(child._gameObject);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value)
            {
                return;
            }
            go._activeSelf = value;
            RefreshTree(go);
        }

        // After a parent change: an object under an asset becomes an asset; the messages follow
        // a change of activeInHierarchy.
        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            Transform parent = go._transform._parent;
            if (parent != null && parent._gameObject._isAsset && !go._isAsset)
            {
                MakeAsset(go);
                return;
            }
            if (wasActive != go.activeInHierarchy)
            {
                RefreshTree(go);
            }
        }

        // Takes an object and its children out of the scene, as prefab assets.
        internal static void MakeAsset(GameObject go)
        {
            go._isAsset = true;
            go._awaitingLoad = false;
            foreach (Transform child in go._transform._children)
            {
                MakeAsset(child._gameObject);
            }
        }

        // Wakes a cloned hierarchy: it joins the scene (or the assets), then gets Awake and OnEnable.
        internal static void AddClone(GameObject root)
        {
            Transform parent = root._transform._parent;
            bool asset = PrefabDepth > 0 || (parent != null && parent._gameObject._isAsset);
            AddTree(root, asset);
            if (!asset && !root._awaitingLoad)
            {
                RefreshTree(root);
            }
        }

        static void AddTree(GameObject go, bool asset)
        {
            go._isAsset = asset;
            if (!asset)
            {
                GameObjects.Add(go);
                Components.AddRange(go._components);
                if (_loading != null)
                {
                    go._awaitingLoad = true;
                    _loading.Add(go);
                }
            }
            foreach (Transform child in go._transform._children)
            {
                AddTree(child._gameObject, asset);
            }
        }

        // Runs code that builds objects, then wakes them all as a scene load does (Awake and
        // OnEnable after the whole build, in creation order).
        internal static void Build(Action build)
        {
            if (_loading != null)
            {
                build();
                return;
            }
            var loading = new List<GameObject>();
            _loading = loading;
            try
            {
                build();
            }
            finally
            {
                _loading = null;
                foreach (GameObject go in loading)
                {
                    go._awaitingLoad = false;
                }
                foreach (GameObject go in loading)
                {
                    if (!go._destroyed && !go._isAsset)
                    {
                        foreach (Component component in go._components.ToArray())
                        {
                            Refresh(component);
                        }
                    }
                }
            }
        }

        // Start for every enabled script that has not started, before its first Update.
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Component component in Components.ToArray())
                {
                    var script = component as MonoBehaviour;
                    if (script != null && script._enabledSent && !script._startCalled && !script._destroyed &&
                        !script._gameObject._isAsset)
                    {
                        any = true;
                        script._startCalled = true;
                        EngineMessages.Send(script, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        // Update, FixedUpdate or LateUpdate for every started, enabled script.
        internal static void CallFrameMessage(string name)
        {
            foreach (Component component in Components.ToArray())
            {
                var script = component as MonoBehaviour;
                if (script == null || !script._enabledSent || !script._startCalled || script._destroyed ||
                    script._gameObject._isAsset)
                {
                    continue;
                }
                Action call = script.FrameCaller(name);
                if (call == null)
                {
                    continue;
                }
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            if (delay > 0f)
            {
                _timedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.TimeExact + delay));
            }
            else if (_pendingSet.Add(obj))
            {
                _pendingDestroy.Add(obj);
            }
        }

        // End of frame: the destroys asked for (and those whose delay ran out) happen now.
        internal static void RunDestroys()
        {
            for (int i = _timedDestroy.Count - 1; i >= 0; i--)
            {
                if (Time.TimeExact + Time.Epsilon >= _timedDestroy[i].Value)
                {
                    Destroy(_timedDestroy[i].Key, 0f);
                    _timedDestroy.RemoveAt(i);
                }
            }
            while (_pendingDestroy.Count > 0)
            {
                Object[] batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                _pendingSet.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj._destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                DestroyGameObject(go);
            }
            else if (component is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'. " +
                               "If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (component != null)
            {
                DestroyComponent(component);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    EngineMessages.Send(obj, "OnDisable");
                    EngineMessages.Send(obj, "OnDestroy");
                }
                obj._destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            var tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component component in go._components.ToArray())
                {
                    Disable(component);
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component component in go._components.ToArray())
                {
                    SendDestroy(component);
                }
            }
            foreach (GameObject go in tree)
            {
                go._destroyed = true;
                foreach (Component component in go._components)
                {
                    Forget(component);
                }
            }
            Transform parent = root._transform._parent;
            if (parent != null)
            {
                parent._children.Remove(root._transform);
            }
        }

        /// <summary>
        /// The component is removed even if a RequireComponent on another component of the same
        /// object needs it. Unity refuses to destroy such a component and logs an error.
        /// </summary>
        static void DestroyComponent(Component component)
        {
            Disable(component);
            SendDestroy(component);
            Forget(component);
            component._gameObject._components.Remove(component);
        }

        static void Disable(Component component)
        {
            if (!component._enabledSent)
            {
                return;
            }
            component._enabledSent = false;
            Guard(component.EngineOnDisable);
            var script = component as MonoBehaviour;
            if (script != null)
            {
                EngineMessages.Send(script, "OnDisable");
            }
        }

        static void SendDestroy(Component component)
        {
            if (!component._awakeCalled || component._destroyed)
            {
                return;
            }
            Guard(component.EngineOnDestroy);
            var script = component as MonoBehaviour;
            if (script != null)
            {
                EngineMessages.Send(script, "OnDestroy");
            }
        }

        static void Forget(Component component)
        {
            component._destroyed = true;
            var script = component as MonoBehaviour;
            if (script != null)
            {
                EngineScheduler.StopAll(script);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go._transform._children)
            {
                Collect(child._gameObject, tree);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject;
            var component = target as Component;
            if (go == null && component != null)
            {
                go = component._gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go._transform._parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._dontDestroyOnLoad = true;
        }

        // Loads a scene now: destroys the roots not kept with DontDestroyOnLoad, builds the new
        // scene and wakes it, then sends OnLevelWasLoaded(index) to every live script.
        internal static void LoadScene(string name, int index, Func<string, bool> build)
        {
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (!go._destroyed && !go._isAsset && go._transform._parent == null && !go._dontDestroyOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
            Compact();
            Application.EngineLoadedLevel = index;
            Application.EngineLoadedLevelName = name;
            bool built = false;
            Build(() => built = build(name));
            if (!built)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder made it.");
            }
            foreach (Component component in Components.ToArray())
            {
                var script = component as MonoBehaviour;
                if (script != null && script._awakeCalled && !script._destroyed && !script._gameObject._isAsset &&
                    script._gameObject.activeInHierarchy)
                {
                    EngineMessages.Send(script, "OnLevelWasLoaded", index, true);
                }
            }
        }

        // Drops destroyed objects and assets from the scene lists.
        internal static void Compact()
        {
            GameObjects.RemoveAll(go => go._destroyed || go._isAsset);
            Components.RemoveAll(c => c._destroyed || c._gameObject == null || c._gameObject._isAsset);
        }

        // Destroys everything (with messages) and forgets it: a fresh world.
        internal static void EngineReset()
        {
            _loading = null;
            PrefabDepth = 0;
            foreach (GameObject go in GameObjects.ToArray())
            {
                if (!go._destroyed && go._transform._parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            GameObjects.Clear();
            Components.Clear();
            _pendingDestroy.Clear();
            _pendingSet.Clear();
            _timedDestroy.Clear();
        }

        // Scene objects (active in the hierarchy) and components on them, of a type.
        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in GameObjects)
                {
                    if (!go._destroyed && !go._isAsset && (includeInactive || go.activeInHierarchy))
                    {
                        found.Add(go);
                    }
                }
                return found;
            }
            foreach (Component component in Components)
            {
                if (type.IsInstanceOfType(component) && !component._destroyed && component._gameObject != null &&
                    !component._gameObject._isAsset && (includeInactive || component._gameObject.activeInHierarchy))
                {
                    found.Add(component);
                }
            }
            return found;
        }

        // Scene root objects in creation order.
        internal static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in GameObjects)
            {
                if (!go._destroyed && !go._isAsset && go._transform._parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        static void Guard(Action hook)
        {
            try
            {
                hook();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void AddRequired(GameObject go, Type type)
        {
            if (type != null && !type.IsAbstract && !type.IsInterface && go.GetComponent(type) == null)
            {
                AddComponent(go, type);
            }
        }
    }
}
