// Plain stand-in for Unity's FormerlySerializedAsAttribute (UnityEngine.Serialization): nothing uses
// it; it keeps the namespace that a game script's using directive names.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
