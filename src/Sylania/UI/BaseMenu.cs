/*
 * A menu dialog that blurs the in-game camera and turns off MenuManager input while it is open.
 * Time and input come back only after its close tween finishes. It tracks one child dialog at a
 * time: each button click closes the previous dialog and button highlight, highlights the clicked
 * button and opens the new dialog through DialogsManager. Escape closes the whole menu unless a
 * subclass overrides HandleEscapeBtn.
 */
using UnityEngine;

namespace Sylania.UI
{
	public abstract class BaseMenu: BaseAnimatedDialog
	{
		[SerializeField]
		protected UIButton OptionsBtn;

		[SerializeField]
		protected UIButton ExitBtn;

		protected BaseAnimatedDialog CurrentDialog;

		protected UIButton CurrentSelected;

		public override void Close()
		{
			base.Close();

			IngameCameraController.Instance.TriggerBlur(false);

			CloseCurrent();
		}

		protected void CloseCurrent()
		{
			// Unity's bool conversion is false both for null and for a destroyed dialog.
			if (CurrentDialog)
			{
				CurrentDialog.Close();
			}

			DeselectCurrent();
		}

		protected override void OnShow()
		{
			base.OnShow();
			IngameCameraController.Instance.TriggerBlur(true);
			MenuManager.InputEnabled = false;
		}

		protected override void OnReverseTweenFinished()
		{
			// Runs only after the reverse tween ends, so time resumes and input returns once the
			// menu is fully hidden.
			TimeController.NormalizeTime();
			gameObject.SetActive(false);
			MenuManager.InputEnabled = true;
		}

		protected virtual void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				HandleEscapeBtn();
			}
		}

		protected virtual void HandleEscapeBtn()
		{
			Close();
		}

		protected T ShowDialog<T>(GUIElements gui) where T: BaseAnimatedDialog
		{
			var dialog = DialogsManager.Show<T>(gui);
			CurrentDialog = dialog;
			return dialog;
		}

		public virtual void OnExitClick()
		{
			CloseCurrent();

			Select(ExitBtn);

			ShowDialog<YesNoDialog>(GUIElements.YesNoPanel)
			.Show(ExitBtn.transform, OnExitConfirmed);
		}

		public void OnOptionsClick()
		{
			CloseCurrent();

			Select(OptionsBtn);

			var gui = GUIElements.OptionsPanel;

			ShowDialog<OptionsDialog>(gui)
			.Show(OptionsBtn.transform);
		}

		protected virtual void OnExitConfirmed()
		{
			Close();
		}

		protected void Select(UIButton btn)
		{
			DeselectCurrent();

			// Swaps in the highlighted sprite and resizes to it; DeselectCurrent restores the
			// normal sprite the same way.
			btn.normalSprite = "SelectedOption";
			btn.GetComponent<UISprite>().MakePixelPerfect();
			CurrentSelected = btn;
		}

		protected void DeselectCurrent()
		{
			if (CurrentSelected == null)
			{
				return;
			}

			CurrentSelected.normalSprite = "MenuButton";
			CurrentSelected.GetComponent<UISprite>().MakePixelPerfect();
			CurrentSelected = null;
		}
	}
}
