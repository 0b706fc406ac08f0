/*
 * Fades a sprite in and out and eases a shader progress value: Show and Hide set a target alpha,
 * and LateUpdate steps the alpha toward it and disables the renderer once a fade-out ends. While
 * the renderer is visible, LateUpdate also moves progress toward the SetProgress target and writes
 * it to the material's _Step.
 */
using UnityEngine;

public class BaseIndicator : MonoBehaviour
{
    public int Id;
    protected static int Count;

    [SerializeField] protected float Smooth = 0.15f;
    protected SpriteRenderer Ren;
    protected Material Mat;

    public bool IsVisible => Ren.enabled;

    protected float TargetProgress;
    protected float CurrentProgress;
    protected float ProgressDirection;

    protected float TargetAlpha;

    private void Awake()
    {
        Ren = GetComponent<SpriteRenderer>();
        Mat = Ren.material;

        // Count is static, so indicators of every subclass share one sequence of ids.
        Id = Count++;
    }

    private void LateUpdate()
    {
        var a = Ren.color.a;

        if (!Mathf.Approximately(TargetAlpha, a))
        {
            var dir = Mathf.Sign(TargetAlpha - a);
            // Alpha moves 2 per second, so a full fade takes 0.5 s; the next line stops it at the
            // target.
            a += dir * Time.deltaTime * 2f;         
            a = dir > 0.0f ? Mathf.Min(a, TargetAlpha) : Mathf.Max(a, TargetAlpha);
            
            SetAlpha(a);
        }else
        if (TargetAlpha == 0.0f)
        {
            Ren.enabled = false;
        }

        if (!Ren.enabled)
        {
            return;
        }

        CurrentProgress += Time.deltaTime * ProgressDirection * Smooth;
        // At the default Smooth of 0.15, progress from 0 to 0.3 takes 2 s.
        CurrentProgress = ProgressDirection > 0.0f ? Mathf.Min(CurrentProgress, TargetProgress) : Mathf.Max(CurrentProgress, TargetProgress);
        
        Ren.material.SetFloat("_Step", CurrentProgress);
    }

    public virtual void InitProgress(float value)
    {
        TargetProgress = CurrentProgress = value;
    }

    public virtual void SetProgress(float value)
    {
        TargetProgress = value;
        ProgressDirection = Mathf.Sign(TargetProgress - CurrentProgress);
    }

    public virtual void SetLevel(int level)
    { }

    public void Hide()
    {
        if (!IsVisible)
            return;

        SetAlpha(1.0f);
        TargetAlpha = 0.0f;
    }

    public void Show()
    {
        if (IsVisible)
            return;

        SetAlpha(0.0f);
        TargetAlpha = 1.0f;
        Ren.enabled = true;
    }

    protected void SetAlpha(float value)
    {
        var c = Ren.color;
        c.a = value;
        Ren.color = c;
    }
}
