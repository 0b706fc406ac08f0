// Plain stand-in for Unity's coroutine machinery. A coroutine runs at once up to its first yield;
// then it resumes after Update (null, WaitForSeconds in game time, WaitForSecondsRealtime, another
// Coroutine), after a fixed step (WaitForFixedUpdate) or at the end of the frame
// (WaitForEndOfFrame). A yielded IEnumerator runs nested, at once. Coroutines stop when their
// object is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal enum EnginePhase
    {
        Fixed,
        Update,
        EndOfFrame
    }

    internal static class EngineScheduler
    {
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static int _fixedSteps;
        static int _endsOfFrame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: the routine is null.");
                return null;
            }
            GameObject go = owner.gameObject;
            if (owner._destroyed || go == null || go._isAsset || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" +
                               (go == null ? "" : go.name) + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                if (coroutine.Owner == (object)owner && match(coroutine))
                {
                    coroutine.Done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
        }

        // Resumes the coroutines whose wait ends in this phase.
        internal static void Run(EnginePhase phase)
        {
            if (phase == EnginePhase.Fixed)
            {
                _fixedSteps++;
            }
            else if (phase == EnginePhase.EndOfFrame)
            {
                _endsOfFrame++;
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.Done)
                {
                    continue;
                }
                MonoBehaviour owner = coroutine.Owner;
                if (owner._destroyed || !owner.gameObject.activeInHierarchy)
                {
                    coroutine.Done = true;
                    continue;
                }
                if (Ready(coroutine, phase))
                {
                    Step(coroutine);
                }
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        internal static void EngineReset()
        {
            _coroutines.Clear();
            _fixedSteps = 0;
            _endsOfFrame = 0;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine coroutine)
        {
            while (!coroutine.Done)
            {
                IEnumerator top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.Done = true;
                    return;
                }
                if (coroutine.Done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    if (coroutine.Stack.Count == 0)
                    {
                        Finish(coroutine);
                    }
                    continue;
                }
                object yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }
                Wait(coroutine, yielded);
                return;
            }
        }

        // An ended coroutine lets those that yielded it go on at once.
        static void Finish(Coroutine coroutine)
        {
            coroutine.Done = true;
            foreach (Coroutine waiter in _coroutines.ToArray())
            {
                if (!waiter.Done && waiter.Waiting == coroutine && !waiter.Owner._destroyed &&
                    waiter.Owner.gameObject.activeInHierarchy)
                {
                    waiter.Waiting = null;
                    Step(waiter);
                }
            }
        }

        static void Wait(Coroutine coroutine, object yielded)
        {
            coroutine.Waiting = yielded;
            coroutine.YieldFrame = Time.frameCount;
            var seconds = yielded as WaitForSeconds;
            var realtime = yielded as WaitForSecondsRealtime;
            if (seconds != null)
            {
                coroutine.ResumeAt = Time.TimeExact + seconds.Seconds;
            }
            else if (realtime != null)
            {
                coroutine.ResumeAt = Time.RealtimeExact + realtime.waitTime;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                coroutine.PhaseMark = _fixedSteps;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                coroutine.PhaseMark = _endsOfFrame;
            }
        }

        static bool Ready(Coroutine coroutine, EnginePhase phase)
        {
            object waiting = coroutine.Waiting;
            if (waiting is WaitForFixedUpdate)
            {
                return phase == EnginePhase.Fixed && _fixedSteps > coroutine.PhaseMark;
            }
            if (waiting is WaitForEndOfFrame)
            {
                return phase == EnginePhase.EndOfFrame && _endsOfFrame > coroutine.PhaseMark;
            }
            if (phase != EnginePhase.Update)
            {
                return false;
            }
            var inner = waiting as Coroutine;
            if (inner != null)
            {
                return inner.Done;
            }
            if (Time.frameCount <= coroutine.YieldFrame)
            {
                return false;
            }
            if (waiting is WaitForSeconds)
            {
                return Time.TimeExact + Time.Epsilon >= coroutine.ResumeAt;
            }
            if (waiting is WaitForSecondsRealtime)
            {
                return Time.RealtimeExact + Time.Epsilon >= coroutine.ResumeAt;
            }
            return true;
        }
    }
}
