/*
 * Touch camera controller. Each frame Update runs one step of a state machine that waits for two
 * fingers, then classifies the gesture as zoom or move using thresholds scaled by screen dpi. Zoom
 * changes the main camera's orthographic size within MinZoom..MaxZoom, and move pans by the first
 * finger's offset from screen centre. Any frame with fewer than two touches returns to waiting.
 * Separately, ZoomSmooth starts a decaying zoom applied after the state step, and MoveTo glides
 * the camera with a reusable Go tween.
 */
using UnityEngine;
using System;

public class TouchInterface : MonoBehaviour
{
    [SerializeField]
    public Transform StaticBackground;

    public enum TouchMode{NoTouches, Start, Recognized_Zoom, Recognized_Move};
    public TouchMode Mode;

    public Vector2 CenterPoint;
    private float _unit;
    public float Distance;
    public float StartDistance;
    public Vector3 StartPos;
    public float ZoomSpeed;
    public float MoveSpeed;
    public float MinZoom;
    public float MaxZoom;
    /// <summary>
    /// Multiplier applied to the smooth-zoom speed once per frame.
    /// </summary>
    protected float ZoomDecriment = 0.9f;


    public Camera MainCamera { get; protected set; }
    public float UnitCoeff = 8;

    protected float MinZoomDistance = 0.5f;
    protected float MinMoveDistance = 0.01f;

    #region Custom code

    protected static GoTweenConfig TweenConfig = new GoTweenConfig()
    {
        easeType = GoEaseType.SineInOut,
    };

    protected PositionTweenProperty PositionProperty = new PositionTweenProperty(Vector3.zero, false, false);

    protected GoTween PositionTween;
    private int _oldSign;
    private bool _processSmoothZoom;
    private float _currentZoomSpeed;
    protected float ZoomLerpSpeed = 100f;
    protected readonly float MinZoomSpeed = 0.1f;
    private bool _isInitialized;

    #endregion Custom code

    private void Start()
    {
        _isInitialized = false;
        Initialize();
    }

    /// <summary>
    /// Retried from Update every frame until EasyTouch.instance exists; the threshold scaling below
    /// runs only on the successful pass.
    /// </summary>
    private void Initialize()
    {
        if (EasyTouch.instance == null)
        {
            return;
        }
        EasyTouch.instance.swipeKey = 0; // Disable swipes
        EasyTouch.instance.twistKey = 0; // Disable twists

        MaxZoom = Camera.main.orthographicSize;
        StaticBackground.localScale = Vector3.one * MinZoom / MaxZoom;

        // Integer division, so an odd width gives a centre rounded down.
        CenterPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        _unit = Mathf.Min(Screen.width, Screen.height) / UnitCoeff;
        // Without a reported dpi, one unit of min(width, height)/UnitCoeff is used; for 1080/8 =
        // 135 the zoom threshold becomes 67.5 px.
        float dpi = Mathf.Approximately(Screen.dpi, 0) ? _unit : Screen.dpi;
        MinZoomDistance *= dpi;
        MinMoveDistance *= dpi;

        MainCamera = Camera.main;

        #region Custom code

        var unityCamera = Camera.main;
        // A one-second tween that is not removed on completion and is left paused, so MoveTo can
        // retarget and restart it repeatedly.
        PositionTween = new GoTween(unityCamera.transform, 1f, TweenConfig)
        {
            autoRemoveOnComplete = false,
        };
        PositionTween.addTweenProperty(PositionProperty);
        PositionTween.pause();
        Go.addTween(PositionTween);
        _isInitialized = true;
        
        #endregion Custom code
    }

    private void Update()
    {
        if (!_isInitialized)
        {
            Initialize();
            return;
        }
        switch (Mode)
        {
            case TouchMode.NoTouches:
                UpdateNoTouches();
                break;
            case TouchMode.Start:
                UpdateStart();
                break;
            case TouchMode.Recognized_Zoom:
                RecognizeZoom();
                break;
            case TouchMode.Recognized_Move:
                UpdateRecognized_Move();
                break;
            default:
                break;
        }
        // Smooth zoom runs every frame after the gesture step, whatever the mode.
        ProcessZoom();
    }

    private void UpdateNoTouches()
    {
        if(Input.touchCount >= 2)
        {
            Mode = TouchMode.Start;
            StartDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            StartPos = Input.touches[0].position;
        }
    }

