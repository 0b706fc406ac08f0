/*
 * Base for dialogs that open beside a UI element: Show moves the container to that element's
 * height plus an offset, keeping x and z, and the dialog destroys its own object once the closing
 * tween finishes.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class FoldedDialog : BaseAnimatedDialog
    {

        [SerializeField]
        protected Transform Container;

        #region Show / Hide

        public virtual void Show(Transform element, float yOffset = 0)
        {
            var pos = Container.position;
            pos.y = element.position.y + yOffset;
            Container.position = pos;

            OnShow();
        }

        protected override void OnReverseTweenFinished()
        {
            base.OnReverseTweenFinished();
            Destroy(gameObject);
        }
        #endregion
    }
}
