// Plain stand-in for Unity's yield instructions: YieldInstruction, WaitForSeconds (game time),
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation and Coroutine.
// EngineScheduler does the waiting.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    // Counts real time, so it runs on while timeScale is 0.
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A scene load, done at the end of the frame it was asked for; nothing waits on one here.
    public class AsyncOperation : YieldInstruction
    {
    }

    // A running coroutine: its stack of enumerators (nested ones on top) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int YieldFrame;
        internal double ResumeAt;
        internal int PhaseMark;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }
}
