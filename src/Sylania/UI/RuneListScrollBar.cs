/*
 * Holds the scroll bar thumb at 0.05 by ignoring every value assigned to barSize.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class RuneListScrollBar : UIScrollBar
    {
        public override float barSize
        {
            get { return base.barSize; }
            set
            {
                // dirty hack
                base.barSize = 0.05f;
            }
        }
    }
}
