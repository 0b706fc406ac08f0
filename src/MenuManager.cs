/*
 * Runs the level-select menu. Start reads the saved level progress into static max-passed indices,
 * marks each sphere passed, active or group-complete, and then subscribes to level selection. A
 * selection disables input, blurs the view, zooms and moves the camera onto the chosen sphere,
 * grows and spins that sphere, and pushes the others outward with delays scaled by distance. When
 * the camera move finishes, the level loads asynchronously. Update keeps calling InitSteamProgress
 * until Steam is ready, and that method reports achievements from the same indices.
 */
using System.Linq;
using Sylania;
using Sylania.UI;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    [SerializeField] protected Camera GameCamera;
    [SerializeField] protected GameObject Explosion;
    [SerializeField] protected GameObject Tail;

    public float CameraScaleTweenDuration = 0.5f;
    public float CameraPositionTweenDuration = 0.5f;
    public float SphereSpreadDelay = 0.5f;
    public float SphereSpreadDuration = 0.5f;
    public float SphereGrowDuration = 0.5f;
    public float CameraTweenTargetSize = 22f;
    public MenuSphere[] Spheres;
    public GameObject LockedSprite;
    public bool IsDebugMode;

    //static max passed indices
    public static int MaxOriginalPassedSphereIndex;
    public static int MaxBiowallsPassedSphereIndex;
    public static int MaxMutationsPassedSphereIndex;
    public static int MaxAliensPassedSphereIndex;
    public static int MaxHotColdPassedSphereIndex;
    public static int MaxStaticPassedSphereIndex;
    public static bool DebugMode;

    public static bool InputEnabled { get; set; }

    /// <summary>
    /// Static, so once InitSteamProgress succeeds, Update in any later MenuManager stops retrying.
    /// </summary>
    protected static bool IsInitialized;

    private void Start()
    {
        DebugMode = IsDebugMode;
        //must be first
        InitProgress();
        //must be second and initiated after initiating progress
        InitSpheres();

        // Subscribed after the spheres are set up; OnDestroy removes the listener so a destroyed
        // menu no longer reacts to selections.
        SignalProvider.OnLevelSelected.AddListener(OnSphereSelected);
    }

    private void OnDestroy()
    {
        SignalProvider.OnLevelSelected.RemoveListener(OnSphereSelected);
    }

    private void OnSphereSelected(MenuSphere sphere, string levelName)
    {
        IngameCameraController.Instance.TriggerBlur(true, 10f);

        // Blocks MenuSphere clicks during the transition so a second selection cannot start;
        // OnTweenFinish turns input back on.
        InputEnabled = false;

        Explosion.transform.position = sphere.CachedTransform.position;
        Explosion.SetActive(true);

        LaunchCameraTween(sphere, levelName);

        TweenSelectedSphere(sphere);

        MoveSpheres(sphere);
    }

    private void TweenSelectedSphere(MenuSphere sphere)
    {
        sphere.GetComponent<RotableObject>().enabled = false;
        var sphereTween = new GoTween(sphere.CachedTransform, SphereGrowDuration, new GoTweenConfig
        {
            easeType = GoEaseType.SineOut
        });

        var scaleTweenProperty = new ScaleTweenProperty(new Vector3(2f, 2f, 1f), false);
        sphereTween.addTweenProperty(scaleTweenProperty);

        var rotTween =
            new RotationTweenProperty(sphere.CachedTransform.eulerAngles + Vector3.forward * 270f, false, false);
        sphereTween.addTweenProperty(rotTween);

        Go.addTween(sphereTween);
        sphereTween.play();
    }

    private void MoveSpheres(MenuSphere sphere)
    {
        var pos = sphere.CachedTransform.position;
        // The farthest sphere's distance from the chosen one, used to scale each sphere's delay
        // and push.
        var maxDist = Spheres.Max(menuSphere => (menuSphere.CachedTransform.position - pos).magnitude);
        foreach (var menuSphere in Spheres)
        {
            if (menuSphere == sphere)
                continue;
            // Casting to Vector2 drops z, so the spheres spread only within the plane.
            var direction = (Vector2) (menuSphere.CachedTransform.position - pos);
            var dist = direction.magnitude;
            // For example, with maxDist 10 a sphere at distance 4 gets k = 0.4, a delay of
            // SphereSpreadDelay × 0.8, and a push of (10 − 4) / 4 = 1.5 units, so nearer spheres
            // start sooner and move farther.
            var k = dist / maxDist;
            menuSphere.ShowTail();
            TweenSphere(menuSphere, direction, maxDist - dist, k);
        }
    }

    private void TweenSphere(MenuSphere menuSphere, Vector3 direction, float dist, float k)
    {
        var delay = SphereSpreadDelay * k * 2f;
        var sphereTween = new GoTween(menuSphere.CachedTransform, SphereSpreadDuration, new GoTweenConfig
        {
            easeType = GoEaseType.SineOut,
            delay = delay
        });

        var posTween = new PositionTweenProperty(
            menuSphere.CachedTransform.position + direction.normalized * dist / 4f, false, false);
        sphereTween.addTweenProperty(posTween);

        menuSphere.GetComponent<RotableObject>().enabled = false;
        var rotTween = new RotationTweenProperty(menuSphere.CachedTransform.eulerAngles + Vector3.forward * 100f, false,
            false);
        sphereTween.addTweenProperty(rotTween);

        Go.addTween(sphereTween);
        sphereTween.play();
    }

    private void LaunchCameraTween(MenuSphere sphere, string levelName)
    {
        var scaleTween = new GoTween(GameCamera, CameraScaleTweenDuration, new GoTweenConfig
        {
            easeType = GoEaseType.SineOut
        });

        // The camera's orthographicSize is tweened by property name toward CameraTweenTargetSize.
        var scaleTweenProperty = new FloatTweenProperty("orthographicSize", CameraTweenTargetSize, false);
        scaleTween.addTweenProperty(scaleTweenProperty);

        Go.addTween(scaleTween);
        scaleTween.play();

        var posTween = new GoTween(GameCamera.transform, CameraPositionTweenDuration, new GoTweenConfig
        {
            easeType = GoEaseType.SineOut
        }, goTween => OnTweenFinish(levelName));

        var pos = sphere.transform.position;
        // Keeping the camera's own z means only x and y move toward the sphere.
        pos.z = GameCamera.transform.position.z;

        var posTweenProperty = new PositionTweenProperty(pos, false, false);
        posTween.addTweenProperty(posTweenProperty);

        Go.addTween(posTween);
        posTween.play();
    }

    private void OnTweenFinish(string levelName)
    {
        InputEnabled = true;
        // Every running tween is killed before the level loads.
        Go.killAllTweens();
        Application.LoadLevelAsync(levelName);
    }

    public void Update()
    {
        // Retried every frame until Steam reports it is initialized.
        if (!IsInitialized)
            InitSteamProgress();
    }

    //--UTILITY------------------------
    public static void InitSteamProgress()
    {
        if (!SteamWrapper.IsInitialized) return;
        IsInitialized = true;
        InitProgress();
        // If BiowallsFirstLevel is OriginalLastLevel + 1 = N + 1, all originals are passed and no
        // biowalls level is passed, MaxBiowalls is floored to N, so this gives N + N − (N + 1) + 1
        // = N passed levels.
        SteamWrapper.OnLevelPassed(MaxOriginalPassedSphereIndex +
                                   MaxBiowallsPassedSphereIndex - GameSettings.BiowallsFirstLevel + 1);
        if (!Sphere.IsTouchedByEnemy) SteamWrapper.OnCompleteWithoutTouching();
        if (Sphere.IsSingleOrganism) SteamWrapper.OnComleteWithOneSphere();
        if (!Sphere.PlayerUpgraded) SteamWrapper.OnComleteWithoutUpgrades();
        if (!Sphere.IsSphereLost) SteamWrapper.OnCompleteWithoutLosingOrganism();
        if (UserSettings.Instance.GlobalEndShown) SteamWrapper.OnGameComplete();
        if (MaxOriginalPassedSphereIndex == GameSettings.OriginalLastLevel) SteamWrapper.OnOriginalComplete();
        if (MaxBiowallsPassedSphereIndex == GameSettings.BiowallsLastLevel) SteamWrapper.OnBiowallsComplete();
    }

    protected static void InitProgress()
    {
        // Each pack's index is the last level passed without a gap from the pack's first level.
        MaxOriginalPassedSphereIndex = GetProgress(1, GameSettings.OriginalLastLevel);
        // Each later pack is floored at the previous pack's last level, so a pack with nothing
        // passed reads as the end of the pack before it.
        MaxBiowallsPassedSphereIndex = Mathf.Max(GameSettings.OriginalLastLevel,
            GetProgress(GameSettings.BiowallsFirstLevel, GameSettings.BiowallsLastLevel));
        MaxMutationsPassedSphereIndex = Mathf.Max(GameSettings.BiowallsLastLevel,
            GetProgress(GameSettings.MutationsFirstLevel, GameSettings.MutationsLastLevel));
        MaxAliensPassedSphereIndex = Mathf.Max(GameSettings.MutationsLastLevel,
            GetProgress(GameSettings.AliensFirstLevel, GameSettings.AliensLastLevel));
        MaxHotColdPassedSphereIndex = Mathf.Max(GameSettings.AliensLastLevel,
            GetProgress(GameSettings.HotColdFirstLevel, GameSettings.HotColdLastLevel));
        MaxStaticPassedSphereIndex = Mathf.Max(GameSettings.HotColdLastLevel,
            GetProgress(GameSettings.StaticFirstLevel, GameSettings.StaticLastLevel));
    }

    private static int GetProgress(int from, int to)
    {
        // For example, with from 5 and to 8, if levels 5 and 6 are passed and level 7 is not, the
        // result is 6. With nothing passed it is 4, and with all passed it is 8. Passed levels
        // after the first gap are ignored.
        for (var i = from; i <= to; i++)
            if (!UserSettings.Instance.IsLevelPassed("level" + i))
                return i - 1;

        return to;
    }

    private void InitSpheres()
    {
        // Passing true includes spheres on inactive children.
        Spheres = GetComponentsInChildren<MenuSphere>(true);

        foreach (var sphere in Spheres)
            InitSphere(sphere);

        foreach (var sphere in Spheres)
        {
            sphere.Initialize();
            // A sphere without a BasicSphere is marked group-complete only when every sphere under
            // this menu is passed.
            if (sphere.BasicSphere == null)
            {
                var allPassed = true;
                foreach (var menuSphere in Spheres)
                    if (!menuSphere.Passed)
                    {
                        allPassed = false;
                        break;
                    }

                if (allPassed)
                    sphere.PassedGroup = true;
            }

            // This only turns Active on; InitSphere has already activated passed levels. A sphere
            // unlocks when it is a pack's first level, lies inside a pack's passed range, or comes
            // right after a pack's highest passed level. The original-pack clause activates every
            // level numbered up to MaxOriginalPassedSphereIndex + 1; for example, with 5 passed,
            // levels 1 to 6 are active.
            if (sphere.LevelIndex == GameSettings.StaticFirstLevel ||
                sphere.LevelIndex > GameSettings.StaticFirstLevel && sphere.LevelIndex <= MaxStaticPassedSphereIndex ||
                sphere.LevelIndex - 1 == MaxStaticPassedSphereIndex ||

                sphere.LevelIndex == GameSettings.HotColdFirstLevel ||
                sphere.LevelIndex > GameSettings.HotColdFirstLevel && sphere.LevelIndex <= MaxHotColdPassedSphereIndex ||
                sphere.LevelIndex - 1 == MaxHotColdPassedSphereIndex ||

                sphere.LevelIndex == GameSettings.AliensFirstLevel ||
                sphere.LevelIndex > GameSettings.AliensFirstLevel && sphere.LevelIndex <= MaxAliensPassedSphereIndex ||
                sphere.LevelIndex - 1 == MaxAliensPassedSphereIndex ||

                sphere.LevelIndex == GameSettings.MutationsFirstLevel ||
                sphere.LevelIndex > GameSettings.MutationsFirstLevel &&
                sphere.LevelIndex <= MaxMutationsPassedSphereIndex ||
                sphere.LevelIndex - 1 == MaxMutationsPassedSphereIndex ||
                sphere.LevelIndex - 1 <= MaxOriginalPassedSphereIndex ||

                sphere.LevelIndex == GameSettings.BiowallsFirstLevel ||
                sphere.LevelIndex > GameSettings.BiowallsFirstLevel &&
                sphere.LevelIndex <= MaxBiowallsPassedSphereIndex ||
                sphere.LevelIndex - 1 == MaxBiowallsPassedSphereIndex)
                sphere.Active = true;

            sphere.Prepare();
            // Only passed spheres get a particle tail.
            if (sphere.Passed) sphere.AddTail(Tail);
        }
    }

    private void InitSphere(MenuSphere s)
    {
        // Debug builds with DebugMode set treat every level as passed.
        var active = UserSettings.Instance.IsLevelPassed("level" + s.LevelIndex) ||
                     DebugMode && Debug.isDebugBuild;
        s.Passed = s.Active = active;
    }
}
