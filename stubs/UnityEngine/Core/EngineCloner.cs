// Plain stand-in for Unity's Instantiate: clones a GameObject hierarchy (or an asset) by making new
// instances of the same types and copying fields. Scripts and ScriptableObjects get their serialized
// fields copied (public or [SerializeField], of a type Unity serializes); engine components (types of
// this assembly) get all their fields. References into the cloned hierarchy point at the clones,
// also inside arrays, lists and [Serializable] classes, which are copied deeply; others are shared.
// Fields Unity does not serialize keep the values the new instance's constructor gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class EngineCloner
    {
        const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly object Skip = new object();
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays,
                                           Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var go = original as GameObject;
            var component = original as Component;
            if (go == null && component == null)
            {
                return CloneAsset(original);
            }
            GameObject source = go ?? component._gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            Place(root._transform, source._transform, parent, worldPositionStays, position, rotation);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            EngineWorld.AddClone(root);
            return go != null ? root : (Object)map[component];
        }

        // Whether Unity would serialize the field: public or [SerializeField], not static, readonly
        // or [NonSerialized], of a type Unity serializes.
        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || field.IsLiteral)
            {
                return false;
            }
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return SerializableType(field.FieldType, 0);
        }

        static bool SerializableType(Type type, int depth)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (depth > 2 || typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type == typeof(object))
            {
                return false;
            }
            if (type.IsArray)
            {
                // Unity does not serialize jagged arrays or lists of lists, but this stub accepts
                // them whenever the innermost element type passes, so such fields are copied into
                // clones.
                return type.GetArrayRank() == 1 && SerializableType(type.GetElementType(), depth + 1);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializableType(type.GetGenericArguments()[0], depth + 1);
            }
            return SerializableClass(type);
        }

        // A struct or class Unity serializes field by field: [Serializable] ones of the game, and the
        // engine's own (Color, Vector3, AnimationCurve...); not the framework's collections.
        static bool SerializableClass(Type type)
        {
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
            {
                return false;
            }
            string ns = type.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System."))
            {
                return false;
            }
            return type.Assembly == EngineAssembly || type.IsSerializable;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map,
                                    List<KeyValuePair<Component, Component>> pairs)
        {
            Transform sourceTransform = source._transform;
            var clone = new GameObject(sourceTransform.GetType(), source.name);
            clone._activeSelf = source._activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            Transform cloneTransform = clone._transform;
            cloneTransform._localPosition = sourceTransform._localPosition;
            cloneTransform._localRotation = sourceTransform._localRotation;
            cloneTransform._localScale = sourceTransform._localScale;
            map[source] = clone;
            map[sourceTransform] = cloneTransform;
            if (sourceTransform.GetType() != typeof(Transform))
            {
                pairs.Add(new KeyValuePair<Component, Component>(sourceTransform, cloneTransform));
            }
            foreach (Component component in source._components)
            {
                if (component is Transform || component._destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                var behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                }
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in sourceTransform._children)
            {
                GameObject childClone = CloneTree(child._gameObject, map, pairs);
                childClone._transform._parent = cloneTransform;
                cloneTransform._children.Add(childClone._transform);
            }
            return clone;
        }

        // Where the clone goes: Instantiate(original) keeps the original's world position and
        // rotation at the root; with a parent only, the local values stay (or the world ones with
        // worldPositionStays); with a position and rotation, those are its world values.
        static void Place(Transform clone, Transform source, Transform parent, bool worldPositionStays,
                          Vector3? position, Quaternion? rotation)
        {
            Vector3 worldPosition = source.position;
            Quaternion worldRotation = source.rotation;
            if (parent != null)
            {
                clone._parent = parent;
                parent._children.Add(clone);
            }
            if (position.HasValue)
            {
                clone.position = position.Value;
                clone.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                clone.position = worldPosition;
                clone.rotation = worldRotation;
            }
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Create(original.GetType());
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            var data = copy as ScriptableObject;
            if (data != null)
            {
                ScriptableObject.Wake(data);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in FieldsOf(source.GetType()))
            {
                object value = CloneValue(field.GetValue(source), EngineField(field), map, 0);
                if (value != Skip)
                {
                    field.SetValue(target, value);
                }
            }
        }

        static bool EngineField(FieldInfo field)
        {
            return field.DeclaringType.Assembly == EngineAssembly;
        }

        // The fields a clone copies, from the type down to (not into) the core base classes.
        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (_fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) &&
                                t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) &&
                                t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    bool engine = t.Assembly == EngineAssembly;
                    if (engine ? !field.IsStatic && !field.IsLiteral : IsSerialized(field))
                    {
                        list.Add(field);
                    }
                }
            }
            fields = list.ToArray();
            _fields[type] = fields;
            return fields;
        }

        // The value for the clone's field, or Skip to leave the clone's own value.
        static object CloneValue(object value, bool engine, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone, whereas Unity's serializer does not keep null
            // for a [Serializable] custom class field and gives the clone a new instance instead.
            if (value == null)
            {
                return null;
            }
            var obj = value as Object;
            if ((object)obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            var action = value as Delegate;
            if (action != null)
            {
                return engine ? Retarget(action, map) : Skip;
            }
            if (depth > 10)
            {
                return Skip;
            }
            var array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return engine ? value : Skip;
                }
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = array.GetValue(i);
                    object cloned = CloneValue(item, engine, map, depth + 1);
                    copy.SetValue(cloned == Skip ? item : cloned, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object cloned = CloneValue(item, engine, map, depth + 1);
                    list.Add(cloned == Skip ? item : cloned);
                }
                return list;
            }
            if (type.IsValueType)
            {
                return CopyStruct(value, engine, map, depth);
            }
            if (SerializableClass(type))
            {
                object copy = Create(type);
                foreach (FieldInfo field in FieldsOf(type))
                {
                    object cloned = CloneValue(field.GetValue(value), engine || EngineField(field), map, depth + 1);
                    if (cloned != Skip)
                    {
                        field.SetValue(copy, cloned);
                    }
                }
                return copy;
            }
            return Skip;
        }

        // A struct is copied whole; its reference fields are cloned as above.
        static object CopyStruct(object boxed, bool engine, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in boxed.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsValueType && (field.FieldType.IsPrimitive || field.FieldType.IsEnum))
                {
                    continue;
                }
                object value = field.GetValue(boxed);
                object cloned = CloneValue(value, engine || EngineField(field), map, depth + 1);
                if (cloned != Skip && !ReferenceEquals(cloned, value))
                {
                    field.SetValue(boxed, cloned);
                }
            }
            return boxed;
        }

        // A delegate on a cloned object's method is pointed at the clone.
        static Delegate Retarget(Delegate action, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate single in action.GetInvocationList())
            {
                var target = single.Target as Object;
                Object mapped;
                Delegate part = single;
                if ((object)target != null && map.TryGetValue(target, out mapped))
                {
                    part = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
                }
                result = Delegate.Combine(result, part);
            }
            return result;
        }

        static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
