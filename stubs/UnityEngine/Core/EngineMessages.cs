// Plain stand-in for Unity's script messages: finds a script's message methods (Awake, Update,
// OnTriggerEnter2D, whatever SendMessage names) by reflection, private ones and those of base
// classes too, with no or one parameter, and calls them. An exception thrown by a script is logged
// and the engine goes on, as in Unity; a message that returns an IEnumerator runs as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineMessages
    {
        const BindingFlags Declared =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> _cache =
            new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // The methods of that name with at most one parameter, the most derived class first.
        internal static MethodInfo[] Find(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!_cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                _cache[type] = byName;
            }
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Declared))
                {
                    if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length <= 1)
                    {
                        list.Add(method);
                    }
                }
            }
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        // The method that takes the argument, else one without parameters, else one whose parameter
        // gets its default.
        internal static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
        {
            MethodInfo[] methods = Find(type, name);
            if (methods.Length == 0)
            {
                return null;
            }
            if (hasArg)
            {
                foreach (MethodInfo method in methods)
                {
                    ParameterInfo[] ps = method.GetParameters();
                    if (ps.Length == 1 && Accepts(ps[0].ParameterType, arg))
                    {
                        return method;
                    }
                }
            }
            foreach (MethodInfo method in methods)
            {
                if (method.GetParameters().Length == 0)
                {
                    return method;
                }
            }
            return hasArg ? null : methods[0];
        }

        // Calls the method; an IEnumerator it returns runs as a coroutine of the script.
        internal static void Call(MethodInfo method, object target, object arg)
        {
            ParameterInfo[] ps = method.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type type = ps[0].ParameterType;
                args = new[] { arg ?? (type.IsValueType ? Activator.CreateInstance(type) : null) };
            }
            object result;
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            var routine = result as IEnumerator;
            var script = target as MonoBehaviour;
            if (routine != null && script != null)
            {
                script.StartCoroutine(routine);
            }
        }

        // Sends a message without argument to one object (Awake, OnEnable, Start...); false when it
        // has no such method.
        internal static bool Send(object target, string name)
        {
            MethodInfo method = Pick(target.GetType(), name, null, false);
            if (method == null)
            {
                return false;
            }
            Call(method, target, null);
            return true;
        }

        // Sends a message with an argument (OnLevelWasLoaded, SendMessage...); false without receiver.
        internal static bool Send(object target, string name, object arg, bool hasArg)
        {
            MethodInfo method = Pick(target.GetType(), name, arg, hasArg);
            if (method == null)
            {
                return false;
            }
            Call(method, target, arg);
            return true;
        }

        // A fast caller for a per-frame message (Update, FixedUpdate, LateUpdate), or null.
        internal static Action FrameCaller(MonoBehaviour script, string name)
        {
            MethodInfo method = Pick(script.GetType(), name, null, false);
            if (method == null)
            {
                return null;
            }
            if (method.GetParameters().Length == 0 && method.ReturnType == typeof(void))
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), script, method);
            }
            return () => Call(method, script, null);
        }

        static bool Accepts(Type type, object arg)
        {
            return arg == null ? !type.IsValueType : type.IsInstanceOfType(arg);
        }
    }
}
