/*
 * Confirmation dialog placed beside an element: each button runs its stored callback and then
 * closes. onYes is invoked without a null check, so Show needs one; onNo may be null.
 */
using UnityEngine;

namespace Sylania.UI
{
    public class YesNoDialog : FoldedDialog
    {
        protected EventDelegate.Callback OnYes;
        protected EventDelegate.Callback OnNo;

        public void Show(Transform element, EventDelegate.Callback onYes, EventDelegate.Callback onNo = null)
        {
            OnYes = onYes;
            OnNo = onNo;
            Show(element);
        }
        public void OnYesPressed()
        {
            OnYes();
            Close();
        }

        public void OnNoPressed()
        {
			if(OnNo != null){
				OnNo();
			}
            Close();
        }
    }
}
