/*
 * Settings panel that edits UserSettings directly. Start wires every control to a handler, reads
 * the available screen resolutions and calls Initialize, which redraws the widgets from the
 * current settings. Most handlers change one setting and call Initialize again, while key binding
 * arms a capture that Update completes on the next key press. Language, resolution and quality
 * only take effect in Close, which saves the settings and then applies them. Without the NewLife
 * DLC the skill hotkey row is hidden and the key binding list is shortened.
 */
using System;
using UnityEngine;

namespace Sylania.UI
{
    public class OptionsDialog : FoldedDialog
    {

        #region Inspector Fields
        [SerializeField]
        protected UISlider MusicSlider;

        [SerializeField]
        protected UISlider SoundSlider;

        [SerializeField]
        protected UIButton CircleSelection;

        [SerializeField]
        protected UIButton RectSelection;

        [SerializeField]
        protected UIButton CircleCursor;

        [SerializeField]
        protected UIButton RectCursor;

        [SerializeField]
        protected UIButton DifficultyHard;

        [SerializeField]
        protected UIButton DifficultyNormal;

        [SerializeField]
        protected UIButton DifficultySimple;

        [SerializeField]
        protected UIButton DifficultyEasy;

        [SerializeField]
        protected UILabel ResolutionLabel;

        [SerializeField]
        protected UIButton ResolutionMinus;

        [SerializeField]
        protected UIButton ResolutionPlus;

        [SerializeField]
        protected UIButton FullScreenBtn;

        [SerializeField]
        protected UIButton AllAntibodiesBtn;

        [SerializeField]
        protected UIButton AllSpheresBtn;
        
        [SerializeField]
        protected UIButton PlusSphereBtn;

        [SerializeField]
        protected UIButton SkillHotkeyBtn;

        [SerializeField]
        protected UIButton TimeBoostBtn;

        [SerializeField]
        protected float KeyBindingsLinesWithoutDlc;

        [SerializeField]
        protected UIWidget KeyBindingsLines;

        [SerializeField]
        protected UIButton LangMinus;

        [SerializeField]
        protected UIButton LangPlus;

        [SerializeField]
        protected UILabel LangLabel;

        [SerializeField]
        protected UIButton ResetBtn;

        [SerializeField]
        protected UIButton QualityMinus;

        [SerializeField]
        protected UIButton QualityPlus;

        [SerializeField]
        protected UILabel QualityLabel;

        [SerializeField]
        protected UILocalize DifficultyLabelLocalize;

        #endregion

        /// <summary>
        /// Half-transparent white marks unselected buttons; the selected one in each group is plain
        /// white.
        /// </summary>
        static readonly Color InactiveColor = new Color(1, 1, 1, 0.5f);

        /// <summary>
        /// Index into _resolutions of the resolution shown on the label; it equals
        /// _resolutions.Length when the current screen size is not in the list.
        /// </summary>
        Resolution[] _resolutions;
        int _resolutionIdx;
        int _langIdx;
        int _qualityIdx;
        /// <summary>
        /// While true, Update watches for the next key press and passes it to _keyFunc.
        /// </summary>
        bool _hookKey;
        Func<KeyCode, KeyCode> _keyFunc;

