/*
 * Turns keyboard, mouse and EasyTouch gestures into camera movement, zoom, selection calls and
 * signals, and uses a small state machine so that only one input mode is active at a time. Update
 * reads keys and mouse buttons: arrow and WASD keys set a target position, and a middle or right
 * drag moves the camera from a fixed start point. LateUpdate then either scrolls by cursor, when
 * CameraDragListener has flagged a hover, or eases the camera toward that target. Gesture handlers
 * forward swipes and taps to TouchSelector and pinches to the TouchInterface handler, each one
 * guarded by the current state.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
    public class MouseController : MonoBehaviour
    {
        [SerializeField]
        private CameraControlsData _cameraControlsData;

        #region keyboard data
        /// <summary>
        /// World units added to the target position per held direction key in each frame; SetupData
        /// overwrites this and the other defaults when controls data is assigned.
        /// </summary>
        private float _cameraFixedShiftForKeys = 10;
        #endregion
             
        #region mouse data
        private float _speedLerp = 4.5f;
        private float _distanceMouseLerp = 4f;
        /// <summary>
        /// Minimum world distance a drag must travel before it takes over the camera; Update swaps
        /// in the middle-button or right-button value each time a drag starts.
        /// </summary>
        private float _mouseDragThreshold = 0.5f;
        #endregion

        #region mouse input handling
        /// <summary>
        /// Set and cleared by CameraDragListener each LateUpdate, and read by this class's
        /// LateUpdate to choose between cursor scrolling and easing.
        /// </summary>
        private bool movedByCursor;
        #endregion

        #region Signals

        public Signal<int, Vector3> OnMouseButtonDownSignal = new Signal<int, Vector3>();
        public Signal OnEscapeDownSignal = new Signal();
        public Signal OnSkillHotkeyDownSignal = new Signal();

        #endregion

        private Vector3 cameraMoveVector = Vector3.zero;
        public static MouseController Instance { get; private set; }
        public static TouchInterface Handler;

        private InputState _state;

        void Awake()
        {
            Instance = this;
            // Starting the target at the camera's own position stops the first easing frames from
            // pulling the camera toward the origin.
            posToMove = Camera.main.transform.position;
        }

        void Start()
        {
            _state = InputState.None;
            // Handler must be assigned before SetupData, because SetupData writes
            // Handler.ZoomSpeed.
            Handler = GetComponent<TouchInterface>();
            SetupData();

            EasyTouch.On_SwipeStart += OnSwipeStart;
            EasyTouch.On_Swipe += OnSwipe;
            EasyTouch.On_SwipeEnd += OnSwipeEnd;

            EasyTouch.On_PinchEnd += OnPinchEnd;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;

            EasyTouch.On_SimpleTap += OnTap;
            EasyTouch.On_Cancel += OnCancel;
            EasyTouch.On_Cancel2Fingers += OnCancel;
        }

        public void MoveByCursor()
        {
            movedByCursor = true;
        }

        public void DontMovedByCursor()
        {
            movedByCursor = false;
        }

        private void OnDestroy() {

            EasyTouch.On_SwipeStart -= OnSwipeStart;
            EasyTouch.On_Swipe -= OnSwipe;
            EasyTouch.On_SwipeEnd -= OnSwipeEnd;

            EasyTouch.On_PinchEnd -= OnPinchEnd;
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;

            EasyTouch.On_SimpleTap -= OnTap;
            EasyTouch.On_Cancel -= OnCancel;
            EasyTouch.On_Cancel2Fingers -= OnCancel;
        }

        private void SetupData()
        {
            // Without data the field defaults stay in place and the handler's zoom speed is not
            // changed.
            if (_cameraControlsData == null)
            {
                Debug.LogWarning("Camera controls data is null!!! Setting defaults.");
                return;
            }

            _cameraFixedShiftForKeys = _cameraControlsData.CameraFixedShiftForKeys;
            _speedLerp = _cameraControlsData.SpeedLerp;
            _distanceMouseLerp = _cameraControlsData.DistanceMouseLerp;
            _mouseDragThreshold = _cameraControlsData.MouseDragThresholdMB;
            Handler.ZoomSpeed = _cameraControlsData.ZoomSpeed;
        }

        #region Gesture controls

        void OnPinchIn(Gesture gesture) {
            if (!MenuManager.InputEnabled) return;
            // The && binds before ||, so the pinch is ignored when another mode is active or when
            // the fingers are closer than 50 apart.
            if (!IsFree() && !IsState(InputState.Pinch) || gesture.twoFingerDistance < 50) return;
            SetState(InputState.Pinch);
            Handler.ZoomOut(gesture.deltaPinch * Time.deltaTime);
        }

        void OnPinchOut(Gesture gesture) {
            if (!MenuManager.InputEnabled) return;
            if (!IsFree() && !IsState(InputState.Pinch) || gesture.twoFingerDistance < 50) return;
            SetState(InputState.Pinch);
            Handler.ZoomIn(gesture.deltaPinch * Time.deltaTime);
        }

        void OnPinchEnd(Gesture gesture) {
            if (!IsState(InputState.Pinch)) return;
            SetState(InputState.None);
        }


        void OnSwipeStart(Gesture gesture) {
            if (!IsFree() || gesture.touchCount != 1 || !MenuManager.InputEnabled) return;
            SetState(InputState.Swipe);
            // Only a one-finger swipe that starts in the free state becomes a touch selection;
            // OnSwipe and OnSwipeEnd act only while that Swipe state holds.
            TouchSelector.OnTouchStart(gesture.position);
        }

        void OnSwipe(Gesture gesture) {
            if (!IsState(InputState.Swipe) || !MenuManager.InputEnabled) return;
            TouchSelector.OnTouchMove(gesture.position);
        }

        void OnSwipeEnd(Gesture gesture) {
            if (!IsState(InputState.Swipe)) return;
            SetState(InputState.None);
            TouchSelector.OnTouchFinish(gesture.position);
        }

        void OnTap(Gesture gesture) {
            if (!IsFree() || !MenuManager.InputEnabled) return;
            TouchSelector.OnClick(Input.mousePosition, TouchSelector.MouseButton.Left);
        }

        /// <summary>
        /// Overload with no gesture, called from Update when the right mouse button is released; it
        /// acts as a right click.
        /// </summary>
        void OnTap() {
            if (!IsFree() || !MenuManager.InputEnabled) return;
            TouchSelector.OnClick(Input.mousePosition, TouchSelector.MouseButton.Right);
        }

        /// <summary>
        /// Every cancel drops the current mode, whatever it was, so a lost gesture cannot leave
        /// input locked.
        /// </summary>
        void OnCancel(Gesture gesture) {
            SetState(InputState.None);
        }

        #endregion

        #region Input State Machine

        private void SetState(InputState state) {
            _state = state;
        }

        private bool IsFree() {
            return _state == InputState.None;
        }

        private bool IsState(InputState state) {
            return _state == state;
        }

        private enum InputState {
            None,
            Swipe,
            LongTap,
            Pinch,
            MouseMove,
            MouseDrag
        }

        #endregion
      
        protected void Update()
        {
            if (Debug.isDebugBuild)
            {
                if (Input.GetKeyDown(KeyCode.C))
                {
                    // Each C press raises the time scale by 1, and V lowers it by 1 but never
                    // below 0.
                    TimeController.ChangeTime(Time.timeScale + 1);
                }
                if (Input.GetKeyDown(KeyCode.V))
                {
                    TimeController.ChangeTime(Mathf.Max(0, Time.timeScale - 1));
                }
                if (Input.GetKeyDown(KeyCode.M))
                {
                    UserSettings.Instance.MarkLevelPassed(Application.loadedLevelName);
                    UserSettings.Instance.Save();
                    // Loads the next scene by build index only when one exists; on the last level
                    // the level is still marked passed and saved.
                    int next = Application.loadedLevel + 1;
                    if (next < Application.levelCount)
                    {
                        Application.LoadLevel(next);
                    }
                }
                if (Input.GetKeyDown(KeyCode.N))
                {
                    UserSettings.Instance.MarkLevelPassed(Application.loadedLevelName);
                    UserSettings.Instance.Save();
                    GameMaster.ShowEndDialog(LevelResult.Victory);
                    gameObject.SetActive(true);
                }
                if (Input.GetKeyDown(KeyCode.B))
                {
                    UserSettings.Instance.MarkLevelPassed(Application.loadedLevelName);
                    UserSettings.Instance.Save();
                    Utils.LoadMainMenu();
                }
                // GetKey rather than GetKeyDown, so the reset is called on every frame the key is
                // held.
                if (Input.GetKey(KeyCode.Backspace))
                {
                    SteamWrapper.ResetAll();
                }
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is dispatched before the InputEnabled check, so it still fires while menu
                // input is disabled.
                OnEscapeDownSignal.Dispatch();
            }
            if (!MenuManager.InputEnabled) return;
            CheckCameraControls();

            if (Input.GetKeyDown(UserSettings.Instance.TimeBoostKey))
            {
                TimeController.BoostTime();
            }
            if (Input.GetKeyUp(UserSettings.Instance.TimeBoostKey))
            {
                TimeController.UnboostTime();
            }
            if (Input.GetKeyDown(UserSettings.Instance.SkillHotKey))
            {
                OnSkillHotkeyDownSignal.Dispatch();
            }
            if(Input.GetKeyDown(UserSettings.Instance.AllAntibodiesKey))
            {
                SelectAllPoints();
            }
            if(Input.GetKeyDown(UserSettings.Instance.AllSpheresKey))
            {
                Selector.Instance.SelectAllSpheres();
            }

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseButtonDownSignal.Dispatch(0, Handler.MainCamera.ScreenToWorldPoint(Input.mousePosition));
            }
            if (Input.GetMouseButtonDown(2))
            {
                // The middle button uses the MB threshold and the right button the RB threshold;
                // the else makes the middle button win if both go down in the same frame.
                _mouseDragThreshold = _cameraControlsData != null ? _cameraControlsData.MouseDragThresholdMB : _mouseDragThreshold;
                OnStartDrag();
            }
            else if(Input.GetMouseButtonDown(1))
            {
                _mouseDragThreshold = _cameraControlsData != null ? _cameraControlsData.MouseDragThresholdRB : _mouseDragThreshold;
                OnStartDrag();
            }

            if (Input.GetMouseButton(2)|| Input.GetMouseButton(1))
            {
                OnDrag();
            }

            if (Input.GetMouseButtonUp(1))
            {
                // This runs before OnDragEnd below, so after a right drag the state is still
                // MouseDrag and OnTap returns without clicking.
                OnTap();
            }

            if(Input.GetMouseButtonUp(2) || Input.GetMouseButtonUp(1))
            {
                if (IsState(InputState.MouseDrag))
                {
                        OnDragEnd();
                }               
            }

            // MoveCamera sets MouseMove in LateUpdate, which blocks drags and guarded gestures
            // until this line frees the state again in the next Update.
            if (IsState(InputState.MouseMove)) {
                SetState(InputState.None);
            }
        }

        private void CheckCameraControls()
        {
            if (Input.GetKey(KeyCode.Z))
            {
                Handler.ZoomIn(1);
            }
            if (Input.GetKey(KeyCode.X))
            {
                Handler.ZoomOut(1);
            }

            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                Handler.ZoomSmooth(-1);
            }
            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                Handler.ZoomSmooth(1);
            }

            cameraMoveVector = Vector3.zero;

            keyPressed = false;

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                // Held keys add up; for example, A and W with a shift of 10 give a vector of (-10,
                // 10, 0).
                cameraMoveVector.x -= _cameraFixedShiftForKeys;
                keyPressed = true;
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                cameraMoveVector.x += _cameraFixedShiftForKeys;
                keyPressed = true;
            }

            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                cameraMoveVector.y += _cameraFixedShiftForKeys;
                keyPressed = true;
            }

            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                cameraMoveVector.y -= _cameraFixedShiftForKeys;
                keyPressed = true;
            }


            if (keyPressed)
            {
                // The target is measured from the camera's current position, so holding a key
                // keeps pushing the target ahead while the camera eases after it.
                posToMove = Handler.MainCamera.transform.position + cameraMoveVector;
            }
        }

        private bool keyPressed;

        Vector3 posToMove = Vector3.zero;

        void LateUpdate()
        {
            if (movedByCursor)
            {
                // Reads the speed from CameraDragListener.Instance, which is non-null whenever
                // that listener has set the flag.
                var speed = CameraDragListener.Instance.Speed;
                MoveCamera(Input.mousePosition, speed);
                // Resetting the target to where the cursor scroll left the camera stops easing
                // from pulling it back once scrolling ends.
                posToMove = Handler.MainCamera.transform.position;
            }
            else
            {
                // Moves a fixed fraction of the remaining distance each frame; with a speed of 4.5
                // and a 0.02 s frame, that is 9% of the gap.
                Handler.MainCamera.transform.position = Vector3.Lerp(Handler.MainCamera.transform.position, posToMove, _speedLerp * Time.deltaTime);
            }
        }

        private static void SelectAllPoints()
        {
           Selector.Instance.SelectAllPoints();
        }

        /// <summary>
        /// Static, so these start points are shared by every instance of this class.
        /// </summary>
        private static Vector3 _cameraDragStartPoint;
        private static Vector3 _mouseDragStartPoint;

        private void OnStartDrag()
        {
            _cameraDragStartPoint = Handler.MainCamera.transform.position;
            _mouseDragStartPoint = Handler.MainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Both drag buttons dispatch button index 1 with the world point under the cursor.
            OnMouseButtonDownSignal.Dispatch(1, _mouseDragStartPoint);
        }

        private void OnDragEnd()
        {
            if (!IsState(InputState.MouseDrag) && !IsFree()) return;
            SetState(InputState.None);
        }

        private void OnDrag()
        {
            bool force = IsState(InputState.MouseDrag);
            if (!force && !IsFree()) return;
            // Putting the camera back at its drag start before converting the cursor keeps the
            // delta measured against the same camera position on every frame of the drag.
            Handler.MainCamera.transform.position = _cameraDragStartPoint;
            var delta = Handler.MainCamera.ScreenToWorldPoint (Input.mousePosition) - _mouseDragStartPoint;
            delta.z = 0;
            // Below the threshold nothing moves, but once the drag has become MouseDrag (force),
            // small deltas are applied too.
            if(delta.magnitude < _mouseDragThreshold && !force)
                return;
            SetState(InputState.MouseDrag);
            Handler.SetCameraPosition(_cameraDragStartPoint - delta);
            // The target overshoots along the drag direction; for example, starting from (0,0)
            // with delta (3,4) and a lerp distance of 4, the camera is placed at (-3,-4) and the
            // target becomes (-5.4,-7.2), so it keeps gliding after release.
            posToMove = (_cameraDragStartPoint - delta) - delta.normalized * _distanceMouseLerp;
        }

        public void MoveCamera(Vector2 direction, float speed) {
            // Cursor scrolling only starts from the free state, so it never interrupts a drag,
            // swipe or pinch.
            if (!IsFree()) return;
            SetState(InputState.MouseMove);
            Handler.Move(direction, false, speed, false);
        }
    }
}
