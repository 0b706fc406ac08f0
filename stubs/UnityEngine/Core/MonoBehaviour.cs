// Plain stand-in for Unity's MonoBehaviour: coroutines (StartCoroutine by enumerator and
// StopAllCoroutines). Its messages (Awake, Start, Update...) are found by reflection, see
// EngineMessages.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _startCalled;
        Dictionary<string, System.Action> _frameCallers;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineScheduler.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            EngineScheduler.StopAll(this);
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
