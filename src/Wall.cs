/*
 * Data-only component holding a radius, sphere and AI counts, and camera settings.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Wall : MonoBehaviour
{
    public float Radius;
    public int MaxSpheres;
    public int MinSpheres;
    public int MaxAi = 1;
    public float CameraSize = 60f;
    public Rect CameraLimits;
}
