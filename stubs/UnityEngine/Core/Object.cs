// Plain stand-in for Unity's Object: name, instance id, Unity's null semantics (a destroyed object
// compares equal to null and is false as a bool), Destroy (deferred to the end of the frame),
// DestroyImmediate, DontDestroyOnLoad, Instantiate and FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each instance takes the next id from a shared counter that starts at 1, and that id is also
    /// its hash code. A Component reads and writes its GameObject's name instead of its own.
    /// Destruction, cloning and lookup are passed to EngineWorld and EngineCloner.
    /// </summary>
    public class Object
    {
        static int _nextId;

        readonly int _instanceId;
        string _name = "";
        internal bool _destroyed;

        public Object()
        {
            _instanceId = ++_nextId;
        }

        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && component._gameObject != null ? component._gameObject.name : _name;
            }
            set
            {
                var component = this as Component;
                if (component != null && component._gameObject != null)
                {
                    component._gameObject.name = value;
                }
                else
                {
                    _name = value ?? "";
                }
            }
        }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var obj = other as Object;
            if ((object)obj == null && other != null)
            {
                return false;
            }
            return this == obj;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x._destroyed;
            bool yNull = (object)y == null || y._destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return (object)exists != null && !exists._destroyed;
        }

        public static void Destroy(Object obj)
        {
            EngineWorld.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineWorld.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineWorld.DestroyNow(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored and the object is always destroyed, while Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            EngineWorld.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            EngineWorld.DontDestroyOnLoad(target);
        }

        public static Object Instantiate(Object original)
        {
            return EngineCloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return EngineCloner.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return EngineCloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        // Components of active objects (enabled or not), or active GameObjects; creation order.
        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = EngineWorld.FindAll(type, false);
            return found.Count > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineWorld.FindAll(type, false).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = EngineWorld.FindAll(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }
    }
}
