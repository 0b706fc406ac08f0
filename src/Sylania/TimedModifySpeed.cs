/*
 * Component that removes itself when done. After _pauseToStart seconds it adds _speedModifier to
 * the element, and after another _time seconds it removes it again. If the flag is set, it then
 * sends the Point back into orbit from its current position. Finally it destroys itself. Setup
 * must be called before Start for its values to be used.
 */
using System.Collections;
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof(SceneElementBase))]
    public class TimedModifySpeed : MonoBehaviour
    {
        [SerializeField] float _time = 3f;
        [SerializeField] float _speedModifier = -100f;
        [SerializeField] float _pauseToStart;
        SceneElementBase _sceneElementBase;
        
        [SerializeField] bool _setPointKeepOrbit;
        
        public void Setup(float time, float modifier, float pauseToStart, bool setPointKeepOrbit = false)
        {
            _time = time;
            _speedModifier = modifier;
            _pauseToStart = pauseToStart;
            _setPointKeepOrbit = setPointKeepOrbit;
        }

        void Awake()
        {
            _sceneElementBase = GetComponent<SceneElementBase>();
        }

        void Start()
        {
            StartCoroutine(UpdateRoutine());
        }

        IEnumerator UpdateRoutine()
        {
            yield return new WaitForSeconds(_pauseToStart);
            
            _sceneElementBase.AddSpeedModifier(_speedModifier);
            yield return new WaitForSeconds(_time);
            _sceneElementBase.RemoveSpeedModifier(_speedModifier, SpeedModification.ModificationType.Absolute);
            
            if (_setPointKeepOrbit)
            {
                // When the flag is set, the object needs a Point component; only SceneElementBase
                // is required by the attribute.
                GetComponent<Point>().Start_KeepOrbit(transform.position);
            }
            
            Destroy(this);
        }
    }
}