        void Start()
        {
            EventDelegate.Add(MusicSlider.onChange, OnMusicVolumeChange);
            EventDelegate.Add(SoundSlider.onChange, OnSoundVolumeChange);
            EventDelegate.Add(CircleSelection.onClick, () => SelectionChanged(SelectionType.Circle));
            EventDelegate.Add(RectSelection.onClick, () => SelectionChanged(SelectionType.Rect));
            EventDelegate.Add(CircleCursor.onClick, () => CursorChanged(CursorShape.Circle));
            EventDelegate.Add(RectCursor.onClick, () => CursorChanged(CursorShape.Triangle));
            EventDelegate.Add(DifficultyHard.onClick, () => DifficultyChanged(DifficultyLevel.Hard));
            EventDelegate.Add(DifficultyEasy.onClick, () => DifficultyChanged(DifficultyLevel.Easy));
            EventDelegate.Add(DifficultyNormal.onClick, () => DifficultyChanged(DifficultyLevel.Normal));
            EventDelegate.Add(DifficultySimple.onClick, () => DifficultyChanged(DifficultyLevel.Simple));

            EventDelegate.Add(ResolutionMinus.onClick, () => ShiftResolution(-1));
            EventDelegate.Add(ResolutionPlus.onClick, () => ShiftResolution(1));

            EventDelegate.Add(FullScreenBtn.onClick, ToggleFullscreen);

            // Each binding passes the button's label, which shows "<...>" while waiting, and a
            // setter that writes the pressed key into the matching UserSettings field.
            EventDelegate.Add(AllAntibodiesBtn.onClick, () => OnKeyBindClick(AllAntibodiesBtn.GetComponentInChildren<UILabel>(), key => UserSettings.Instance.AllAntibodiesKey = key));
            EventDelegate.Add(AllSpheresBtn.onClick, () => OnKeyBindClick(AllSpheresBtn.GetComponentInChildren<UILabel>(), key => UserSettings.Instance.AllSpheresKey = key));
            EventDelegate.Add(PlusSphereBtn.onClick, () => OnKeyBindClick(PlusSphereBtn.GetComponentInChildren<UILabel>(), key => UserSettings.Instance.PlusSphereKey = key));
            EventDelegate.Add(SkillHotkeyBtn.onClick, () => OnKeyBindClick(SkillHotkeyBtn.GetComponentInChildren<UILabel>(), key => UserSettings.Instance.SkillHotKey = key));
            EventDelegate.Add(TimeBoostBtn.onClick, () => OnKeyBindClick(TimeBoostBtn.GetComponentInChildren<UILabel>(), key => UserSettings.Instance.TimeBoostKey = key));

            EventDelegate.Add(LangMinus.onClick, () => ShiftLang(-1));
            EventDelegate.Add(LangPlus.onClick, () => ShiftLang(1));
            EventDelegate.Add(QualityMinus.onClick, () => ShiftQuality(-1));
            EventDelegate.Add(QualityPlus.onClick, () => ShiftQuality(1));
            EventDelegate.Add(ResetBtn.onClick, OnResetClick);

            // InitResolutions sets the resolution label itself, because Initialize never touches
            // it.
            InitResolutions();
            Initialize();

            // Without the DLC the skill hotkey row's parent is deactivated and the list height is
            // set to KeyBindingsLinesWithoutDlc, truncated to an int.
            if (!SteamWrapper.IsNewLifeDlcPurchased())
            {
                SkillHotkeyBtn.transform.parent.gameObject.SetActive(false);
                KeyBindingsLines.height = (int)KeyBindingsLinesWithoutDlc;
            }
        }

        void OnResetClick()
        {
            // The options dialog closes, applying its settings, before the reset dialog opens.
            Close();
            DialogsManager.Show<ResetProgressDialog>(GUIElements.ResetDialogPanel).Show();
        }

        void ShiftLang(int dir)
        {
            // The upper bound stops one short of the final enum member; e.g. with five members the
            // index stays within 0 to 3. The language is stored here but only passed to
            // Localization in Close.
            _langIdx = Mathf.Clamp(_langIdx + dir, 0, Enum.GetValues(typeof(Localizer.Lanuages)).Length - 2);

            UserSettings.Instance.Language = (Localizer.Lanuages)_langIdx;
            ShowLanguage();
        }

        void ShowLanguage()
        {
            // The key is the enum member's name plus "Lang"; a member named X looks up "XLang".
            LangLabel.text = Localization.Get(UserSettings.Instance.Language + "Lang");
        }

        void ShiftQuality(int dir)
        {
            // The whole enum range is allowed here, and the index is cast straight to Quality, so
            // the members must be numbered from 0 without gaps.
            _qualityIdx = Mathf.Clamp(_qualityIdx + dir, 0, Enum.GetValues(typeof(Quality)).Length - 1);

            UserSettings.Instance.QualityLevel = (Quality)_qualityIdx;

            ShowQuality();
        }

        void ShowQuality()
        {
            QualityLabel.text = Localization.Get("Quality" + UserSettings.Instance.QualityLevel);
        }

        void OnKeyBindClick(UILabel label, Func<KeyCode, KeyCode> func)
        {
            // Only one binding can be pending: a second click replaces _keyFunc, and the first
            // label keeps "<...>" until Initialize redraws it.
            label.text = "<...>";
            _keyFunc = func;
            _hookKey = true;
        }

        void Update()
        {
            if (!_hookKey)
                return;

            // While a capture is armed, every KeyCode value is tested each frame.
            var vals = Enum.GetValues(typeof(KeyCode));

            // Escape is checked before the scan, so it cancels the capture and can never be bound;
            // Initialize restores the label to the current key.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Initialize();
                _hookKey = false;
                return;
            }

