/*
 * Scrollable store panel: the up and down handlers move the scroll view by _scrollSpeed in either
 * direction, and Show stores an optional callback that Close runs after the base close.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class MobileStoreDialog : BaseMenu
    {
        [SerializeField]
        private float _scrollSpeed = 5;

        [SerializeField]
        private UIScrollView _scrollView;

        protected EventDelegate.Callback OnClose;

        public void ScrollUp()
        {
            _scrollView.Scroll(_scrollSpeed);
        }

        public void ScrollDown()
        {
            _scrollView.Scroll(-_scrollSpeed);
        }

        public void Show(EventDelegate.Callback onClose)
        {
            OnShow();
            this.gameObject.SetActive(true);
            OnClose = onClose;
        }

        public override void Close()
        {
            base.Close();
            if(OnClose != null)
                OnClose();
        }
    }
}
