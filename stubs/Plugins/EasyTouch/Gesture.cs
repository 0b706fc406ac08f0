// Plain stand-in for EasyTouch's Gesture: what a gesture event passes, with the fields the game
// reads. Positions and distances are in screen pixels.
using UnityEngine;

public class Gesture
{
    /// <summary>The finger's position, or the middle of the two fingers for a pinch.</summary>
    public Vector2 position;

    /// <summary>Number of fingers on the screen.</summary>
    public int touchCount;

    /// <summary>Distance between the two fingers of a pinch.</summary>
    public float twoFingerDistance;

    /// <summary>How much the distance between the two fingers changed this frame (never negative).</summary>
    public float deltaPinch;
}