            // Left and right mouse buttons are skipped, so mouse clicks while waiting are never
            // taken as the binding; if several keys go down in the same frame, the first in enum
            // order wins.
            foreach (KeyCode key in vals)
                if (Input.GetKeyDown(key) && key != KeyCode.Mouse0 && key != KeyCode.Mouse1)
                {
                    _keyFunc.Invoke(key);
                    _keyFunc = null;

                    Initialize();
                    _hookKey = false;
                    break;
                }
        }

        void ToggleFullscreen()
        {
            // Only the setting flips here; the window mode changes when Close calls
            // Screen.SetResolution. The cursor is confined to the window in windowed mode and
            // released in fullscreen.
            UserSettings.Instance.FullscreenMode = !UserSettings.Instance.FullscreenMode;

            if (!UserSettings.Instance.FullscreenMode)
                Cursor.lockState = CursorLockMode.Confined;
            else
                Cursor.lockState = CursorLockMode.None;

            Initialize();
        }

        void ShiftResolution(int dir)
        {
            // Only the label changes here; Screen.SetResolution runs in Close. The clamp also
            // pulls an out-of-range index back, e.g. with 8 resolutions an index of 8 becomes 7
            // after either button.
            _resolutionIdx = Mathf.Clamp(_resolutionIdx + dir, 0, _resolutions.Length - 1);

            ShowResolution(_resolutions[_resolutionIdx]);
        }

        void DifficultyChanged(DifficultyLevel level)
        {
            UserSettings.Instance.Difficulty = level;
            Initialize();
        }

        public override void Close()
        {
            base.Close();
            // Undefined is never passed to Localization, so the current language stays as it is.
            if (UserSettings.Instance.Language != Localizer.Lanuages.Undefined)
                Localization.language = UserSettings.Instance.Language.ToString();
            // Settings are saved before resolution and quality are applied.
            UserSettings.Instance.Save();
            SetResolution();
            SetQuality();
        }

        static void SetQuality()
        {

            // In the main menu, or when the scene has no QualityController, the quality is only
            // stored.
            if (Utils.IsMainMenu())
                return;

            var controller = FindObjectOfType<QualityController>();
            if (!controller) return;
            controller.AdjustQuality();
        }

        void SetResolution()
        {
            // Covers the case where InitResolutions found no match and left the index one past the
            // end; the screen is then left unchanged.
            if (_resolutionIdx >= _resolutions.Length)
                return;
            var res = _resolutions[_resolutionIdx];
            Screen.SetResolution(res.width, res.height, UserSettings.Instance.FullscreenMode);
        }

        /// <summary>
        /// Redraws the controls from UserSettings and resyncs _langIdx and _qualityIdx, so it also
        /// replaces the "&lt;...&gt;" shown during key capture. Resolution is not covered; its
        /// label is set by InitResolutions and ShiftResolution.
        /// </summary>
        void Initialize()
        {
            FullScreenBtn.defaultColor = UserSettings.Instance.FullscreenMode ? Color.white : InactiveColor;

            MusicSlider.value = UserSettings.Instance.MusicVolume;
            SoundSlider.value = UserSettings.Instance.SoundVolume;

            CircleSelection.defaultColor = UserSettings.Instance.SelectionMode == SelectionType.Circle ? Color.white : InactiveColor;
            RectSelection.defaultColor = UserSettings.Instance.SelectionMode == SelectionType.Rect ? Color.white : InactiveColor;

            CircleCursor.defaultColor = UserSettings.Instance.Cursor == CursorShape.Circle ? Color.white : InactiveColor;
            RectCursor.defaultColor = UserSettings.Instance.Cursor == CursorShape.Triangle ? Color.white : InactiveColor;

            DifficultyHard.defaultColor = Utils.IsHardDifficulty ? Color.white : InactiveColor;
            DifficultyNormal.defaultColor = Utils.IsNormalDifficulty ? Color.white : InactiveColor;
            DifficultySimple.defaultColor = Utils.IsSimpleDifficulty ? Color.white : InactiveColor;
            DifficultyEasy.defaultColor = Utils.IsEasyDifficulty ? Color.white : InactiveColor;

            AllAntibodiesBtn.GetComponentInChildren<UILabel>().text = UserSettings.Instance.AllAntibodiesKey.ToString();
            AllSpheresBtn.GetComponentInChildren<UILabel>().text = UserSettings.Instance.AllSpheresKey.ToString();
            PlusSphereBtn.GetComponentInChildren<UILabel>().text = UserSettings.Instance.PlusSphereKey.ToString();
            // includeInactive is true here because Start may have deactivated this row's parent.
            SkillHotkeyBtn.GetComponentInChildren<UILabel>(true).text = UserSettings.Instance.SkillHotKey.ToString();
            TimeBoostBtn.GetComponentInChildren<UILabel>().text = UserSettings.Instance.TimeBoostKey.ToString();

            _langIdx = (int)UserSettings.Instance.Language;
            _qualityIdx = (int)UserSettings.Instance.QualityLevel;
            ShowLanguage();
            ShowQuality();
        }

