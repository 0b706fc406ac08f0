// Plain stand-in for Unity's Application and RuntimePlatform. Scenes come from the build list and
// builders the start registers with Engine; LoadLevel takes effect at the end of the frame, as in
// Unity. dataPath is a writable folder the start chooses. OpenURL and Quit are printed.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2
    }

    public static class Application
    {
        internal static string EngineDataPath = "";
        internal static int EngineLoadedLevel = -1;
        internal static string EngineLoadedLevelName = "";

        public static bool isPlaying
        {
            get { return true; }
        }

        // Windows unless the start or a test says otherwise (Engine.Platform).
        public static RuntimePlatform platform
        {
            get { return Engine.Platform; }
        }

        public static string dataPath
        {
            get { return EngineDataPath; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static int loadedLevel
        {
            get { return EngineLoadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return EngineLoadedLevelName; }
        }

        public static int levelCount
        {
            get { return Engine.SceneCount; }
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(Engine.SceneName(index), index);
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, Engine.SceneIndex(name));
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestLoad(name, Engine.SceneIndex(name));
        }

        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Print("Application.Quit");
        }

        internal static void EngineReset(string dataPath)
        {
            EngineDataPath = dataPath ?? "";
            EngineLoadedLevel = -1;
            EngineLoadedLevelName = "";
            targetFrameRate = -1;
        }
    }
}
