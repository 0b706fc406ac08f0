using UnityEngine;

namespace Sylania.UI
{
    /// <summary>
    /// Drags a rune view, by NGUI's drag messages or by StartDrag and Drop: from the inventory, a
    /// build slot or the combiner, onto a slot, the combiner or back into the inventory. While
    /// dragged the rune is in no table but under the transition parent.
    /// </summary>
    [RequireComponent(typeof(RuneView))]
    public class DragAndDropRune : MonoBehaviour
    {
        public static DragAndDropRune CurrentDragRune { get; private set; }

        public RuneView View { get; private set; }

        private Transform _transitionParent;
        private Transform _inventoryParent;

        public void Initialize(Transform transitionParent, Transform inventoryParent)
        {
            _transitionParent = transitionParent;
            _inventoryParent = inventoryParent;
            View = GetComponent<RuneView>();
        }

        private void OnDragStart()
        {
            StartDrag();
        }

        /// <summary>
        /// The delta is in screen pixels, which are the UI root's units.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (CurrentDragRune == this)
            {
                View.CachedTransform.localPosition += (Vector3) delta;
            }
        }

        private void OnDragEnd()
        {
            Drop(UICamera.hoveredObject);
        }

        private void OnDestroy()
        {
            if (CurrentDragRune == this)
            {
                CurrentDragRune = null;
            }
        }

        /// <summary>
        /// Takes the rune out of its slot or the combiner.
        /// </summary>
        public void StartDrag()
        {
            if (CurrentDragRune)
            {
                return;
            }

            RuneSlot slot = GetComponentInParent<RuneSlot>();
            if (slot)
            {
                slot.ReleaseRune();
            }
            RuneCombiner combiner = GetComponentInParent<RuneCombiner>();
            if (combiner)
            {
                combiner.RemoveRune(View);
            }

            View.CachedTransform.parent = _transitionParent;
            RepositionInventory();
            CurrentDragRune = this;
        }

        /// <summary>
        /// Drops the rune on what is under the pointer: a slot (whose rune goes back to the
        /// inventory) or the combiner; anywhere else it goes back to the inventory.
        /// </summary>
        public void Drop(GameObject surface)
        {
            if (CurrentDragRune != this)
            {
                return;
            }
            CurrentDragRune = null;

            RuneSlot slot = surface ? surface.GetComponentInParent<RuneSlot>() : null;
            RuneCombiner combiner = surface ? surface.GetComponentInParent<RuneCombiner>() : null;
            if (slot)
            {
                if (slot.Rune != null)
                {
                    slot.EjectRune();
                }
                slot.OnRunePlaced(View);
            }
            else if (combiner)
            {
                combiner.PutRune(View);
            }
            else
            {
                ReturnToInventory();
            }
        }

        public void ReturnToInventory()
        {
            View.CachedTransform.parent = _inventoryParent;
            View.ResetScrollView();
            View.SortInventory();
            RepositionInventory();
        }

        private void RepositionInventory()
        {
            _inventoryParent.GetComponent<UITable>().repositionNow = true;
        }
    }
}
