// Plain stand-in for Steamworks.NET's SteamManager sample script as the game modified it (public
// Instance and Init(bool)): a MonoBehaviour singleton that starts the Steam API, keeps its object
// across level loads and runs SteamAPI.RunCallbacks in Update.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager _instance;
    private bool _initialized;

    /// <summary>The running manager; one is made on its own object when there is none.</summary>
    public static SteamManager Instance
    {
        get
        {
            if (_instance == null)
            {
                new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return _instance;
        }
    }

    public static bool Initialized
    {
        get { return Instance._initialized; }
    }

    /// <summary>
    /// Starts the Steam API unless it already runs. With restartIfNecessary it first asks Steam
    /// whether the game must be relaunched through Steam, and quits if so.
    /// </summary>
    public bool Init(bool restartIfNecessary)
    {
        if (_initialized)
        {
            return true;
        }
        if (restartIfNecessary && SteamAPI.RestartAppIfNecessary(new AppId_t(SteamClientStandIn.ReadAppIdFile())))
        {
            Application.Quit();
            return false;
        }
        _initialized = SteamAPI.Init();
        if (!_initialized)
        {
            Debug.LogError("SteamAPI.Init() failed");
        }
        return _initialized;
    }

    private void Awake()
    {
        if (_instance != null)
        {
            // Only the first manager runs. Just this component goes, so scripts beside it (the
            // SteamWrapper that SteamWrapper.Initialize adds with it) keep running.
            Destroy(this);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        Init(true);
    }

    private void OnEnable()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        if (_instance != this)
        {
            return;
        }
        _instance = null;
        if (!_initialized)
        {
            return;
        }
        SteamAPI.Shutdown();
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }
        SteamAPI.RunCallbacks();
    }
}
