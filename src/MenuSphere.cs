/*
 * Controls one level sphere on the menu. It chooses sprites from its PassedGroup, Passed and
 * Active flags, raises hover and selection signals from mouse events, and shows an optional
 * particle tail while it moves. It scrolls vertically inside a clamped band by restarting one
 * paused tween. Initialize must run before Scroll, because it records the starting height and
 * calls Prepare, which builds the tween that Scroll restarts.
 */
using Sylania;
using UnityEngine;

public class MenuSphere : BaseObject
{
    /// <summary>
    /// One end-position property shared with the scroll tween; Scroll changes its end value instead
    /// of building a new tween.
    /// </summary>
    private readonly PositionTweenProperty _posProperty = new PositionTweenProperty(Vector3.zero, false, false);
    public Sphere sphere;
    public int LevelIndex;
    public bool Active;
    public bool Passed;
    public bool PassedGroup;

    public Sprite ActiveSprite;
    public Sprite ActiveSphereSprite;
    public Sprite PassedSprite;
    public Sprite PassedGroupSprite;

    public MenuSphere BasicSphere;

    [HideInInspector] public float YOffset = 89f;
    protected GameObject LockedSprite;

    public static float ScrollDuration = 1f;
    private static readonly GoTweenConfig SharedConfig = new GoTweenConfig {easeType = GoEaseType.BackOut};
    private bool _mouseOver;
    private GoTween _scrollTween;
    private Vector3 _scrollTargetPos;
    private float _initialY;

    private ParticleSystem _tail;

    public void Initialize()
    {
        _scrollTargetPos = CachedTransform.position;
        _initialY = _scrollTargetPos.y;

        Prepare();
    }

    private void Update()
    {
        // Re-sends the hover signal every frame while the pointer is over the sphere, with the
        // renderer's current scale.
        if (_mouseOver)
            SignalProvider.OnMenuSphereMouseOver.Dispatch(this, sphere.SphereRenderer.transform.localScale.x);
    }

    public void ShowTail()
    {
        if (_tail)
            _tail.Play();
    }

    private void HideTail()
    {
        if (_tail)
            _tail.Stop();
    }

    public void StopScroll()
    {
        _scrollTween.pause();
    }

    public void Scroll(Vector3 worldOffset)
    {
        ShowTail();
        _scrollTargetPos += worldOffset;
        // For example, with an initial y of 10 and a YOffset of 89, the target y stays between 10
        // and 99 however many offsets pile up.
        _scrollTargetPos.y = Mathf.Clamp(_scrollTargetPos.y, _initialY, _initialY + YOffset);

        _posProperty.resetWithNewEndValue(_scrollTargetPos);
        _scrollTween.restart(true);
    }

    protected void OnMouseEnter()
    {
        SignalProvider.OnMenuSphereMouseEnter.Dispatch(this, sphere.SphereRenderer.transform.localScale.x);
        _mouseOver = true;
    }

    protected void OnMouseExit()
    {
        _mouseOver = false;
        SignalProvider.OnMenuSphereMouseExit.Dispatch();
    }

    public void AddTail(GameObject tail)
    {
        var t = Instantiate(tail);
        t.transform.parent = CachedTransform;
        t.transform.localPosition = Vector3.zero;
        t.SetActive(true);
        _tail = t.GetComponent<ParticleSystem>();
        // Turning off playOnAwake and stopping at once keeps the tail hidden until ShowTail or
        // Scroll plays it.
        _tail.playOnAwake = false;
        HideTail();
    }

    public void Prepare()
    {
        if (sphere == null)
            sphere = GetComponent<Sphere>();

        // PassedGroup takes priority over Passed, and Passed over Active; a sphere with none of
        // these flags keeps its current sprites.
        if (PassedGroup)
        {
            sphere.SphereRenderer.sprite = PassedGroupSprite;
            sphere.BackRenderer.sprite = ActiveSprite;
        }
        else if (Passed)
        {
            sphere.SphereRenderer.sprite = PassedSprite;
            sphere.BackRenderer.sprite = ActiveSprite;
        }
        else if (Active)
        {
            sphere.SphereRenderer.sprite = ActiveSphereSprite;
            sphere.BackRenderer.sprite = ActiveSprite;
        }

        // autoRemoveOnComplete set to false keeps the tween registered after it finishes, so
        // Scroll can restart it; OnScrollFinish hides the tail.
        _scrollTween = new GoTween(CachedTransform, ScrollDuration, SharedConfig, OnScrollFinish)
        {
            autoRemoveOnComplete = false
        };
        _scrollTween.addTweenProperty(_posProperty);
        _scrollTween.pause();

        Go.addTween(_scrollTween);
    }

    public void SetScrollDuration(float value)
    {
        _scrollTween.totalDuration = _scrollTween.duration = value;
    }

    private void OnScrollFinish(AbstractGoTween obj)
    {
        HideTail();
    }

    private void OnMouseDown()
    {
        if (!MenuManager.InputEnabled)
            return;

        // Clicks do nothing while MenuManager.InputEnabled is false or while this sphere is not
        // Active.
        if (!Active) return;
        SoundPlayer.Instance.Play("SphereMenuSelection");
        var levelName = "level" + LevelIndex;
        SignalProvider.OnLevelSelected.Dispatch(this, levelName);
    }

    public void ShowLocked(GameObject lockPrefab)
    {
        LockedSprite = NGUITools.AddChild(gameObject, lockPrefab);
    }

    public void HideLocked()
    {
        if (LockedSprite != null)
            LockedSprite.SetActive(false);
    }
}
