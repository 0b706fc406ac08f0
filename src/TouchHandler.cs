/*
 * Two-finger camera control driven by a caller, who resets with StartTouch and then calls
 * UpdateTouch each frame. UpdateTouch compares the finger spread with the previous frame to choose
 * between zooming the main orthographic camera and panning it. Mode changes are limited by
 * ChangeModeInterval, and a frame that changes mode does nothing else. A second Move overload pans
 * from a mouse delta, and OnGUI marks both touches when DebugMode is set.
 */
using Sylania;
using UnityEngine;

public class TouchHandler : MonoBehaviour
{
    public bool DebugMode;

    public float MinZoom;
    public float MaxZoom;
    public float ZoomSpeed;
    public float MoveSpeed;

    public float MinDelta;
    public float MaxDeltaZoom;
    public float MaxMove;

    public float ChangeModeInterval;
    private float distance = 0f;
    private float lastChange;

    public float Z;
    public float M;

    private TMode mode;
    public Transform background;

    private Texture2D markerTexture;
    private Rect[] rects;

    public void Start()
    {
        // MaxZoom is replaced by the camera's starting size; the background then scales by
        // MinZoom/MaxZoom, e.g. 0.5 for sizes 5 and 10.
        MaxZoom = Camera.main.orthographicSize;
        background.localScale = Vector3.one * MinZoom / MaxZoom;

        markerTexture = new Texture2D(1, 1);
        markerTexture.SetPixel(0, 0, Color.red);
        markerTexture.Apply();

        rects = new Rect[2];
        rects[0] = new Rect(0, 0, 5, 5);
        rects[1] = new Rect(0, 0, 5, 5);
    }

    public void StartTouch()
    {
        distance = 0f;
        mode = TMode.None;
    }

    public void UpdateTouch()
    {
        Touch[] touches = Input.touches;

        if (touches.Length >= 2)
        {
            Touch touch1 = touches[0];
            Touch touch2 = touches[1];

            rects[0].x = touch1.position.x;
            rects[0].y = Screen.height - touch1.position.y;

            rects[1].x = touch2.position.x;
            rects[1].y = Screen.height - touch2.position.y;

            //zoom
            float currentDistance = Vector2.Distance(touch1.position, touch2.position);

            // Zero marks the first frame after StartTouch, which only records the spread.
            if (distance == 0)
            {
                distance = currentDistance;
                return;
            }

            float delta = distance - currentDistance;
            distance = currentDistance;

            // A positive delta means the fingers moved together; with width 1000, a 20 pixel pinch
            // gives 0.02, which is compared against MinDelta.
            float normalizedDelta = delta / Screen.width;

            // Spreading past MinDelta zooms in if already zooming; otherwise it changes to zoom
            // once the interval has passed, or pans.
            if (normalizedDelta < -MinDelta)
            {
                if (mode == TMode.Zoom)
                {
                    //zoom in
                    ZoomIn(Z);
                }
                else
                {
                    // True when more than ChangeModeInterval seconds have passed since lastChange.
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Zoom;
                    }
                    else
                    {
                        //move
                        Move(touches);
                    }
                }
            }
            else if (normalizedDelta > MinDelta)
            {
                if (mode == TMode.Zoom)
                {
                    //zoom out
                    ZoomOut(Z);
                }
                else
                {
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Zoom;
                    }
                    else
                    {
                        //move
                        Move(touches);
                    }
                }
            }
            else
            {
                // A small spread change pans in move mode; in any other mode it changes to move
                // after the interval.
                if (mode == TMode.Move)
                {
                    Move(touches);
                }
                else
                {
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Move;
                    }
                }
            }
        }
    }

    public void Move(Touch[] touches)
    {
        float dx = (touches[0].deltaPosition.x + touches[1].deltaPosition.x)/2;
        float dy = (touches[0].deltaPosition.y + touches[1].deltaPosition.y)/2;
        // The averaged finger delta is normalized, so each frame pans a fixed
        // MoveSpeed/orthographicSize, opposite the finger direction, whatever the finger speed or
        // frame time.
        Vector3 delta = new Vector2(dx, dy).normalized*MoveSpeed / Camera.main.orthographicSize;
        Camera.main.transform.position -= delta;
    }

    /// <summary>
    /// Clamps each axis to ±MaxMove before scaling, so unlike the touch overload the pan follows
    /// the delta's size.
    /// </summary>
    public void Move(Vector2 mouseMove)
    {
        float dx = mouseMove.x;

        if (dx > 0)
        {
            dx = Mathf.Min(dx, MaxMove);
        }
        else
        {
            dx = Mathf.Max(dx, -MaxMove);
        }

        float dy = mouseMove.y;

        if (dy > 0)
        {
            dy = Mathf.Min(dy, MaxMove);
        }
        else
        {
            dy = Mathf.Max(dy, -MaxMove);
        }

        Vector3 delta = new Vector2(dx, dy) * MoveSpeed / Camera.main.orthographicSize;
        Camera.main.transform.position -= delta;
    }

    public void ZoomIn(float val)
    {
        if (Camera.main.orthographicSize > MinZoom)
        {
            // The step is ZoomSpeed*val*deltaTime capped at MaxDeltaZoom; the limit is checked
            // only before stepping, so the size can pass MinZoom by up to one step.
            Camera.main.orthographicSize -= Mathf.Min(ZoomSpeed*val * Time.deltaTime, MaxDeltaZoom);
        }
    }

    public void ZoomOut(float val)
    {
        if (Camera.main.orthographicSize < MaxZoom)
        {
            Camera.main.orthographicSize += Mathf.Min(ZoomSpeed*val * Time.deltaTime, MaxDeltaZoom);
        }
    }

    void OnGUI()
    {
        if (DebugMode)
        {
            GUI.DrawTexture(rects[0], markerTexture);
            GUI.DrawTexture(rects[1], markerTexture);
        }

    }
}
