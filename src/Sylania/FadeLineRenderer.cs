/*
 * Fades the attached LineRenderer's alpha in or out over _fadeSpeed seconds in a coroutine. Each
 * frame it keeps the existing color keys and applies a single alpha key across the whole line.
 * After a fade out, it raises the configured UnityEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Sylania
{
[RequireComponent(typeof(LineRenderer))]
public class FadeLineRenderer : MonoBehaviour
{
    [SerializeField]
    private UnityEvent _fadeOutEndEvent;

    [SerializeField]
    private float _fadeSpeed = 3;

    private LineRenderer _lineRenderer;

    public void FadeIn()
    {
        StartCoroutine(FadeLineRendererRoutine(true));
    }

    public void FadeOut()
    {
        StartCoroutine(FadeLineRendererRoutine(false));
    }

    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
    }
    
    private IEnumerator FadeLineRendererRoutine(bool fadeIn)
    {
        Gradient lineRendererGradient = new Gradient();
        float timeElapsed = 0f;
        float alpha = 1f;

        if (fadeIn)
        {
            alpha = 0f;
        }

        // The loop stops before timeElapsed reaches _fadeSpeed, so the final alpha is the last
        // interpolated value, not exactly 0 or 1. For example, with 3 s and frames of 0.5 s, the
        // last fade-out alpha is about 0.17.
        while (timeElapsed < _fadeSpeed)
        {
            if (!fadeIn)
            {
                alpha = Mathf.Lerp(1f, 0f, timeElapsed / _fadeSpeed);
            }
            else
            {
                alpha = Mathf.Lerp(0f, 1f, timeElapsed / _fadeSpeed);
            }
            lineRendererGradient.SetKeys(_lineRenderer.colorGradient.colorKeys,
                                         new GradientAlphaKey[] {new GradientAlphaKey(alpha, 1f)});

            _lineRenderer.colorGradient = lineRendererGradient;

            timeElapsed += Time.deltaTime;

            yield return null;
        }

        if (!fadeIn)
        {
            _fadeOutEndEvent.Invoke();
        }
    }
}
}
