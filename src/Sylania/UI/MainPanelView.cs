/*
 * Drives the HUD panel for the main menu and for in-game scenes; in play mode Start sets the
 * static Instance and wires buttons, tooltip signals and DLC page visibility. On the main menu one
 * level page shows at a time: sphere rows scroll by button or wheel, and the page itself scrolls
 * by drag with decaying inertia. Page heights and the current page are static, so they survive a
 * scene reload. Evolution and pool panels are tracked by GameObject, one at a time, and closing
 * one returns to the current page.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania.UI
{
	[ExecuteInEditMode]
	public class MainPanelView: MonoBehaviour
	{
		[SerializeField]
		protected MenuManager MenuManager;

		[SerializeField]
		protected float PageScrollStep = 1f;

		[SerializeField]
		protected float BtnScrollSpeed = 1f;

		[SerializeField]
		protected float ScrollDuration = 2f;

		[SerializeField]
		protected GameObject FPSCounter;

		[SerializeField]
		protected GameObject MouseDragListener;

		[SerializeField]
		protected PauseDialog PauseDialog;

		[SerializeField]
		protected UIButton PauseBtn;

		[SerializeField]
		protected UIButton EvolutionBtn;

		[SerializeField]
		protected UIButton PoolBtn;

		[SerializeField]
		protected UIEventListener ScrollTrigger;

		[SerializeField]
		protected SettingsDialog SettingsDialog;

		[SerializeField]
		protected GameObject Title;

		[SerializeField]
		protected UIGrid ButtonsGrid;

		[SerializeField]
		protected PageData[] LevelPages;

		[SerializeField]
		protected GameObject UIContainer;

		[SerializeField]
		protected UITweener[] MenuAnimations;

		[SerializeField]
		protected RuneTooltip Tooltip;

		[SerializeField]
		protected AnimationCurve ScrollCurve;

		[SerializeField]
		protected UIButton ScrollUpBtn;

		[SerializeField]
		protected UIButton ScrollDownBtn;

		[SerializeField]
		protected GameObject MobileStoreBtnGO;

		[SerializeField]
		protected GameObject MobileMenuBtnGO;

		[SerializeField]
		protected MobileStoreDialog MobileStoreDialog;

		/// <summary>
		/// Multiplier applied to inertia each frame after a drag ends; with 0.25, inertia 4 moves
		/// the page with 4, then 1, then 0.25, then stops below MinInertia.
		/// </summary>
		[SerializeField]
		protected float DefaultInertiaDecriment = 0.25f;

		[SerializeField]
		protected float BtnsInertiaDecriment = 0.95f;

		/// <summary>
		/// Static, so the chosen page survives scene reloads and InitLevelsPage reopens it.
		/// </summary>
		protected static int CurrentLevelPage = 0;

		/// <summary>
		/// Seconds to wait after load before the evolution panel opens; CheckEvolutionLoad counts
		/// it down.
		/// </summary>
		protected float EvolutionLoadTimer = 0.3f;

		protected SphereLine[] SphereLines;

		protected GameObject EvolutionDialog;
		protected GameObject PoolDialog;
		readonly Color _inactiveBtnColor = new Color(1f, 1f, 1f, 0.5f);
		readonly Color _activeBtnColor = Color.white;
		private Vector3 _tooltipOffset = Vector3.zero;

		public static MainPanelView Instance;
		private bool _applyInertia;
		private const float MinInertia = 0.1f;
		private float _currentInertia;
		private float _inertiaDirection;
		private float _inertiaDecriment;
		private const float StartInertia = 1f;
		/// <summary>
		/// Per-page y positions, sized on the first InitLevelsPage and refreshed every main-menu
		/// frame, so a reloaded menu restores each page's scroll.
		/// </summary>
		private static float[] _pageCachedPositions;
		/// <summary>
		/// Set by LoadWithEvolution before the scene loads; the next level index is passed to the
		/// evolution panel once and then reset to -1.
		/// </summary>
		private static bool _showEvolutionOnLoad;
		private static int _evolutionNextLevel = -1;

		private void Start()
		{
			// Runs before the play-mode check, so the button is hidden in the editor as well,
			// because the class executes in edit mode.
			MobileMenuBtnGO.SetActive(false);

			if (!Application.isPlaying)
			{
				return;
			}

			SplashManager.Initialize();

			Instance = this;
			Initialize();

			if (!UserSettings.Instance.RunesAdapted)
			{
				Utils.UpdateRunes(false);
			}

			if (!UserSettings.Instance.RunesAdaptedSecond)
			{
				Utils.FixUpdateRunes();
			}
		}

		private void OnDestroy()
		{
			Instance = null;
			// SignalProvider is reached statically, so the listeners added in Initialize are
			// removed here; otherwise they would keep pointing at this destroyed panel.
			SignalProvider.OnMenuSphereMouseEnter.RemoveListener(ShowTooltip);
			SignalProvider.OnMenuSphereMouseOver.RemoveListener(MoveTooltip);
			SignalProvider.OnMenuSphereMouseExit.RemoveListener(HideTooltip);
			SignalProvider.OnLevelSelected.RemoveListener(OnSphereSelected);
		}

		void Initialize()
		{
			// Hides every page's not-purchased marker before any DLC check.
			foreach (var page in LevelPages)
			{
				if (page.NotBuy != null)
				{
					page.NotBuy.SetActive(false);
				}
			}

			if (Application.isPlaying && Utils.IsMainMenu())
			{
				// Sphere rows are built only on the main menu in play mode; Scroll and StopScroll
				// iterate SphereLines and depend on this.
				CollectSphereLines();
			}

			FPSCounter.SetActive(Debug.isDebugBuild);
			EventDelegate.Add(PauseBtn.onClick, OnPausePress);
			EventDelegate.Add(EvolutionBtn.onClick, ShowEvolution);
			var isMainMenu = Utils.IsMainMenu();
			MenuManager.InputEnabled = true;
			InitBtns(isMainMenu);
			MouseDragListener.SetActive(!isMainMenu);
			// Medium quality caps the frame rate at 30; every other quality level gets 60.
			Application.targetFrameRate = UserSettings.Instance.QualityLevel == Quality.Medium ? 30 : 60;
			SignalProvider.OnMenuSphereMouseEnter.AddListener(ShowTooltip);
			SignalProvider.OnMenuSphereMouseOver.AddListener(MoveTooltip);
			SignalProvider.OnMenuSphereMouseExit.AddListener(HideTooltip);
			SignalProvider.OnLevelSelected.AddListener(OnSphereSelected);
			SteamWrapper.Initialize();
			CheckDlc();
			CheckTutorial();
			CheckRateDialog();
		}

		public void ShowMobileStore()
		{
			EvolutionEscape();
			Hide();

			MobileStoreDialog.Show(Show);
		}

		private static void CheckRateDialog()
		{
			var settings = UserSettings.Instance;

			if (!Utils.IsMainMenu() || settings.RateDialogShown)
			{
				return;
			}

			// Shows the recommend panel once any of the three named levels has been passed and the
			// rate dialog has not been shown.
			if (settings.IsLevelPassed("level23") || settings.IsLevelPassed("level68") || settings.IsLevelPassed("level117"))
			{
				DialogsManager.Show(GUIElements.RecommendPanel);
			}
		}

		private void CheckTutorial()
		{
			if (Utils.IsMainMenu())
			{
				return;
			}

			StartCoroutine(ShowIngameTutorial());
		}

		protected System.Collections.IEnumerator ShowIngameTutorial()
		{
			// Waits five seconds into the level before showing any tutorial.
			yield return new UnityEngine.WaitForSeconds(5);

			var settings = UserSettings.Instance;

			// A player who has not seen the full tutorial gets that instead of a single tip.
			if (!settings.TutorShown)
			{
				DialogsManager.Show(GUIElements.IngameTutorialPanel);
				yield break;
			}

			var msgIdx = 0;
			var singleIdx = 0;


			var lvlIdx = Utils.GetLevelIdx();
			// Maps a level index to a one-time tip: singleIdx is the slot in SingleTutorShown and
			// msgIdx is the message, so level 12 uses slot 1 and message 2; a level with no tip,
			// or with its slot already set, ends the coroutine.
			switch (lvlIdx)
			{
				case 2:
					singleIdx = 4;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 5;
					break;
				case 5:
					singleIdx = 0;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 1;
					break;
				case 12:
					singleIdx = 1;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 2;
					break;
				case 18:
					singleIdx = 2;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 3;
					break;
				case 23:
					singleIdx = 3;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 4;
					break;
				case 130:
					singleIdx = 5;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 6;
					break;
				case 126:
					singleIdx = 6;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 7;
					break;
				case 129:
					singleIdx = 7;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 8;
					break;
				case 124:
					singleIdx = 8;
					if (settings.SingleTutorShown[singleIdx])
					{
						yield break;
					}

					msgIdx = 9;
					break;
				default:
					yield break;
			}

			// The slot is marked before showing, so each tip appears only once.
			settings.SingleTutorShown[singleIdx] = true;
			var tutorial = DialogsManager.Show<IngameTutorialController>(
				GUIElements.IngameTutorialPanel);
			tutorial.ShowSingle(msgIdx);
		}

		private void OnSphereSelected(MenuSphere sphere, string levelName)
		{
			// Picking a level sphere stops the sphere rows, hides the panel and fades the title
			// out.
			StopScroll();
			Hide();

			var titleAlpha = Title.GetComponent<TweenAlpha>();
			titleAlpha.enabled = true;
			titleAlpha.PlayReverse();
		}

		private void HideTooltip()
		{
			Tooltip.Hide();
		}

		private void MoveTooltip(MenuSphere sphere, float radius)
		{
			// Offsets the tooltip diagonally by 70% of the sphere radius; a radius of 2 gives
			// (1.4, 1.4, 1.4).
			_tooltipOffset.x = _tooltipOffset.y = _tooltipOffset.z = radius * 0.7f;

			var pos = NGUIHelper.WorldToRootSpace(sphere.transform.position + _tooltipOffset, sphere.gameObject.layer);

			// A null result means the point could not be mapped into UI space, and the tooltip
			// stays where it was.
			if (pos == null)
			{
				return;
			}

			Tooltip.SetPosition(pos.Value, Vector3.zero);
		}

		private void ShowTooltip(MenuSphere sphere, float radius)
		{
			// No tooltips while the evolution panel is still pending after load.
			if (_showEvolutionOnLoad)
			{
				return;
			}

			// Turns the global level index into a number within its level set by subtracting the
			// last index of the preceding set.
			var idx = sphere.LevelIndex;

			if (idx > GameSettings.AliensLastLevel)
			{
				idx -= GameSettings.AliensLastLevel;
			}

			if (idx > GameSettings.MutationsLastLevel)
			{
				idx -= GameSettings.MutationsLastLevel;
			}
			else if (idx > GameSettings.BiowallsLastLevel)
			{
				idx -= GameSettings.BiowallsLastLevel;
			}
			else if (idx > GameSettings.OriginalLastLevel)
			{
				idx -= GameSettings.OriginalLastLevel;
			}

			// Static levels are counted from StaticFirstLevel instead, so StaticFirstLevel itself
			// shows as 1.
			if (sphere.LevelIndex >= GameSettings.StaticFirstLevel)
			{
				idx = sphere.LevelIndex - GameSettings.StaticFirstLevel + 1;
			}

			Tooltip.Show(idx, Vector2.zero);
			MoveTooltip(sphere, radius);
		}

		void CheckDlc()
		{
			if (!Utils.IsMainMenu())
			{
				return;
			}

			// The mobile buttons are always hidden here; the pool button and each DLC page button
			// stay visible only when that DLC is purchased, with pages 1 to 6 each tied to one
			// DLC.
			MobileStoreBtnGO.SetActive(false);
			MobileMenuBtnGO.SetActive(false);

			var isPoolActive = SteamWrapper.IsPoolDlcPurchased();
			PoolBtn.transform.parent.gameObject.SetActive(isPoolActive);

			if (!SteamWrapper.IsNewLifeDlcPurchased())
			{
				DeactivateLevelPageActive(1);
			}

			if (!SteamWrapper.IsMutationDlcPurchased())
			{
				DeactivateLevelPageActive(2);
			}

			if (!SteamWrapper.IsAliensDlcPurchased())
			{
				DeactivateLevelPageActive(3);
			}

			if (!SteamWrapper.IsHotColdDlcPurchased())
			{
				DeactivateLevelPageActive(4);
			}

			if (!SteamWrapper.IsPoolDlcPurchased())
			{
				DeactivateLevelPageActive(5);
			}

			if (!SteamWrapper.IsStaticDlcPurchased())
			{
				DeactivateLevelPageActive(6);
			}

			// Repositions the grid so the remaining page buttons close the gaps.
			ButtonsGrid.Reposition();
		}

		private void DeactivateLevelPageActive(int idx)
		{
			// Out-of-range indices are ignored, so a menu with fewer pages skips the missing DLC
			// pages.
			if (idx < LevelPages.Length && idx > -1)
			{
				if (LevelPages[idx].Btn != null)
				{
					LevelPages[idx].Btn.transform.parent.gameObject.SetActive(false);
				}

				LevelPages[idx].NotBuy.SetActive(false);
			}
		}

		private void InitBtns(bool isMainMenu)
		{
			UIContainer.SetActive(isMainMenu);
			Title.SetActive(isMainMenu);
			MobileStoreBtnGO.SetActive(isMainMenu);

			// Level pages and scroll handlers are set up only in play mode on the main menu.
			if (!Application.isPlaying || !isMainMenu)
			{
				return;
			}

			InitLevelsPage();
		}

		private void InitLevelsPage()
		{
			for (var i = 0; i < LevelPages.Length; i++)
			{
				// Copies the loop index so each button's lambda opens its own page rather than the
				// last value of i.
				var idx = i;
				var current = LevelPages[i];

				if (current.Btn != null)
				{
					EventDelegate.Add(current.Btn.onClick, () => ShowPage(idx));
				}

				var spheres = current.Page.GetComponentsInChildren<MenuSphere>(true);

				foreach (var menuSphere in spheres)
				{
					// Every sphere on a page, including inactive ones, gets that page's vertical
					// offset.
					menuSphere.YOffset = current.Offset;
				}
			}

			ScrollTrigger.onDrag = OnPageDrag;
			ScrollTrigger.onDragEnd = OnPageDragEnd;
			ScrollTrigger.onScroll = OnMouseScroll;

			EventDelegate.Set(ScrollUpBtn.onClick, OnPageUp);
			EventDelegate.Set(ScrollDownBtn.onClick, OnPageDown);

			// The first load caches the current positions; later loads restore each page's saved
			// y, so scrolling persists across reloads.
			if (_pageCachedPositions == null)
			{
				_pageCachedPositions = new float[LevelPages.Length];
				CachePositions();
			}
			else
			{
				for (var i = 0; i < LevelPages.Length; i++)
				{
					var page = LevelPages[i];

					var pagePos = page.Page.transform.position;
					pagePos.y = _pageCachedPositions[i];
					page.Page.transform.position = pagePos;
				}
			}

			ShowPage(CurrentLevelPage);
		}

		private void OnPageDown()
		{
			Scroll(1);
		}

		private void OnPageUp()
		{
			Scroll(-1);
		}

		private void Scroll(float sign)
		{
			foreach (var line in SphereLines)
			{
				// Moves every sphere row by BtnScrollSpeed*10 along y, signed; page down passes +1
				// and so moves rows up. The sign also becomes the inertia direction.
				line.Scroll(sign * BtnScrollSpeed * 10 * Vector2.up);
			}

			_inertiaDirection = sign * BtnScrollSpeed;
		}

		private void ShowPage(int idx)
		{
			// Switching pages closes evolution and pool, resets all tab colours and inertia, then
			// activates only the chosen page; an index past the end leaves every page hidden but
			// is still stored as current.
			ForceCloseEvolution();
			ForceClosePool();

			EvolutionBtn.defaultColor = _inactiveBtnColor;
			PoolBtn.defaultColor = _inactiveBtnColor;
			StopInertia();
			DisablePages();
			CurrentLevelPage = idx;

			if (LevelPages.Length <= idx)
			{
				return;
			}

			var current = LevelPages[idx];

			current.Page.SetActive(true);
			if (current.Btn != null)
			{
				current.Btn.defaultColor = _activeBtnColor;
			}
		}

		void DisablePages()
		{
			foreach (var pageData in LevelPages)
			{
				if (pageData == null || pageData.Page == null)
				{
					continue;
				}

				pageData.Page.SetActive(false);
				if (pageData.Btn != null)
				{
					pageData.Btn.defaultColor = _inactiveBtnColor;
				}
			}
		}

		private void OnMouseScroll(GameObject go, float delta)
		{
			if (!MenuManager.InputEnabled)
			{
				return;
			}

			// A negative wheel delta pages down; zero or positive pages up.
			if (delta < 0)
			{
				OnPageDown();
			}
			else
			{
				OnPageUp();
			}
		}

		void OnPageDrag(GameObject go, Vector2 delta)
		{
			if (!MenuManager.InputEnabled)
			{
				return;
			}

			DragPage(delta.y);
		}

		void DragPage(float delta)
		{
			var current = LevelPages[CurrentLevelPage];
			var pageTransform = current.Page.transform;
			var pagePos = pageTransform.position;

			// Each drag event moves the page by a fixed PageScrollStep in the drag's direction,
			// whatever its size, clamped to the page range; with step 1, y 5 and max 5.5 the
			// result is 5.5.
			pagePos.y = Mathf.Clamp(pagePos.y + Mathf.Sign(delta) * PageScrollStep, current.ScrollMinY, current.ScrollMaxY);

			// The actual move (0.5 in that case) becomes the signed inertia used after release.
			_inertiaDirection = pagePos.y - pageTransform.position.y;
			pageTransform.position = pagePos;

			ClampPagePos(CurrentLevelPage);
		}

		private void ClampPagePos(int idx)
		{
			var current = LevelPages[idx];

			var pagePos = current.Page.transform.position;
			pagePos.y = Mathf.Clamp(pagePos.y, current.ScrollMinY, current.ScrollMaxY);
			current.Page.transform.position = pagePos;
		}

		private void OnPageDragEnd(GameObject go)
		{
			if (!MenuManager.InputEnabled)
			{
				return;
			}

			ApplyInertia(DefaultInertiaDecriment);
		}

		private void ApplyInertia(float decriment)
		{
			_applyInertia = true;
			// Starting inertia is the size of the last drag move; with a 0.5 move, the first
			// inertia frame moves 0.5*0.5 = 0.25.
			_currentInertia = StartInertia * Mathf.Abs(_inertiaDirection);
			_inertiaDecriment = decriment;
		}

		private void StopInertia()
		{
			_applyInertia = false;
		}

		private void ProcessInertia()
		{
			if (!_applyInertia)
			{
				return;
			}

			var current = LevelPages[CurrentLevelPage];
			var pagePos = current.Page.transform.position;
			// Moves by inertia times the signed last drag delta, then decays the inertia and stops
			// once it reaches MinInertia or below.
			pagePos.y += _currentInertia * _inertiaDirection;

			current.Page.transform.position = pagePos;
			_currentInertia *= _inertiaDecriment;

			ClampPagePos(CurrentLevelPage);

			if (_currentInertia <= MinInertia)
			{
				StopInertia();
			}
		}

		private void Update()
		{
			if (!Application.isPlaying)
			{
				return;
			}

			// The evolution countdown and Escape run in every scene; inertia, position caching and
			// debug keys run only on the main menu.
			CheckEvolutionLoad();

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				HandleEscapeBtn();
			}

			if (!Utils.IsMainMenu())
			{
				return;
			}

			ProcessInertia();
			// Refreshed every frame so the static cache holds the latest scroll when the scene
			// unloads.
			CachePositions();

			// Debug builds only: these utilities run on every frame the key is held, not just once
			// per press.
			if (Debug.isDebugBuild)
			{
				if (Input.GetKey(KeyCode.Z))
				{
					Utils.AddRunes();
				}

				if (Input.GetKey(KeyCode.X))
				{
					Utils.ClearPP();
				}
			}
		}

		void CheckEvolutionLoad()
		{
			if (!_showEvolutionOnLoad)
			{
				return;
			}

			// Keeps pages hidden while waiting, because the ShowPage call in InitLevelsPage
			// activates one.
			DisablePages();

			EvolutionLoadTimer -= Time.deltaTime;

			if (EvolutionLoadTimer > 0)
			{
				return;
			}

			_showEvolutionOnLoad = false;
			ShowEvolution();
		}

		private void CachePositions()
		{
			for (var i = 0; i < LevelPages.Length; i++)
			{
				_pageCachedPositions[i] = LevelPages[i].Page.transform.position.y;
			}
		}

		public void HandleEscapeBtn()
		{
			// Escape opens pause only when no pause, settings, evolution or pool panel is open and
			// menu input is enabled.
			if (PauseDialog.gameObject.activeInHierarchy ||
				SettingsDialog.gameObject.activeInHierarchy ||
				EvolutionDialog != null || PoolDialog != null || !MenuManager.InputEnabled)
			{
				return;
			}

			OnPausePress();
		}

		public void ShowPool()
		{
			// A non-null PoolDialog means the panel is open; Unity's null comparison also counts a
			// destroyed panel object as null.
			if (PoolDialog != null)
			{
				return;
			}

			ForceCloseEvolution();
			PoolBtn.defaultColor = _activeBtnColor;
			PoolDialog = DialogsManager.Show(GUIElements.PoolDialogPanel);
			var poolView = PoolDialog.GetComponent<PoolDialog>();
			var signal = new strange.extensions.signal.impl.Signal();
			// When the panel dispatches this signal, EvolutionEscape runs once and the current
			// page comes back.
			signal.AddOnce(EvolutionEscape);
			poolView.Initialize(signal);
			DisablePages();
		}

		private void ForceCloseEvolution()
		{
			if (EvolutionDialog)
			{
				EvolutionDialog.GetComponent<EvolutionPanelView>().Close();
			}
		}

		private void ForceClosePool()
		{
			if (PoolDialog)
			{
				PoolDialog.GetComponent<PoolDialog>().Close();
			}
		}

		public void ShowEvolution()
		{
			if (EvolutionDialog != null)
			{
				return;
			}

			// Opening evolution force-closes pool, as ShowPool does the reverse, so at most one of
			// the two is open.
			ForceClosePool();
			EvolutionBtn.defaultColor = _activeBtnColor;
			TimeController.NormalizeTime();
			EvolutionDialog = DialogsManager.Show(GUIElements.EvolutionPanel);
			var evView = EvolutionDialog.GetComponent<EvolutionPanelView>();
			var signal = new strange.extensions.signal.impl.Signal();
			signal.AddOnce(EvolutionEscape);
			evView.Initialize(signal, _evolutionNextLevel);
			// The requested next level applies to this opening only.
			_evolutionNextLevel = -1;
			HideTooltip();
			DisablePages();
		}

		private void MobileEvolutionEscape()
		{
			Show();
			ShowPage(CurrentLevelPage);
		}

		private void EvolutionEscape()
		{
			ShowPage(CurrentLevelPage);
		}

		private void OnPausePress()
		{
			Selector.Instance.UnselectAllPoints();
			Selector.Instance.UnselectSpheres();

			TimeController.FreezeTime();

			// On the main menu, pause means settings: the panel hides and gets Show back as the
			// settings close callback. In a level the pause dialog opens instead, and time is
			// frozen in both cases.
			if (Utils.IsMainMenu())
			{
				EvolutionEscape();
				Hide();
				SettingsDialog.Show(Show);
				return;
			}

			PauseDialog.Show();
		}

		public void Show()
		{
			// Reactivates before tweening, since hiding ends with the object inactive.
			gameObject.SetActive(true);
			SetVisible(true);
		}

		public void Hide()
		{
			HideTooltip();
			SetVisible(false);
		}

		protected void SetVisible(bool isVisible)
		{
			// With no tweens assigned, visibility is just the active state.
			if (MenuAnimations == null || MenuAnimations.Length == 0)
			{
				gameObject.SetActive(isVisible);
				return;
			}

			var tween = MenuAnimations[0];

			// Only the first tween carries the finish callback, and it is cleared on every call
			// and set only when hiding, so only a finished reverse deactivates the object.
			EventDelegate.Remove(tween.onFinished, OnReverseTweenFinished);
			if (!isVisible)
			{
				tween.SetOnFinished(OnReverseTweenFinished);
			}

			foreach (var animation in MenuAnimations)
			{
				if (isVisible)
				{
					animation.PlayForward();
				}
				else
				{
					animation.PlayReverse();
				}
			}
		}

		void OnReverseTweenFinished()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Sets the static flags that the next main-menu instance reads, then loads that scene.
		/// </summary>
		public static void LoadWithEvolution(int nextLevelIdx)
		{
			_showEvolutionOnLoad = true;
			_evolutionNextLevel = nextLevelIdx;
			Utils.LoadMainMenu();
		}

		private void CollectSphereLines()
		{
			// Groups menu spheres into rows by exact world y, ordered highest first by
			// LinesComparer.
			var linesDict = new SortedDictionary<float, SphereLine>(new LinesComparer());

			foreach (var sphere in MenuManager.Spheres)
			{
				var y = sphere.CachedTransform.position.y;
				if (!linesDict.ContainsKey(y))
				{
					linesDict.Add(y, new SphereLine());
				}
				linesDict[y].AddSphere(sphere);
			}

			var linesCount = linesDict.Count;
			var idx = 0f;

			foreach (var entry in linesDict)
			{
				// Rows get scroll durations from ScrollCurve by position as idx grows 0.9 per row;
				// with 5 rows the first uses curve(0.18) forward and curve(0.82) backward.
				idx += 0.9f;
				var line = entry.Value;

				line.PositiveDuration = ScrollDuration * ScrollCurve.Evaluate(idx / linesCount);
				line.NegativeDuration = ScrollDuration * ScrollCurve.Evaluate((linesCount - idx) / linesCount);
			}

			SphereLines = linesDict.Values.ToArray();
		}

		void StopScroll()
		{
			foreach (var line in SphereLines)
			{
				line.Stop();
			}
		}

		public void OnSiteClick()
		{
			Application.OpenURL(GameSettings.SiteURL);
		}

		public void OnFbClick()
		{
			Application.OpenURL(GameSettings.FacebookURL);
		}

		public void OnTwitterClick()
		{
			Application.OpenURL(GameSettings.TwitterURL);
		}

		/// <summary>
		/// Inspector data for one page: its root, its tab button, a not-purchased marker, a y
		/// offset given to its spheres, and the y range that drag and inertia clamp to.
		/// </summary>
		[Serializable]
		protected class PageData
		{
			public GameObject Page;
			public UIButton Btn;
			public UILabel Label;
			public GameObject NotBuy;
			public float Offset;
			public float ScrollMinY;
			public float ScrollMaxY;
		}

		protected class LinesComparer: IComparer<float>
		{
			public int Compare(float x, float y)
			{
				// Negating the comparison sorts larger y first.
				return -x.CompareTo(y);
			}
		}

		/// <summary>
		/// Spheres sharing one y, scrolled and stopped together with a duration chosen per
		/// direction.
		/// </summary>
		protected class SphereLine
		{
			public List<MenuSphere> Spheres = new List<MenuSphere>();
			public float PositiveDuration;
			public float NegativeDuration;

			public void AddSphere(MenuSphere sphere)
			{
				Spheres.Add(sphere);
			}

			public void SetScrollDuration(float dir)
			{
				var duration = dir > 0 ? PositiveDuration : NegativeDuration;

				foreach (var sphere in Spheres)
				{
					sphere.SetScrollDuration(duration);
				}
			}

			public void Scroll(Vector2 value)
			{
				// Mathf.Sign returns 1 for zero, so a zero value scrolls with PositiveDuration.
				SetScrollDuration(Mathf.Sign(value.y));
				foreach (var sphere in Spheres)
				{
					sphere.Scroll(value);
				}
			}

			public void Stop()
			{
				foreach (var sphere in Spheres)
				{
					sphere.StopScroll();
				}
			}
		}
	}
}
