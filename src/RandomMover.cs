/*
 * Sends a SceneElementBase to random positions inside a rectangle. Start uses the SceneElementBase
 * on this object when Mover is not assigned, then sends the first move. After that, Update waits
 * until the mover stops, counts MoveTimer down, and when it runs out sends the next move and draws
 * a new delay from DelayBetweenMoves. The bounds come from the inspector, from a Rect, or from
 * widening them to cover every sphere GameMaster knows.
 */
using UnityEngine;

public class RandomMover : MonoBehaviour
{
    public Vector2 DelayBetweenMoves = Vector2.zero;

    public SceneElementBase Mover;

    public float MinX;
    public float MaxX;

    public float MinY;
    public float MaxY;

    protected float MoveTimer;

	void Start ()
    {
        if(Mover == null)
        {
            Mover = GetComponent<SceneElementBase>();
        }
        SendToNextPoint();
    }

    void Update ()
    {
        if(Mover.OnMove)
        {
            return;
        }
        
        if (!TickTimer()) return;

        SendToNextPoint();
    }

    private bool TickTimer()
    {
        MoveTimer -= Time.deltaTime;
        if (MoveTimer > 0) return false;
        // The delay is drawn between x and y; with the zero default, the next move is sent on the
        // first frame after the mover stops.
        MoveTimer = Random.Range(DelayBetweenMoves.x, DelayBetweenMoves.y);
        return true;
    }

    public void SetBounds(Rect limits)
    {
        MinX = limits.xMin;
        MaxX = limits.xMax;

        MinY = limits.yMin;
        MaxY = limits.yMax;
    }

    /// <summary>
    /// Only widens the bounds: with x bounds -1 to 1 and a sphere at (5,-3), MaxX becomes 5 and
    /// MinY becomes at most -3, and the existing limits stay.
    /// </summary>
    public void SetBounds()
    {
        foreach(var sp in GameMaster.Instance.Spheres)
        {
            Vector3 pos = sp.transform.position;
            if(pos.x > MaxX)
            {
                MaxX = pos.x;
            }

            if (pos.x < MinX)
            {
                MinX = pos.x;
            }

            if (pos.y > MaxY)
            {
                MaxY = pos.y;
            }

            if (pos.y < MinY)
            {
                MinY = pos.y;
            }
        }
    }

    public void SendToNextPoint()
    {
        // Uniform within the bounds, with z fixed at 0.
        Vector3 newPos = new Vector3(MinX + Random.value * (MaxX - MinX), 
                                     MinY + Random.value * (MaxY - MinY), 0);

        // Passes false, so a Bouncer mover ignores the order while it is bouncing, but FastMove is
        // still called.
        Mover.SendMove(newPos, false);
        Mover.FastMove();
    }

    public void CopyFrom(RandomMover other)
    {
        MinX = other.MinX;
        MaxX = other.MaxX;
        MinY = other.MinY;
        MaxY = other.MaxY;
        DelayBetweenMoves = other.DelayBetweenMoves;
        // Copying the timer keeps the copy on the same schedule as the source.
        MoveTimer = other.MoveTimer;
    }
}
