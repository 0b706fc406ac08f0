/*
 * Pool entry dialog. Initialize stores the escape signal, binds the sphere button to loading the
 * pool scene, shows win and loss counts from UserSettings and opens the menu. The dialog is
 * destroyed once its closing tween ends.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
	public class PoolDialog : BaseMenu
	{
        [SerializeField]
        protected UIButton SphereBtn;
	    [SerializeField]
	    protected UILabel WinsLabel;
	    [SerializeField]
	    protected UILabel LosesLabel;
        protected Signal OnEscapeClose;

        public void Initialize(Signal onEscapeClose)
        {
            this.OnEscapeClose = onEscapeClose;
            // EventDelegate.Set replaces any earlier handlers, so repeated Initialize calls do not
            // stack PlayPool.
            EventDelegate.Set(this.SphereBtn.onClick, PlayPool);
	        FillStats();
            OnShow();
        }

	    void FillStats()
	    {
	        WinsLabel.text = UserSettings.Instance.PoolWins.ToString();
	        LosesLabel.text = UserSettings.Instance.PoolLoses.ToString();
	    }

        void PlayPool()
        {
            Close();
            Application.LoadLevel("pool");
        }

        protected override void HandleEscapeBtn()
        {
            base.HandleEscapeBtn();
            // OnEscapeClose is dispatched without a null check, so Initialize must run before
            // Escape is handled.
            this.OnEscapeClose.Dispatch();
        }

        protected override void OnReverseTweenFinished()
        {
            base.OnReverseTweenFinished();
            Destroy(this.gameObject);
        }
    }
}
