/*
 * Fires the UnityEvents set in the Inspector whenever this component or its GameObject is enabled
 * or disabled.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Sylania
{
public class ActionsOnEnableDisable : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _actionOnEnable;

    [SerializeField]
    private UnityEvent _actionOnDisable;

    private void OnEnable()
    {
        _actionOnEnable.Invoke();
    }

    private void OnDisable()
    {
        _actionOnDisable.Invoke();
    }
}
}
