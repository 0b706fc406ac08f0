// Building blocks for the scenes and prefabs the start makes in code: objects with components,
// NGUI labels, sprites and buttons wired as the inspector would wire them.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Kit
    {
        /// <summary>A new object under the parent (or at the root) at a local position.</summary>
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static GameObject Go(string name, GameObject parent, float x = 0, float y = 0)
        {
            return Go(name, parent == null ? null : parent.transform, x, y);
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The component on the object (added when missing), its null serialized arrays and lists
        /// made empty, as Unity's serializer leaves them.
        /// </summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Fields))
                {
                    var type = field.FieldType;
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true);
                    if (serialized && !field.IsInitOnly && field.GetValue(component) == null && (type.IsArray || typeof(IList).IsAssignableFrom(type) && !type.IsAbstract))
                        field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                }
            }
            return component;
        }

        /// <summary>Sets fields by name (serialized fields are often protected), as the inspector does: name, value, name, value...</summary>
        public static T Set<T>(T target, params object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2)
                (Field(target.GetType(), (string)fields[i]) ?? throw new ArgumentException("no field " + fields[i])).SetValue(target, fields[i + 1]);
            return target;
        }

        /// <summary>A field's value by name, as Set finds it; null when the object has no such field.</summary>
        public static object Get(object target, string name)
        {
            return Field(target.GetType(), name)?.GetValue(target);
        }

        static FieldInfo Field(Type type, string name)
        {
            return type == null ? null : type.GetField(name, Fields) ?? Field(type.BaseType, name);
        }

        public static UILabel Label(GameObject parent, string name, string text = "")
        {
            var label = Add<UILabel>(Go(name, parent));
            label.text = text;
            return label;
        }

        public static UISprite Sprite(GameObject parent, string name, string spriteName = "")
        {
            var sprite = Add<UISprite>(Go(name, parent));
            sprite.spriteName = spriteName;
            return sprite;
        }

        /// <summary>
        /// A button with a collider whose onClick calls target.method, as a prefab wires it (this
        /// survives Instantiate); args fill the method's object parameters.
        /// </summary>
        public static UIButton Button(GameObject parent, string name, MonoBehaviour target = null, string method = null, params Object[] args)
        {
            var go = Go(name, parent);
            Add<BoxCollider2D>(go).isTrigger = true;
            Add<UISprite>(go);
            var button = Add<UIButton>(go);
            if (target != null)
                OnClick(button, target, method, args);
            return button;
        }

        public static void OnClick(UIButton button, MonoBehaviour target, string method, params Object[] args)
        {
            button.onClick.Add(Call(target, method, args));
        }

        public static EventDelegate Call(MonoBehaviour target, string method, params Object[] args)
        {
            var call = new EventDelegate(target, method);
            for (int i = 0; i < args.Length && i < call.parameters.Length; i++)
                call.parameters[i].obj = args[i];
            return call;
        }

        /// <summary>The NGUI root with its camera and the "UIDialogs" container that DialogsManager fills.</summary>
        public static GameObject UiRoot()
        {
            var root = Go("UI Root");
            Add<UIRoot>(root);
            Add<UIPanel>(root);
            var cam = Go("Camera", root);
            Add<Camera>(cam);
            Add<UICamera>(cam);
            var dialogs = Go("UIDialogs", root);
            dialogs.tag = "UIDialogs";
            Add<UIWidget>(dialogs);
            return root;
        }
    }
}
