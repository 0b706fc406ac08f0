/*
 * Holds a serialized scale modifier, 2 by default, and nothing else.
 */
using UnityEngine;

namespace Sylania
{
    public class UIScaleOnMobile : MonoBehaviour
    {
        [SerializeField] private float _scaleModifier = 2f;

    }
}
