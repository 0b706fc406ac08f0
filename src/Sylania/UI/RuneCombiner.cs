using System.Collections.Generic;
using UnityEngine;

namespace Sylania.UI
{
    /// <summary>
    /// Takes runes of one type and level; once it holds RunesToCombine of them, they become one
    /// rune of the next level in the inventory.
    /// </summary>
    public class RuneCombiner : MonoBehaviour
    {
        [SerializeField] protected int RunesToCombine = 3;
        [SerializeField] protected UIGrid Grid;

        protected EvolutionPanelView PanelView;

        private readonly List<RuneView> _runes = new List<RuneView>();

        public void Initialize(EvolutionPanelView panelView)
        {
            PanelView = panelView;
        }

        /// <summary>
        /// A rune of the highest level, or of another type or level than those already in, goes
        /// back to the inventory.
        /// </summary>
        public void PutRune(RuneView rune)
        {
            if (rune.Level >= Runes.MaxLevel || _runes.Count > 0 && (_runes[0].Type != rune.Type || _runes[0].Level != rune.Level))
            {
                rune.GetComponent<DragAndDropRune>().ReturnToInventory();
                return;
            }

            _runes.Add(rune);
            rune.CachedTransform.parent = Grid.transform;
            Grid.repositionNow = true;

            if (_runes.Count >= RunesToCombine)
            {
                Combine();
            }
        }

        /// <summary>
        /// Lets the rune go, as when the player drags it away.
        /// </summary>
        public void RemoveRune(RuneView rune)
        {
            _runes.Remove(rune);
            Grid.repositionNow = true;
        }

        public void ReturnRunesToInventory()
        {
            foreach (RuneView rune in _runes)
            {
                rune.GetComponent<DragAndDropRune>().ReturnToInventory();
            }
            _runes.Clear();
        }

        /// <summary>
        /// The new rune is made by the panel, as the inventory's runes are; then the panel sorts
        /// the inventory.
        /// </summary>
        private void Combine()
        {
            RuneView first = _runes[0];
            PanelView.CreateInventoryRuneSignal.Dispatch(first.Type, first.Level + 1);
            first.SortInventory();

            foreach (RuneView rune in _runes)
            {
                Destroy(rune.gameObject);
            }
            _runes.Clear();
        }
    }
}
