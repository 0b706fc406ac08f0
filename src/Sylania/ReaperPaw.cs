/*
 * Paw rotated by a TweenRotation: Open plays it in reverse and Close plays it forward. Points that
 * touch its trigger are passed to TrickElement.OnPointHit, so TrickElement must be set before any
 * point arrives.
 */
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof(TweenRotation))]
    public class ReaperPaw : MonoBehaviour
    {
        TweenRotation _rotTween;

        public OneTrickElement TrickElement { get; set; }
        
        void Awake()
        {
            _rotTween = GetComponent<TweenRotation>();
        }

        public void Open()
        {
            _rotTween.PlayReverse();            
        }

        public void Close()
        {
            _rotTween.PlayForward();
        }
        
        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.gameObject.CompareTag("Point"))
            {
                TrickElement.OnPointHit(col.gameObject.GetComponent<Point>());
            }
        }
    }
}
