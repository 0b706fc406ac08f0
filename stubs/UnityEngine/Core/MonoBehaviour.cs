// Plain stand-in for Unity's MonoBehaviour: coroutines (StartCoroutine by enumerator or by method
// name, StopCoroutine, StopAllCoroutines), Invoke, InvokeRepeating, CancelInvoke, IsInvoking and
// print. Its messages (Awake, Start, Update...) are found by reflection, see EngineMessages.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _startCalled;
        Dictionary<string, System.Action> _frameCallers;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineScheduler.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = EngineMessages.Pick(GetType(), methodName, value, value != null);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            var routine = (IEnumerator)method.Invoke(this, args);
            return EngineScheduler.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineScheduler.Stop(this, c => c.Routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineScheduler.Stop(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            EngineScheduler.Stop(this, c => c.MethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineScheduler.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineScheduler.Invoke(this, methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineScheduler.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineScheduler.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineScheduler.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineScheduler.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineScheduler.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // The script's Update, FixedUpdate or LateUpdate as a delegate, or null when it has none.
        internal System.Action FrameCaller(string name)
        {
            if (_frameCallers == null)
            {
                _frameCallers = new Dictionary<string, System.Action>();
            }
            System.Action call;
            if (!_frameCallers.TryGetValue(name, out call))
            {
                call = EngineMessages.FrameCaller(this, name);
                _frameCallers[name] = call;
            }
            return call;
        }
    }
}
