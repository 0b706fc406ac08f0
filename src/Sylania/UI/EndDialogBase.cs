/*
 * An end-of-level menu that freezes time before showing and builds rune rewards as views under a
 * grid. Each created rune is saved to the inventory under the next running rune number. Exit loads
 * the main menu directly.
 */
using System.Linq;
using UnityEngine;

namespace Sylania.UI
{
	public class EndDialogBase: BaseMenu
	{
		[SerializeField]
		protected RuneFrameView RuneFrame;

		[SerializeField]
		protected UIGrid RuneGrid;

		protected override void OnShow()
		{
			TimeController.FreezeTime();
			base.OnShow();
		}

		protected RuneFrameView GenerateView()
		{
			var view = NGUITools.AddChild(RuneGrid.gameObject, RuneFrame.gameObject);
			view.SetActive(true);
			RuneGrid.repositionNow = true;
			return view.GetComponent<RuneFrameView>();
		}

		protected static Runes.RuneChance GetGroup()
		{
			// Picks one rune chance group at random, weighted by its TotalChance.
			return Runes.Chances
			.ToDictionary(data => data, data => data.TotalChance)
			.RandomElementByWeight(e => e.Value).Key;
		}

		protected void CreateRune(int maxLevel, Runes.RuneType rType)
		{
			InitRune(GenerateView(), maxLevel, rType);
		}

		protected static void InitRune(RuneFrameView view, int level, Runes.RuneType rType)
		{
			var runesTotal = UserSettings.Instance.RunesTotal;
			// Post-increment saves under the current total and then stores total+1; a total of 7
			// saves rune number 7 and leaves 8.
			UserSettings.Instance.SaveInventoryRune(rType, level, runesTotal++);
			UserSettings.Instance.RunesTotal = runesTotal;
			view.Initialize(rType, level, level != 1);
		}

		public override void OnExitClick()
		{
			Utils.LoadMainMenu();
		}
	}
}
