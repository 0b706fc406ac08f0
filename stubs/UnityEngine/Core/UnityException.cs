// Plain stand-in for Unity's UnityException: what the engine throws for a misuse (a child index
// out of bounds...).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
