using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
    /// <summary>
    /// One rune in the evolution panel, in the inventory, a build slot or the combiner. Hovering it
    /// shows its level in the panel's tooltip.
    /// </summary>
    public class RuneView : BaseObject
    {
        [SerializeField] protected UISprite RuneSprite;

        public Runes.RuneType Type { get; private set; }
        public int Level { get; private set; }

        private Signal<int, Vector2> _showTooltipSignal;
        private Signal _hideTooltipSignal;
        private UIScrollView _scrollView;
        private Signal _sortSignal;

        public void Initialize(int level, Runes.RuneType type, Signal<int, Vector2> showTooltipSignal, Signal hideTooltipSignal, UIScrollView scrollView, Signal sortSignal)
        {
            Level = level;
            Type = type;
            _showTooltipSignal = showTooltipSignal;
            _hideTooltipSignal = hideTooltipSignal;
            _scrollView = scrollView;
            _sortSignal = sortSignal;

            RuneSprite.spriteName = Runes.GetSpriteName(type, level);
        }

        /// <summary>
        /// Lays the inventory's scroll view out again from its start, after runes came into it or
        /// left it.
        /// </summary>
        public void ResetScrollView()
        {
            _scrollView.ResetPosition();
            _scrollView.OnScrollBar();
        }

        /// <summary>
        /// Asks the panel to sort its inventory; the signal is the panel's, shared by all runes.
        /// </summary>
        public void SortInventory()
        {
            _sortSignal.Dispatch();
        }

        private void OnHover(bool isOver)
        {
            if (isOver)
            {
                _showTooltipSignal.Dispatch(Level, CachedTransform.position);
            }
            else
            {
                _hideTooltipSignal.Dispatch();
            }
        }
    }
}
