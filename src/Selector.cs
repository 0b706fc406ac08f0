/*
 * Holds the local player's selection and turns clicks into orders. Spheres are selected by left
 * click, and points by area or select-all. ClickPoint moves whichever group is selected.
 * RightClickSphere upgrades an own sphere with the selected points, or sends the points to attack
 * another sphere. AddSelectPoint accumulates drag input, which SelectAllByArea turns into a
 * bounding box that decides which of the player's points are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Random = UnityEngine.Random;

using Sylania;

public struct OwnerData
{
    public int NewOwnerIndex;
    public int OldOwnerIndex;

    public OwnerData(int ownerIdx, int oldOwner)
    {
        NewOwnerIndex = ownerIdx;
        OldOwnerIndex = oldOwner;
    }
}

public class Selector : MonoBehaviour
{
    public static Selector Instance;

    public List<Sphere> selectedSpheres = new List<Sphere>();

    public bool WithTrail;
    public GameObject upgradeEffect;
    public GameObject TestItem;
    public int Player = 0;

    public float MaxSphereDistance;

    public List<Point> selectedPoints;
    /// <summary>
    /// Selected points are drawn at scale 5 and unselected ones at 2.5, exactly half.
    /// </summary>
    private static readonly Vector3 PointUnselectedScale = new Vector3(2.5f, 2.5f, 2.5f);
    private static readonly Vector3 PointSelectedScale = new Vector3(5f, 5f, 5f);
    /// <summary>
    /// Bounding box of the last area selection, kept so OnDrawGizmos can draw it; the inverted
    /// start values describe an empty box.
    /// </summary>
    private Vector2 max = new Vector2(float.MinValue, float.MinValue);

    private Vector2 min = new Vector2(float.MaxValue, float.MaxValue);

    public float UpgradeInterval;

    public bool HasSphereSelected => selectedSpheres.Count > 0;

    /// <summary>
    /// selectionVectors is only created in Start, so the null check keeps this false before then.
    /// </summary>
    public bool InSelection => selectionVectors != null && selectionVectors.Count > 0;

    public bool HasPointsSelected => selectedPoints.Count > 0;

    private List<Vector3> selectionVectors;

    private Transform trail;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        selectionVectors = new List<Vector3>();
        selectedPoints = new List<Point>();

        // The scaling uses the time scale at Start only; later changes to Time.timeScale are not
        // applied.
        UpgradeInterval *= Time.timeScale;
    }

    public void ClickPoint(Vector3 pos)
    {
        EventManager.Instance.PostNotification(EVENT_TYPE.TRY_MOVE_SELECTED_NIPPER, this, pos);

        // Spheres take priority: while any sphere is selected, this click does not move the
        // selected points.
        if (HasSphereSelected)
        {
            MoveSphere(pos);
        }
        else if (selectedPoints.Count > 0)
        {
            MovePoints(pos);
        }

        SoundPlayer.Instance.Play2D(GameSettings.SelectorMoveClip);
        ClearSelection();
    }

    private void MovePoints(Vector3 pos)
    {
        SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
        foreach (var point in selectedPoints)
        {
            // Each point gets its own target, offset by up to 0.75 on x and y, so a group does not
            // stack on one spot.
            point.Start_Move(pos + new Vector3(Random.value * 1.5f - 0.75f, Random.value * 1.5f - 0.75f));
        }


        UnselectAllPoints();
    }


    private void MoveSphere(Vector3 pos)
    {
        if (!HasSphereSelected)
        {
            return;
        }

        SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
        // The spread radius is the sum of the collider radii; for example, three spheres of radius
        // 2 scatter within 6 of the click.
        var totalRadius = selectedSpheres.Sum(sphere => sphere.CachedCollider.radius);
        var clickPos = pos;

        for (var i = 0; i < selectedSpheres.Count; i++)
        {
            var sphere = selectedSpheres[i];

            // The first sphere goes exactly to the click; the rest land at random spots inside the
            // spread circle.
            if (i > 0)
            {
                clickPos = pos + (Vector3) Random.insideUnitCircle * totalRadius;
            }

            sphere.Move(clickPos);
        }

        UnselectSpheres();
    }

    public void RightClickSphere(Sphere sphere)
    {
        if (sphere.IsPlayerSphere())
        {
            // For an own sphere nothing happens, and the points stay selected, unless there are
            // selected points and the sphere can upgrade.
            if (selectedPoints == null || selectedPoints.Count <= 0 || !sphere.IsAbleToUpgrade())
            {
                return;
            }

            SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
            // Passes a copy of the points, because UnselectAllPoints below empties the list.
            sphere.StartUpgrade(selectedPoints.ToArray());
            UnselectSpheres();
            SoundPlayer.Instance.Play2D(GameSettings.SelectorUpgradeClip);
        }
        else
        {
            SignalProvider.OnRightMouseIngameClickSignal.Dispatch();
            // Any sphere not owned by the player becomes an attack target for the selected points.
            Attack(sphere);
        }

        UnselectAllPoints();
    }

    public void LeftClickSphere(Sphere sphere, bool exclusive = true)
    {
        if (sphere.spawner.Owner == Player)
        {
            SelectSphere(sphere, exclusive);
        }
    }

    public void LeftClickNipper(Nipper nipper)
    {
        if (nipper.Owner != Player)
        {
            return;
        }

        // Selecting a nipper drops the sphere selection but keeps the selected points.
        UnselectSpheres();

        EventManager.Instance.PostNotification(EVENT_TYPE.NIPPER_SELECTED, this, nipper);
    }

    public void ClickAttack(IAttackable target)
    {
        Attack(target);
        UnselectAllPoints();
    }

    public void UnselectSpheres()
    {
        if (!HasSphereSelected)
        {
            return;
        }

        foreach (var sphere in selectedSpheres)
        {
            sphere.Unselect();
        }

        selectedSpheres.Clear();
        EventManager.Instance.PostNotification(EVENT_TYPE.ALL_ORGANISM_DESELECTED, this, null);
    }

    private void SelectSphere(Sphere sphere, bool exclusive = true)
    {
        // With exclusive false, the sphere joins the current selection, as in SelectAllSpheres.
        if (exclusive)
        {
            UnselectSpheres();
        }

        if (!selectedSpheres.Contains(sphere))
        {
            selectedSpheres.Add(sphere);
        }

        sphere.Select();
    }

    public void SelectPoint(Point p)
    {
        if (p == null)
        {
            return;
        }

        if (selectedPoints.Contains(p))
        {
            return;
        }

        selectedPoints.Add(p);
        p.PointRendererTransform.localScale = PointSelectedScale;
    }

    public void UnselectPoint(Point p)
    {
        if (p == null)
        {
            return;
        }

        if (!selectedPoints.Contains(p))
        {
            return;
        }

        selectedPoints.Remove(p);
        p.PointRendererTransform.localScale = PointUnselectedScale;
    }

    public void UnselectAllPoints()
    {
        // The i--, i++ pair keeps i at 0, so each pass removes the first element until the list is
        // empty.
        for (var i = 0; i < selectedPoints.Count; i--, i++)
        {
            var point = selectedPoints[i];
            selectedPoints.Remove(point);
            if (point != null)
            {
                // Halves the current scale, so a point at the selected scale of 5 returns to 2.5;
                // null entries are only removed.
                point.PointRendererTransform.localScale = point.PointRendererTransform.localScale * 0.5f;
            }
        }
    }

    public void AddSelectPoint(Vector3 point)
    {
        // The trail appears only when WithTrail is set and the game is not running as the Windows
        // or macOS standalone player.
        if (Application.platform != RuntimePlatform.WindowsPlayer &&
            Application.platform != RuntimePlatform.OSXPlayer && WithTrail)
        {
            if (selectionVectors.Count == 0)
            {
                // The first vector of a selection spawns the trail from TestItem; later vectors
                // move it to the new position.
                trail = Instantiate(TestItem, point, Quaternion.identity).transform;
            }
            else
            {
                trail.position = trail.position + point - trail.position;
            }
        }


        selectionVectors.Add(point);
    }

    /// <summary>
    /// Bounding box of the accumulated vectors; with no vectors min and max stay inverted, so no
    /// point falls inside.
    /// </summary>
    protected void InitAreaByCircle()
    {
        min.x = float.MaxValue;
        max.x = float.MinValue;
        min.y = float.MaxValue;
        max.y = float.MinValue;

        foreach (var point in selectionVectors)
        {
            if (point.x < min.x)
            {
                min.x = point.x;
            }

            if (point.x > max.x)
            {
                max.x = point.x;
            }

            if (point.y < min.y)
            {
                min.y = point.y;
            }

            if (point.y > max.y)
            {
                max.y = point.y;
            }
        }
    }

    private void InitAreaByRect()
    {
        var mouseDragger = CameraDragListener.Instance;
        // Without a drag listener, the box falls back to the accumulated vectors.
        if (mouseDragger == null)
        {
            InitAreaByCircle();
            return;
        }

        // The drag corners are screen positions, so they are converted through the main camera and
        // reordered, since a drag may run in any direction.
        var minCorner = Camera.main.ScreenToWorldPoint(mouseDragger.Min);
        var maxCorner = Camera.main.ScreenToWorldPoint(mouseDragger.Max);

        min.x = Mathf.Min(minCorner.x, maxCorner.x);
        min.y = Mathf.Min(minCorner.y, maxCorner.y);
        max.x = Mathf.Max(minCorner.x, maxCorner.x);
        max.y = Mathf.Max(minCorner.y, maxCorner.y);
    }

    public void SelectAllByArea()
    {
        if (HasSphereSelected)
        {
            UnselectSpheres();
        }

        if (UserSettings.Instance.SelectionMode == SelectionType.Circle)
        {
            InitAreaByCircle();
        }
        else
        {
            InitAreaByRect();
        }


        foreach (var point in GetPlayerPoints())
        {
            if (point == null)
            {
                continue;
            }

            var position = point.CachedTransform.position;
            // The bounds are strict, so a point exactly on an edge counts as outside; the player's
            // points outside the box are deselected.
            if (position.x > min.x && position.x < max.x && position.y > min.y && position.y < max.y)
            {
                SelectPoint(point);
            }
            else
            {
                UnselectPoint(point);
            }
        }

        ClearSelection();
    }

    public void ClearSelection()
    {
        selectionVectors?.Clear();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        DrawLine(min.x, min.y, min.x, max.y);
        DrawLine(min.x, max.y, max.x, max.y);
        DrawLine(max.x, max.y, max.x, min.y);
        DrawLine(max.x, min.y, min.x, min.y);
    }

    private static void DrawLine(float x1, float y1, float x2, float y2)
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(new Vector3(x1, y1, 0), new Vector3(x2, y2, 0));
    }

    private void Attack(IAttackable destination)
    {
        // Loops over a copy, so a change to the selection list during an Attack call does not
        // disturb the loop.
        foreach (var point in selectedPoints.ToArray())
        {
            point.Attack(destination);
        }
    }

    private Point[] GetPlayerPoints()
    {
        var currentPoints = new List<Point>();
        foreach (var point in GameMaster.Instance.Points)
        {
            if (point == null)
            {
                continue;
            }

            if (point.Owner == Player)
            {
                currentPoints.Add(point);
            }
        }

        return currentPoints.ToArray();
    }

    public void SelectAllPoints()
    {
        if (HasSphereSelected)
        {
            UnselectSpheres();
        }

        ClearSelection();

        foreach (var point in GameMaster.Instance.Points)
        {
            if (point == null)
            {
                continue;
            }

            if (point.Owner == Player)
            {
                SelectPoint(point);
            }
        }
    }

    public void SelectAllSpheres()
    {
        // Spheres are matched by Sphere.PlayerIdx, not by this Selector's Player field, and are
        // added without clearing the existing selection.
        var spheres = GameMaster.Instance.SpheresByID(x => x == Sphere.PlayerIdx);

        foreach (var sphere in spheres)
        {
            SelectSphere(sphere, false);
        }
    }
}
