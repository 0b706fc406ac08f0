using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
    /// <summary>
    /// A build slot of the evolution panel; it holds one rune, laid under it as a child.
    /// </summary>
    public class RuneSlot : MonoBehaviour
    {
        public Signal<RuneSlot> RuneInjected = new Signal<RuneSlot>();
        public List<EventDelegate> RuneRemoved = new List<EventDelegate>();

        public RuneView Rune { get; private set; }

        /// <summary>
        /// Puts the rune in this slot. A rune of a loaded build comes in silently, as the stats
        /// refresh once the whole build is in.
        /// </summary>
        public void OnRunePlaced(RuneView rune, bool silent = false)
        {
            Rune = rune;
            rune.CachedTransform.parent = transform;
            rune.CachedTransform.localPosition = Vector3.zero;

            if (!silent)
            {
                RuneInjected.Dispatch(this);
            }
        }

        /// <summary>
        /// Lets the rune go, as when the player drags it away.
        /// </summary>
        public void ReleaseRune()
        {
            Rune = null;
            EventDelegate.Execute(RuneRemoved);
        }

        /// <summary>
        /// Sends the rune back to the inventory.
        /// </summary>
        public void EjectRune()
        {
            RuneView rune = Rune;
            ReleaseRune();
            rune.GetComponent<DragAndDropRune>().ReturnToInventory();
        }

        public void DisposeRune()
        {
            if (Rune == null)
            {
                return;
            }
            Destroy(Rune.gameObject);
            ReleaseRune();
        }
    }
}
