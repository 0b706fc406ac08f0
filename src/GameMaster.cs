/*
 * Runs one game level. It keeps the list of live points, moves spheres and moving points in
 * FixedUpdate, counts active AI each frame, and every three seconds checks who owns the spheres to
 * decide a win or a loss. Either outcome sets IsEnd; Update then zooms out, runs a WinTime-long
 * closing sequence with a one-time halfway effect, and finally shows the end dialog and
 * deactivates this object. Other code reaches it through the static Instance set in Awake and
 * keeps Points current through AddPoint and RemovePoint. Owner 1 counts as the player and owner 0
 * as neutral.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sylania;
using Sylania.UI;
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    public delegate bool PointSelector(Point p);

    public delegate bool SphereSelector(int ownerId);

    [SerializeField] public int MaxPointsAtScene = 400;

    /// <summary>
    /// Reused buffer that FixedUpdate refills each step, so Move calls that add or remove points do
    /// not change the list being iterated.
    /// </summary>
    private readonly BetterList<Point> _pointsSnapshot = new BetterList<Point>();
    public bool CustomEnd = false;

    /// <summary>
    /// Recomputed every Update from AIList and used by IsLimitReached to split the point budget.
    /// </summary>
    public int _activeAI;
    public BetterList<Point> Points;

    public TouchInterface tInterface;
    public List<Nipper> Nippers { get; set; } = new List<Nipper>();
    public float MaxObjectsPerFrame = 300;
    public static GameMaster Instance;
    public bool IsEnd = false;
    public bool IsWin = false;
    private bool halfwin;
    /// <summary>
    /// Seconds since the end sequence began; compared against WinTime and WinTime / 2 in Update.
    /// </summary>
    private float winTimer;
    public float WinTime;
    public Sphere[] Spheres;

    public SkillsController SkillsControllerPrefab;

    /// <summary>
    /// Static count of Points, refreshed only in FixedUpdate steps where the list is non-empty.
    /// </summary>
    public static int TotalPoints;
    public List<AI> AIList;


    #region Initialization

    private void Awake()
    {
        GameSettings.DetectPlayerColor();
        GameSettings.Init();
        Instance = this;
        TimeController.NormalizeTime();
        Points = new BetterList<Point>();
        CollectAI();

        // Disabling here stops Update and FixedUpdate in the main menu.
        if (!Utils.IsMainMenu())
            Instantiate(SkillsControllerPrefab.gameObject);
        else
            enabled = false;
    }

    private void Start()
    {
        LoadSpheres();
        if (!Utils.IsMainMenu())
            SoundPlayer.Instance.Play("startLevel");

        StartCoroutine(CheckStatusRoutine());
    }

    private IEnumerator CheckStatusRoutine()
    {
        // One wait object is reused; the first check comes three seconds after Start, and the loop
        // stops once IsEnd is set.
        var wait = new WaitForSeconds(3f);
        do
        {
            yield return wait;
            CheckStatus();
        } while (!IsEnd);
    }

    #endregion

    #region Queries

    public Sphere[] SpheresByID(SphereSelector selector)
    {
        var temp = new List<Sphere>();
        foreach (var s in Spheres)
            if (selector(s.spawner.Owner))
                temp.Add(s);
        return temp.ToArray();
    }

    /// <summary>
    /// Keeps only the spheres owned by id.
    /// </summary>
    public Sphere[] SpheresWithID(int id)
    {
        var temp = new List<Sphere>();
        foreach (var s in Spheres)
            if (s.spawner.Owner == id)
                temp.Add(s);
        return temp.ToArray();
    }

    public void LoadSpheres()
    {
        var objects = GameObject.FindGameObjectsWithTag("Sphere");
        Spheres = new Sphere[objects.Length];
        for (var i = 0; i < objects.Length; i++) Spheres[i] = objects[i].GetComponent<Sphere>();
    }

    public int PointsAmountByOwner(int idx)
    {
        // Counts over the whole backing buffer and skips null slots.
        return Points == null || Points.buffer == null ? 0 : Points.buffer.Sum(point => point == null ? 0 : point.Owner == idx ? 1 : 0);
    }

    public int PointsAmountBy(PointSelector selector)
    {
        return Points == null || Points.buffer == null ? 0 : Points.buffer.Sum(point => point == null ? 0 : selector(point) ? 1 : 0);
    }

    public Point[] PointsByOwner(PointSelector selector)
    {
        // Scans the full buffer; null slots past size are skipped before the selector sees them.
        return Points == null || Points.buffer == null ? new Point[0] : Points.buffer.Where(point => point != null && selector(point)).ToArray();
    }

    #endregion

    public bool IsLimitReached(int owner)
    {
        var pc = 0;
        foreach (var p in Points)
            if (p.Owner == owner)
                pc++;

        // The budget is shared between the player and each active AI, using integer division; for
        // example, 400 points with 3 active AI gives each owner 400 / 4 = 100.
        return pc >= (MaxPointsAtScene / (_activeAI + 1));
    }

    public void CheckStatus()
    {
        // CustomEnd suppresses the automatic outcome, and IsEnd keeps the outcome from being
        // decided twice.
        if (CustomEnd || IsEnd)
            return;
        var player = false;
        // other stays true only while no sphere has an owner other than 0 or 1. A win needs that
        // and no Alien-tagged objects; otherwise a loss happens only when the player owns no
        // sphere. With no spheres at all and no aliens, the result is a win.
        var other = true;

        foreach (var s in Spheres.Where(s => s != null))
        {
            if (s.spawner.Owner == 1) player = true;
            else if (s.spawner.Owner != 0) other = false;
        }

        if (other && AllAliensDead())
            StartWin();
        else if (!player) StartLoose();
    }

    private static bool AllAliensDead()
    {
        return GameObject.FindGameObjectsWithTag("Alien").Length == 0;
    }

    public void StartWin()
    {
        SoundPlayer.Instance.Play("win");
        // The level is recorded as passed and saved at the start of the win sequence, before the
        // dialog appears.
        UserSettings.Instance.MarkLevelPassed(Application.loadedLevelName);
        UserSettings.Instance.Save();
        IsEnd = true;
        IsWin = true;
        var points = GameObject.FindGameObjectsWithTag("Point");
        var spheres = GameObject.FindGameObjectsWithTag("Sphere");
        // Every Point- and Sphere-tagged object gets a new Expander that runs at a speed of 1 /
        // WinTime.
        foreach (var point in points)
        {
            var ex = point.AddComponent<Expander>();
            ex.EndSize = 1.75f;
            ex.Speed = 1.0f / WinTime;
            ex.Init();
        }

        foreach (var sphere in spheres)
        {
            var ex = sphere.AddComponent<Expander>();
            ex.EndSize = 1.25f;
            ex.Speed = 1.0f / WinTime;
            ex.Init();
        }
    }

    private void HalfWin()
    {
        halfwin = true;
        var points = GameObject.FindGameObjectsWithTag("Point");
        var spheres = GameObject.FindGameObjectsWithTag("Sphere");
        foreach (var point in points)
        {
            var ex = point.AddComponent<Expander>();
            ex.EndSize = 0.5714286f;
            ex.Speed = 1.0f / WinTime;
            ex.Init();
        }

        foreach (var sphere in spheres)
        {
            var ex = sphere.AddComponent<Expander>();
            ex.EndSize = 0.8f;
            ex.Speed = 1.0f / WinTime;
            ex.Init();
        }
    }

    private void HalfLoose()
    {
        // HalfWin and HalfLoose share this flag, so Update applies the halfway effect once.
        halfwin = true;
        foreach (var sr in FindObjectsOfType<SpriteRenderer>())
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a * 0.75f);
    }

    public void StartLoose()
    {
        SoundPlayer.Instance.Play("loose");
        IsEnd = true;
        IsWin = false;

        // This halves the alpha of every sprite; HalfLoose later multiplies it by 0.75, so alpha 1
        // ends at 0.375.
        foreach (var sr in FindObjectsOfType<SpriteRenderer>())
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a * 0.5f);
    }

    public void RemovePoint(Point p)
    {
        Points.Remove(p);
    }

    public void AddPoint(Point p)
    {
        if (p == null)
            return;

        // Null points and duplicates are ignored.
        if (!Points.Contains(p))
            Points.Add(p);
    }

    private void Update()
    {
        // Counted every frame, including after the level has ended.
        _activeAI = AIList.Where(ai => ai.gameObject.activeInHierarchy).Count();
        if (!IsEnd)
            return;
        tInterface.ZoomOut(1);
        if (IsWin)
        {
            winTimer += Time.deltaTime;
            // For example, with WinTime 4 the halfway effect runs once the timer passes 2 s, and
            // EndLevel runs on the first frame past 4 s.
            if (winTimer > WinTime)
                EndLevel(LevelResult.Victory);
            else if (winTimer > WinTime / 2f && !halfwin) HalfWin();
        }
        else
        {
            winTimer += Time.deltaTime;
            if (winTimer > WinTime)
                EndLevel(LevelResult.Defeat);
            else if (winTimer > WinTime / 2f && !halfwin) HalfLoose();
        }
    }

    private void EndLevel(LevelResult result)
    {
        ShowEndDialog(result);
        // Deactivating this object stops Update, so EndLevel and the dialog run only once.
        gameObject.SetActive(false);
    }

    public static void ShowEndDialog(LevelResult result)
    {
        var levelName = Application.loadedLevelName;
        var settings = UserSettings.Instance;
        var levelPassed = result == LevelResult.Victory;
        var is72 = "level72" == levelName;
        var is123 = "level123" == levelName;
        var is173 = "level173" == levelName;
        var is223 = "level223" == levelName;
        var is323 = "level323" == levelName;

        // The game-complete report goes to Steam only when level72 is won while Steam is
        // initialized.
        if (SteamWrapper.IsInitialized & levelPassed && is72)
            SteamWrapper.OnGameComplete();

        // Winning one of these final levels while its flag is still false shows the closing
        // GameEndDialog; every other result shows the normal end-level dialog with the result.
        if (levelPassed &&
            (is72 && !settings.GlobalEndShown ||
             is123 && !settings.NewLifeDlcCompleted ||
             is173 && !settings.MutationsDlcCompleted ||
             is223 && !settings.AliensDlcCompleted ||
             is323 && !settings.StaticDlcCompleted))
            DialogsManager.Show<GameEndDialog>(GUIElements.GameEndPanel).Show();
        else
            DialogsManager.Show<EndLevelDialog>(GUIElements.LevelEndPanel).Show(result);
    }

    private void FixedUpdate()
    {
        // True only when the player owns exactly one sphere; it is recomputed every physics step.
        Sphere.IsSingleOrganism = Spheres.Count(sphere => sphere.spawner.Owner == Sphere.PlayerIdx) == 1;
        MoveSpheres();
        if (Points == null || Points.size <= 0)
            return;
        _pointsSnapshot.Clear();
        for (var i = 0; i < Points.size; i++) _pointsSnapshot.Add(Points[i]);
        TotalPoints = Points.size;

        for (var i = 0; i < _pointsSnapshot.size; i++)
            if (_pointsSnapshot[i].OnMove && _pointsSnapshot[i].Mode != PointMode.Dead)
                _pointsSnapshot[i].Move();
    }

    private void MoveSpheres()
    {
        for (var i = 0; i < Spheres.Length; i++) Spheres[i].Move();
    }

    #region AI

    public AI GetAI(int userId)
    {
        foreach (var ai in AIList)
            if (ai.gameObject.activeInHierarchy && ai.UserID == userId)
                return ai;
        return null;
    }

    private void CollectAI()
    {
        // Passing false leaves out AI on inactive children; GetAI and _activeAI also filter by
        // activeInHierarchy.
        AIList = transform.GetComponentsInChildren<AI>(false).ToList();
        foreach (var ai in AIList)
            ai.InitializeRunes();
    }

    #endregion
}
