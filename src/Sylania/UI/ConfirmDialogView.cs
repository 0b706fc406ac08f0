/*
 * A two-button confirm panel: Show stores the callbacks and activates the panel, and either button
 * hides it before running its callback.
 */
using UnityEngine;

namespace Sylania.UI
{
	public class ConfirmDialogView: MonoBehaviour
	{
		[SerializeField]
		protected UIButton AcceptBtn;

		[SerializeField]
		protected UIButton DeclineBtn;
		
		protected VoidDelegate OnAccept;
		protected VoidDelegate OnDecline;

		private void Awake()
		{
			EventDelegate.Add(AcceptBtn.onClick, OnAcceptPress);
			EventDelegate.Add(DeclineBtn.onClick, OnDeclinePress);
		}

		private void OnAcceptPress()
		{
			Close();
			// Unlike the decline callback, OnAccept is called without a null check, so Show needs
			// a non-null accept callback.
			OnAccept();
		}

		private void OnDeclinePress()
		{
			Close();
			if (OnDecline != null)
			{
				OnDecline();
			}
		}

		void Close()
		{
			gameObject.SetActive(false);
		}

		public void Show(VoidDelegate onAccept, VoidDelegate onDecline = null)
		{
			OnAccept = onAccept;
			OnDecline = onDecline;
			gameObject.SetActive(true);
		}

		public delegate void VoidDelegate();
	}
}
