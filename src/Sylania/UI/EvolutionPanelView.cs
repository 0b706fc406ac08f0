/*
 * Runs the rune evolution menu: an inventory list of rune views, a stats view holding the player's
 * build, and a combiner. Initialize must be called once after creation; it wires the tooltip and
 * sort signals, rebuilds the inventory from user settings through CreateInventoryRuneSignal, hands
 * itself to the stats and combiner views, sorts the list and shows the panel. Close saves the
 * build under PlayerBuildPrefix, rewrites the stored inventory and persists settings, and the
 * object destroys itself when its closing tween ends. In debug builds, a digit key held with an
 * arrow key saves or loads build presets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania.UI
{
	public class EvolutionPanelView : BaseMenu
	{
		[SerializeField] protected RuneTooltip Tooltip;
		[SerializeField] protected UIScrollView ScrollView;
		[SerializeField] protected RuneStats StatsView;
		[SerializeField] protected RuneCombiner CombinerView;
		[SerializeField] protected RuneView RuneViewSample;
		[SerializeField] protected UITable InventoryTable;
		[SerializeField] protected Transform RuneTransitionParent;
		[SerializeField] protected UIButton NextLevelBtn;
		[SerializeField] private float _scrollSpeedByButtons = 1f;

		public Signal<Runes.RuneType, int> CreateInventoryRuneSignal = new Signal<Runes.RuneType, int>();
		protected Signal<int, Vector2> ShowTooltipSignal = new Signal<int, Vector2>();
		protected Signal HideTooltipSignal = new Signal();
		protected Signal SortInventorySignal = new Signal();
		private bool _firstUpdate = true;
		private Signal _escapeSignal = new Signal();
		protected Transform RuneInventoryParent;

		/// <summary>
		/// Key prefix under which Close stores the player's current build.
		/// </summary>
		public static readonly string PlayerBuildPrefix = "Build";

		public void ScrollUp()
		{
			ScrollView.Scroll(_scrollSpeedByButtons);
		}

		public void ScrollDown()
		{
			ScrollView.Scroll(-_scrollSpeedByButtons);
		}

		public void Initialize(Signal onEscapeClose, int continuationLevelIdx)
		{
			_escapeSignal = onEscapeClose;

			ShowTooltipSignal.AddListener(ShowTooltip);
			HideTooltipSignal.AddListener(HideTooltip);
			SortInventorySignal.AddListener(SortInventory);
			GameObject parent = InventoryTable.gameObject;
			// Every dispatch adds a new inventory rune under the inventory table.
			CreateInventoryRuneSignal.AddListener((type, level) => CreateInventoryRuneView(type, level, parent));
			RuneInventoryParent = InventoryTable.transform;
			LoadInventory();

			StatsView.Initialize(this);
		    CombinerView.Initialize(this);

			SortInventory();

			OnShow();

		    InitContinuation(continuationLevelIdx);
		}

		protected override void Update()
		{
			base.Update();
			ProcessPresets();
			// The scroll reset runs once, on the first Update after Initialize, repeating the
			// reset LoadInventory did.
			if (!_firstUpdate)
			{
				return;
			}
			_firstUpdate = false;
			ScrollView.ResetPosition();
			ScrollView.OnScrollBar();
		}

		public void OnClickBackButton()
		{
			HandleEscapeBtn();
		}

		protected override void HandleEscapeBtn()
		{
			base.HandleEscapeBtn();
			// Null when Initialize was given no signal; then escape only runs the base behaviour.
			if (_escapeSignal != null)
			{
				_escapeSignal.Dispatch();
			}
		}

		public override void Close()
		{
			base.Close();
			// Build is saved before the inventory and the final Save call writes both to storage.
			StatsView.SaveBuild(PlayerBuildPrefix);
			SaveInventory();
			UserSettings.Instance.Save();
		}

		private void SaveInventory()
		{
			// Every stored slot is cleared first, so slots beyond the new count hold no stale
			// runes.
			int total = UserSettings.Instance.RunesTotal;
			for (int i = 0; i < total; i++)
			{
				UserSettings.Instance.RemoveInventoryRune(i);
			}

			// Runes in the combiner are sent back before the inventory is read, so they are saved
			// with it.
			CombinerView.ReturnRunesToInventory();

			RuneView[] inventoryRunes = InventoryTable.GetComponentsInChildren<RuneView>();

			int count = 0;
			// Runes are written to consecutive slots from 0 in their current child order.
			foreach (RuneView rune in inventoryRunes)
			{
				SaveInventoryRune(rune, count++);
			}

			DragAndDropRune draggedRune = DragAndDropRune.CurrentDragRune;
			// A rune still being dragged is stored after the others, so closing mid-drag keeps it.
			if (draggedRune)
			{
				SaveInventoryRune(draggedRune.View, count++);
			}

			UserSettings.Instance.RunesTotal = count;
		}

		private static void SaveInventoryRune(RuneView rune, int idx)
		{
			UserSettings.Instance.SaveInventoryRune(rune.Type, rune.Level, idx);
		}

		private void HideTooltip()
		{
			Tooltip.Hide();
		}

		private void ShowTooltip(int level, Vector2 worldPos)
		{
			Tooltip.Show(level, worldPos);
		}

		protected override void OnReverseTweenFinished()
		{
			base.OnReverseTweenFinished();
			Destroy(gameObject);
		}

		private void LoadInventory()
		{
			int total = UserSettings.Instance.RunesTotal;

			for (int i = 0; i < total; i++)
			{
				Pair<Runes.RuneType, int> rune = UserSettings.Instance.GetInventoryRune(i);

				// Empty slots are skipped, so a gap in stored slots leaves no view.
				if (rune != null)
				{
					CreateInventoryRuneSignal.Dispatch(rune.Key, rune.Value);
				}
			}
			ScrollView.ResetPosition();
			ScrollView.OnScrollBar();
		}

		protected void SortInventory()
		{
			// Sorted by SortByLevelAndType, then each view is moved to its sorted sibling
			// position.
			List<RuneView> inventoryRunes = RuneInventoryParent.GetComponentsInChildren<RuneView>().ToList();
			inventoryRunes.Sort(SortByLevelAndType);
			for (int i = 0; i < inventoryRunes.Count; i++)
			{
				// Views already in the right place are not moved again.
				if (i == inventoryRunes[i].CachedTransform.GetSiblingIndex())
				{
					continue;
				}
	            inventoryRunes[i].CachedTransform.SetSiblingIndex(i);
	        }
	    }

		private static int SortByLevelAndType(RuneView x, RuneView y)
		{
			// Higher levels come first; within a level Armor goes first, and among Upgrade,
			// SphereSpeed and PointsSpeed that order holds.
			if (x.Level != y.Level)
			{
				// The rune with the higher level sorts first, e.g. level 3 before level 1.
				return x.Level >= y.Level ? -1 : 1;
			}
			if (x.Type == y.Type)
			{
				return 0;
			}
			if (x.Type == Runes.RuneType.Armor)
			{
				return -1;
			}
			if (x.Type == Runes.RuneType.Upgrade)
			{
				if (y.Type == Runes.RuneType.SphereSpeed || y.Type == Runes.RuneType.PointsSpeed)
				{
					return -1;
				}
			}
			if (x.Type == Runes.RuneType.SphereSpeed && y.Type == Runes.RuneType.PointsSpeed)
			{
				return -1;
			}
			// Any other pair of different types puts x after y, e.g. x PointsSpeed and y Upgrade
			// gives 1.
			return 1;
		}

		/// <summary>
		/// Unlike CreateBuildRuneView, this asks the inventory table to lay out again.
		/// </summary>
		public RuneView CreateInventoryRuneView(Runes.RuneType type, int level, GameObject parent)
		{
			GameObject obj = NGUITools.AddChild(parent, RuneViewSample.gameObject);
			RuneView view = obj.GetComponent<RuneView>();

			view.Initialize(level, type, ShowTooltipSignal, HideTooltipSignal, ScrollView, SortInventorySignal);
			view.ResetScrollView();

			obj.GetComponent<DragAndDropRune>().Initialize(RuneTransitionParent, RuneInventoryParent);
			InventoryTable.repositionNow = true;

			return view;
		}

		/// <summary>
		/// Same setup as an inventory rune, but it leaves the table layout alone since the view
		/// goes under another parent.
		/// </summary>
		public RuneView CreateBuildRuneView(Runes.RuneType type, int level, GameObject parent)
		{
			GameObject obj = NGUITools.AddChild(parent, RuneViewSample.gameObject);
			RuneView view = obj.GetComponent<RuneView>();

			view.Initialize(level, type, ShowTooltipSignal, HideTooltipSignal, ScrollView, SortInventorySignal);
			view.ResetScrollView();

			obj.GetComponent<DragAndDropRune>().Initialize(RuneTransitionParent, RuneInventoryParent);

			return view;
		}


		/// <summary>
		/// Left arrow with a digit saves, right arrow with a digit loads, and left wins when both
		/// arrows are held; since keys are polled every frame, holding the combination repeats the
		/// action each frame.
		/// </summary>
		private void ProcessPresets()
		{
			if (!Debug.isDebugBuild)
			{
				return;
			}

			bool leftArrowKey = Input.GetKey(KeyCode.LeftArrow);
			bool rightArrowKey = Input.GetKey(KeyCode.RightArrow);

			KeyCode idx = GetPresetIndex();
			if (idx == KeyCode.None)
			{
				return;
			}

			if (leftArrowKey)
			{
				SavePreset(idx);
			}
			else if (rightArrowKey)
			{
				LoadPreset(idx);
			}
		}

		private static KeyCode GetPresetIndex()
		{
			// Digits are checked from 0 to 9, so the lowest held digit wins.
			for (KeyCode key = KeyCode.Alpha0; key <= KeyCode.Alpha9; key++)
			{
				if (Input.GetKey(key))
				{
					return key;
				}
			}

			return KeyCode.None;
		}

		public void SavePreset(KeyCode idx)
		{
			// The key name goes into the prefix, e.g. Alpha3 gives "Preset__Alpha3".
			string presetPrefix = String.Format("{0}_{1}", "Preset_", idx);
			StatsView.SaveBuild(presetPrefix);
		}

		public void LoadPreset(KeyCode idx)
		{
			// Runes in the current build are disposed before the preset is loaded into the stats
			// view.
			StatsView.DisposeRunes();
			string presetPrefix = String.Format("{0}_{1}", "Preset_", idx);
			StatsView.LoadBuild(this, presetPrefix);
		}

	    private void InitContinuation(int levelIdx)
	    {
	        // A level index of -1 means there is no next level, so the button stays hidden.
	        bool isVisible = levelIdx != -1;
	        NextLevelBtn.gameObject.SetActive(isVisible);
	        if (!isVisible)
	        {
	            return;
	        }
	        EventDelegate.Set(NextLevelBtn.onClick, () =>
	        {
	            // Close runs first so the build and inventory are saved before the scene changes.
	            Close();
	            Application.LoadLevel(levelIdx);
	        });
	    }
	}
}
