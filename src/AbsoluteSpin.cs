/*
 * Turns the object about its z axis at a steady rate by adding to a stored angle each frame. Start
 * keeps the starting z angle so that enabling can return to it.
 */
using UnityEngine;

public class AbsoluteSpin : MonoBehaviour
{
    public float RotationsPerSecond;

    public bool ResetOnEnable;

    private Transform _mTrans;

    protected float DefaultAngle;

    protected Vector3 Angles;

    private void Start()
    {
        _mTrans = transform;
        DefaultAngle = _mTrans.eulerAngles.z;
    }

    private void OnEnable()
    {
        if (ResetOnEnable)
        {
            Angles.z = DefaultAngle;
        }
    }

    private void Update()
    {
        ApplyDelta(Time.deltaTime);
    }

    public void ApplyDelta(float delta)
    {
        // Angles is written whole to eulerAngles, so x and y come from Angles (zero unless a
        // subclass sets them).
        Angles.z += RotationsPerSecond * delta;
        _mTrans.eulerAngles = Angles;
    }
}