        void InitResolutions()
        {
            _resolutions = Screen.resolutions;

            // Only width and height are compared, so refresh rate plays no part in finding the
            // current entry.
            var curr = new Resolution { width = Screen.width, height = Screen.height };
            ShowResolution(curr);

            // Counts entries until one matches; if none does, the loop ends with _resolutionIdx
            // equal to the array length.
            foreach (Resolution resolution in _resolutions)
            {
                if (resolution.height == curr.height && resolution.width == curr.width)
                    break;

                _resolutionIdx++;
            }
        }

        void ShowResolution(Resolution res)
        {
            ResolutionLabel.text = string.Format("{0}x{1}", res.width, res.height);
        }

        void CursorChanged(CursorShape shape)
        {
            UserSettings.Instance.Cursor = shape;
            // Listeners of CursorShapeChangedSignal are notified after the setting changes and
            // before the buttons are redrawn.
            SignalProvider.CursorShapeChangedSignal.Dispatch();
            Initialize();
        }

        void SelectionChanged(SelectionType mode)
        {
            UserSettings.Instance.SelectionMode = mode;
            Initialize();
        }

        #region OnClick
        void OnSoundVolumeChange()
        {
            // Only stored; unlike the music volume, nothing else is notified of the new sound
            // volume here.
            UserSettings.Instance.SoundVolume = SoundSlider.value;
        }

        public void OnMusicVolumeChange()
        {
            UserSettings.Instance.MusicVolume = MusicSlider.value;
            // SyncVolume makes the music player take the new volume at once.
            MusicPlayer.Instance.SyncVolume();
        }

        public void OnClickButtonMusicVolumePlus()
        {
            // Steps of 0.1 are clamped to 0..1, here and in the three handlers below; e.g. 0.95
            // becomes 1.05 and is set to 1.
            MusicSlider.value += 0.1f;
            if (MusicSlider.value > 1)
            {
                MusicSlider.value = 1;
            }
            OnMusicVolumeChange();
        }

        public void OnClickButtonMusicVolumeMinus()
        {
            MusicSlider.value -= 0.1f;
            if (MusicSlider.value < 0)
            {
                MusicSlider.value = 0;
            }
            OnMusicVolumeChange();
        }

        public void OnClickButtonFXVolumePlus()
        {
            SoundSlider.value += 0.1f;
            if (SoundSlider.value > 1)
            {
                SoundSlider.value = 1;
            }
            OnSoundVolumeChange();
        }

        public void OnClickButtonFXVolumeMinus()
        {
            SoundSlider.value -= 0.1f;
            if (SoundSlider.value < 0)
            {
                SoundSlider.value = 0;
            }
            OnSoundVolumeChange();
        }

        public void OnClickButtonDifficultyPlus()
        {
            // The range 0 to 3 matches the four difficulty keys; e.g. at 3 a plus click leaves the
            // value and only refreshes the label. These handlers update DifficultyLabelLocalize,
            // not the four difficulty buttons that Initialize colors.
            var index = (int)UserSettings.Instance.Difficulty;
            if (index < 3)
            {
                index++;
                UserSettings.Instance.Difficulty = (DifficultyLevel)index;
            }
            SetDifficultyLocalize();
        }

        public void OnClickButtonDifficultyMinus()
        {
            var index = (int)UserSettings.Instance.Difficulty;
            if (index > 0)
            {
                index--;
                UserSettings.Instance.Difficulty = (DifficultyLevel)index;
            }
            SetDifficultyLocalize();
        }
        #endregion

        void SetDifficultyLocalize()
        {
            string key = string.Empty;
            // If the difficulty matches none of the four cases, the key stays empty and the label
            // keeps its previous text.
            switch (UserSettings.Instance.Difficulty)
            {
                case DifficultyLevel.Normal:
                    key = "DifficultyNormal";
                    break;
                case DifficultyLevel.Simple:
                    key = "DifficultySimple";
                    break;
                case DifficultyLevel.Hard:
                    key = "DifficultyHard";
                    break;
                case DifficultyLevel.Easy:
                    key = "DifficultyEasy";
                    break;
            }
            if (!key.Equals(string.Empty))
            {
                DifficultyLabelLocalize.key = key;
                DifficultyLabelLocalize.OnLocalize();
            }
        }
    }
}
