// Plain stand-in for NGUI's EventDelegate: one entry of an event list (a button's onClick, a
// tween's onFinished...). An entry is either a C# callback or, as a prefab wires it in the
// inspector, a target script with a method name and optional object parameters (found by
// reflection, private too). Lists are executed over a copy, so handlers may change the list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// One argument passed to the target's method.
    /// </summary>
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;

        public Parameter()
        {
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;

    [NonSerialized]
    private Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        MethodInfo method = FindMethod();
        int count = method == null ? 0 : method.GetParameters().Length;
        parameters = new Parameter[count];
        for (int i = 0; i < count; i++)
        {
            parameters[i] = new Parameter();
        }
    }

    /// <summary>
    /// Runs the callback or the target's method; false when there is nothing to run.
    /// </summary>
    public bool Execute()
    {
        if (_callback != null)
        {
            _callback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return false;
        }
        MethodInfo method = FindMethod();
        if (method == null)
        {
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType().Name);
            return false;
        }
        object[] args = new object[method.GetParameters().Length];
        for (int i = 0; i < args.Length; i++)
        {
            if (parameters != null && i < parameters.Length && parameters[i] != null && parameters[i].obj != null)
            {
                args[i] = parameters[i].obj;
            }
        }
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException ex)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
        return true;
    }

    private MethodInfo FindMethod()
    {
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return null;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && method.GetParameters().Length <= 1)
                {
                    return method;
                }
            }
        }
        return null;
    }

    private bool Matches(Callback call)
    {
        return _callback != null && _callback.Equals(call);
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null)
        {
            return false;
        }
        if (_callback != null || other._callback != null)
        {
            return _callback != null && _callback.Equals(other._callback);
        }
        return target == other.target && methodName == other.methodName;
    }

    public override int GetHashCode()
    {
        return _callback != null ? _callback.GetHashCode() : (methodName == null ? 0 : methodName.GetHashCode());
    }

    /// <summary>
    /// Runs every entry of the list in order, over a copy of it. An exception in one entry is
    /// logged and the next entry still runs, as in NGUI.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        EventDelegate[] entries = list.ToArray();
        foreach (EventDelegate entry in entries)
        {
            if (entry == null)
            {
                continue;
            }
            try
            {
                entry.Execute();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Replaces the whole list with this one callback.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        EventDelegate entry = new EventDelegate(callback);
        list.Clear();
        list.Add(entry);
        return entry;
    }

    /// <summary>
    /// Adds the callback unless the list already holds it, and returns its entry.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Matches(callback))
            {
                return existing;
            }
        }
        EventDelegate entry = new EventDelegate(callback);
        list.Add(entry);
        return entry;
    }

    /// <summary>
    /// Removes the entry of this callback; false when the list does not hold it.
    /// </summary>
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
