// Plain stand-in for Unity's ScriptableObject: a data asset. CreateInstance makes one and sends it
// Awake and OnEnable, as Unity does; Resources fills one from a JSON file.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = CreateBlank(type);
            Wake(instance);
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        // A new instance without messages (Resources fills it first, then wakes it).
        internal static ScriptableObject CreateBlank(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void Wake(ScriptableObject instance)
        {
            EngineMessages.Send(instance, "Awake");
            EngineMessages.Send(instance, "OnEnable");
        }
    }
}
