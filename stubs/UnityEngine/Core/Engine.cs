// Plain stand-in for the Unity player loop: the start's and the tests' handle on the engine.
//   Reset(resourcesDir, dataPath)   a fresh world: everything destroyed, time 0, input cleared,
//                                   Random reseeded, scenes, build list and resources forgotten
//   SetBuildList(names)             names[i] is the scene at build index i (LoadLevel(int), loadedLevel, levelCount)
//   RegisterScene(builder)          builder(name) builds that scene in code and returns true, or returns false
//   RegisterResource(path, asset)   what Resources.Load(path) returns before the files of resourcesDir
//   CreatePrefab(name[, parent]), BuildingPrefabs()   GameObjects that are prefab assets: no messages, not in the scene
//   LoadLevel(index)                loads a scene now (Application.LoadLevel waits for the end of the frame)
//   Build(action)                   runs building code, then wakes what it made (Awake, OnEnable) as a scene load does
//   Frame(), Run(seconds)           one frame of 0.02 s; as many frames as the seconds hold
//   PressKey/ReleaseKey, PressMouse/ReleaseMouse, SetMousePosition, Scroll, TouchDown/TouchMove/TouchUp
//                                   input for the next frame (a Down or Up is seen by that frame only)
//   FrameUpdated                    raised every frame after LateUpdate (plug-ins that advance tweens)
//   Logged, TakeLog(), EchoLog, Exceptions, QuitRequested   what Debug logged, what OpenURL and Quit printed
// A frame: time advances; Start for new scripts; fixed steps (FixedUpdate, Physics2D.EngineStep,
// WaitForFixedUpdate); Physics2D.EngineMouse; Update; coroutines; LateUpdate;
// FrameUpdated; WaitForEndOfFrame; deferred destroys; a requested scene load; input flags reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<Func<string, bool>> _builders = new List<Func<string, bool>>();
        static readonly List<string> _buildList = new List<string>();
        static string _pendingScene;
        static int _pendingIndex;

        public static event Action FrameUpdated;

        public static readonly List<string> Logged = new List<string>();

        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Debug messages are printed to standard output as well when set.
        public static bool EchoLog { get; set; }

        public static bool QuitRequested { get; set; }

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static void Reset(string resourcesDir, string dataPath)
        {
            EngineWorld.EngineReset();
            Physics2D.EngineReset();
            EngineScheduler.EngineReset();
            Time.EngineReset();
            Input.EngineReset();
            Random.EngineReset();
            Cursor.EngineReset();
            if (!string.IsNullOrEmpty(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            Application.EngineReset(dataPath);
            PlayerPrefs.EngineReset();
            Screen.EngineReset();
            Resources.EngineReset(resourcesDir);
            _builders.Clear();
            _buildList.Clear();
            _pendingScene = null;
            Logged.Clear();
            AudioSource.OneShots.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            Platform = RuntimePlatform.WindowsPlayer;
        }

        public static void SetBuildList(IEnumerable<string> sceneNames)
        {
            _buildList.Clear();
            _buildList.AddRange(sceneNames);
        }

        public static void RegisterScene(Func<string, bool> builder)
        {
            _builders.Add(builder);
        }

        public static void RegisterResource(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null && !go._isAsset)
            {
                EngineWorld.MakeAsset(go);
            }
            Resources.Register(path, asset);
        }

        // A GameObject that is a prefab asset (under parent, another prefab object, when given).
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            GameObject go;
            EngineWorld.PrefabDepth++;
            try
            {
                go = new GameObject(name);
            }
            finally
            {
                EngineWorld.PrefabDepth--;
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // Inside a using block, new GameObjects are prefab assets.
        public static IDisposable BuildingPrefabs()
        {
            EngineWorld.PrefabDepth++;
            return new PrefabScope();
        }

        public static void Build(Action build)
        {
            EngineWorld.Build(build);
        }

        public static void LoadLevel(int index)
        {
            LoadNow(SceneName(index), index);
        }

        public static void Frame()
        {
            Time.BeginFrame();
            EngineWorld.RunStarts();
            for (int step = 0; step < 20 && Time.TakeFixedStep(); step++)
            {
                Time.InFixedStep = true;
                EngineWorld.CallFrameMessage("FixedUpdate");
                Physics2D.EngineStep(Time.fixedDeltaTime);
                Time.InFixedStep = false;
                EngineScheduler.Run(EnginePhase.Fixed);
            }
            Physics2D.EngineMouse();
            EngineWorld.RunStarts();
            EngineWorld.CallFrameMessage("Update");
            EngineScheduler.Run(EnginePhase.Update);
            EngineWorld.CallFrameMessage("LateUpdate");
            RaiseFrameUpdated();
            EngineScheduler.Run(EnginePhase.EndOfFrame);
            EngineWorld.RunDestroys();
            RunPendingLoad();
            EngineWorld.Compact();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.FrameSeconds);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.Release(key);
        }

        // Mouse buttons: 0 left, 1 right, 2 middle.
        public static void PressMouse(int button)
        {
            Input.Press(KeyCode.Mouse0 + button);
        }

        public static void ReleaseMouse(int button)
        {
            Input.Release(KeyCode.Mouse0 + button);
        }

        // Screen pixels, (0, 0) at the bottom left.
        public static void SetMousePosition(float x, float y)
        {
            Input.SetMousePosition(new Vector3(x, y, 0f));
        }

        // Wheel notches: the "Mouse ScrollWheel" axis gets a tenth of each.
        public static void Scroll(float notches)
        {
            Input.AddScroll(notches);
        }

        public static void TouchDown(int fingerId, float x, float y)
        {
            Input.TouchDown(fingerId, new Vector2(x, y));
        }

        public static void TouchMove(int fingerId, float x, float y)
        {
            Input.TouchMove(fingerId, new Vector2(x, y));
        }

        public static void TouchUp(int fingerId)
        {
            Input.TouchUp(fingerId);
        }

        // The log since the last call, emptied.
        public static List<string> TakeLog()
        {
            var lines = new List<string>(Logged);
            Logged.Clear();
            return lines;
        }

        internal static int SceneCount
        {
            get { return _buildList.Count; }
        }

        internal static int SceneIndex(string name)
        {
            return _buildList.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < _buildList.Count ? _buildList[index] : null;
        }

        // Application.LoadLevel: the load happens at the end of the frame.
        internal static AsyncOperation RequestLoad(string name, int index)
        {
            if (CanLoad(name, index))
            {
                _pendingScene = name;
                _pendingIndex = index;
            }
            return new AsyncOperation();
        }

        internal static void Write(LogType type, string message)
        {
            string line = type == LogType.Log ? message : type + ": " + message;
            Logged.Add(line);
            if (EchoLog)
            {
                Console.WriteLine(line);
            }
        }

        internal static void WriteException(Exception exception)
        {
            Exceptions.Add(exception);
            Logged.Add("Exception: " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        // Printed and logged (OpenURL, Quit).
        internal static void Print(string line)
        {
            Logged.Add(line);
            Console.WriteLine(line);
        }

        static bool CanLoad(string name, int index)
        {
            if (name == null || index < 0)
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) +
                               "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            return true;
        }

        static void LoadNow(string name, int index)
        {
            if (CanLoad(name, index))
            {
                EngineWorld.LoadScene(name, index, BuildScene);
            }
        }

        static bool BuildScene(string name)
        {
            foreach (Func<string, bool> builder in _builders.ToArray())
            {
                if (builder(name))
                {
                    return true;
                }
            }
            return false;
        }

        static void RunPendingLoad()
        {
            if (_pendingScene == null)
            {
                return;
            }
            string name = _pendingScene;
            _pendingScene = null;
            EngineWorld.LoadScene(name, _pendingIndex, BuildScene);
        }

        static void RaiseFrameUpdated()
        {
            Action handlers = FrameUpdated;
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        sealed class PrefabScope : IDisposable
        {
            bool _disposed;

            public void Dispose()
            {
                if (!_disposed)
                {
                    _disposed = true;
                    EngineWorld.PrefabDepth--;
                }
            }
        }
    }
}
