/*
 * Shows a rune level as text at a world or local position shifted by Offset, and fades it in or
 * out with the tweeners found in Awake. Without tweeners, Hide deactivates the object instead.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class RuneTooltip : BaseObject
    {
        [SerializeField] protected UILabel Label;
        [SerializeField] protected Vector2 Offset;

        protected UITweener[] Tweens;

        void Awake()
        {
            Tweens = GetComponents<UITweener>();
        }

        public void Show(int level, Vector2 pos, bool isLocalPos = false)
        {
            Label.text = level.ToString();
            SetPosition(pos, Offset, isLocalPos);
            // The object is activated before the tweens start so they can run.
            gameObject.SetActive(true);
            if (Tweens != null && Tweens.Length > 0)
            {
                foreach (UITweener tweener in Tweens)
                {
                    tweener.PlayForward();
                }    
            }
        }

        public void Hide()
        {
            if (Tweens != null && Tweens.Length > 0)
            {
                foreach (UITweener tweener in Tweens)
                {
                    tweener.PlayReverse();
                }    
                // With tweeners the object stays active and only the reversed tweens hide it.
                return;
            }

            gameObject.SetActive(false);
        }

        public void SetPosition(Vector3 pos, Vector3 offset, bool isLocalPos = false)
        {
            // Both vectors are copies, so clearing z here leaves the caller's values unchanged.
            offset.z = pos.z = 0;
            if (isLocalPos)
            {
                CachedTransform.localPosition = pos;    
            }
            else
            {
                CachedTransform.position = pos;
            }
            // The offset is applied in local space whichever space set the base position.
            CachedTransform.localPosition += offset;
        }
    }
}