    private void UpdateStart()
    {
        if(Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }
        Touch touch1 = Input.touches[0];
        Touch touch2 = Input.touches[1];
        // Zoom is tested first, so a gesture that changes both spread and position counts as zoom.
        if(Mathf.Abs(Vector2.Distance(touch1.position, touch2.position) - StartDistance) > MinZoomDistance)
        {
            //Start zoom
            Mode = TouchMode.Recognized_Zoom;
            return;
        }
        // Only the first finger's travel from its start position is measured.
        if(Vector2.Distance(StartPos, touch1.position) > MinMoveDistance)
        {
            //Start move
            Mode = TouchMode.Recognized_Move;
        }
    }

    private void RecognizeZoom()
    {
        if(Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }
        Touch touch1 = Input.touches[0];
        Touch touch2 = Input.touches[1];
        var distance = Vector2.Distance(touch1.position, touch2.position);

        // Only the sign of the change from the gesture's starting spread is used, so zoom speed is
        // constant: spreading (+1) shrinks the size and pinching (-1) grows it. An exact zero
        // reuses the last sign.
        var deltaDistance = System.Math.Sign(distance - StartDistance);

        if(deltaDistance == 0)
        {
            deltaDistance = _oldSign;
        }
        
        // Zooms only while the size can still move in that direction.
        if (deltaDistance < 0 && MainCamera.orthographicSize < MaxZoom || 
            deltaDistance > 0 && MainCamera.orthographicSize > MinZoom)
        {
            //Zoom
            _oldSign = deltaDistance;
            MainCamera.orthographicSize = Mathf.Clamp(
                Camera.main.orthographicSize - deltaDistance * ZoomSpeed * Time.deltaTime, MinZoom, MaxZoom);
        }
    }

    public void ZoomIn(float mod = 1f)
    {
        if (MainCamera.orthographicSize > MinZoom)
        {
            MainCamera.orthographicSize = Mathf.Clamp(MainCamera.orthographicSize - ZoomSpeed*mod*Time.deltaTime, MinZoom, MaxZoom);
        }
    }

    public void ZoomOut(float mod = 1f)
    {
        if (MainCamera.orthographicSize < MaxZoom)
        {
            MainCamera.orthographicSize = Mathf.Clamp(MainCamera.orthographicSize + ZoomSpeed*mod*Time.deltaTime, MinZoom, MaxZoom);
        }
    }

    /// <summary>
    /// Only the sign of value matters; a positive value starts growing the size at ZoomLerpSpeed
    /// per second.
    /// </summary>
    public void ZoomSmooth(int value)
    {
        _processSmoothZoom = true;
        _currentZoomSpeed = ZoomLerpSpeed * Mathf.Sign(value);
    }

    private void ProcessZoom()
    {
        if (!_processSmoothZoom)
        {
            return;
        }
        // The decay is per frame, not per second; from 100 at 0.9 the speed drops below 0.1 after
        // about 66 frames, which ends the zoom.
        _currentZoomSpeed *= ZoomDecriment;
        var lastSize = MainCamera.orthographicSize;
        var newSize = lastSize + _currentZoomSpeed * Time.deltaTime;
        MainCamera.orthographicSize = Mathf.Clamp(newSize, MinZoom, MaxZoom);
        if (Mathf.Abs(_currentZoomSpeed) < MinZoomSpeed)
        {
            _processSmoothZoom = false;
        }
    }

    private void UpdateRecognized_Move()
    {
        if(Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }
        // Pans opposite the first finger's offset from the centre, at three times the speed.
        Move(Input.touches[0].position, true, 3);
    }

    public void SetCameraPosition(Vector3 newPos)
    {
        newPos.z = MainCamera.transform.position.z;
        MainCamera.transform.position = newPos;
    }

    public void Move(Vector2 pos, bool inverse = false, float mod = 1f, bool fixedUpdate = false)
    {
        // Only the direction from the centre counts. Lerping by frame time moves a fraction of a
        // MoveSpeed*mod/50 step: with MoveSpeed 10, mod 3 and 1/60 s frames, that is about 0.01
        // units. A touch exactly at the centre gives no move.
        var movingVector = pos - CenterPoint;
        if (inverse)
        {
            movingVector *= -1;
        }
        var delta = fixedUpdate ? Time.fixedDeltaTime : Time.deltaTime;

        var pointPos = MainCamera.transform.position;

        var newPos = Vector3.Lerp(pointPos, pointPos + 
            (Vector3)movingVector.normalized * MoveSpeed*mod/50f, delta);
        MainCamera.transform.position = newPos;
    }

    public void MoveTo(Vector3 worldPosition)
    {
        var camPos = MainCamera.transform.position;
        worldPosition.z = camPos.z;

        // Keeps the camera's depth, retargets the shared position property and restarts the tween;
        // StopMove pauses it.
        PositionProperty.resetWithNewEndValue(worldPosition);
        PositionTween.restart();
    }

    public void StopMove()
    {
        PositionTween.pause();
    }
}
