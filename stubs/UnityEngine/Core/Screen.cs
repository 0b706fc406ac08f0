// Plain stand-in for Unity's Screen and Resolution: a 1920 x 1080 full-screen display unless the game
// or the start sets another size; dpi is 0, Unity's "unknown". SetResolution keeps the size and
// full-screen flag in PlayerPrefs under Unity's keys, and the engine reads them back at its start.
namespace UnityEngine
{
    /// <summary>
    /// resolutions is a fixed list of eight sizes, all at 60 Hz, rather than the display's own
    /// modes as in Unity.
    /// </summary>
    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        static readonly int[,] _sizes =
        {
            { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 },
            { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 }
        };

        const string WidthKey = "Screenmanager Resolution Width";
        const string HeightKey = "Screenmanager Resolution Height";
        const string FullScreenKey = "Screenmanager Is Fullscreen mode";

        static int _width = 1920;
        static int _height = 1080;

        public static int width
        {
            get { return _width; }
        }

        public static int height
        {
            get { return _height; }
        }

        public static float dpi { get; internal set; }

        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions
        {
            get
            {
                var list = new Resolution[_sizes.GetLength(0)];
                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = Make(_sizes[i, 0], _sizes[i, 1]);
                }
                return list;
            }
        }

        /// <summary>
        /// The new size shows in width and height at once, while Unity applies a resolution change
        /// only after the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
            fullScreen = fullscreen;
            PlayerPrefs.SetInt(WidthKey, width);
            PlayerPrefs.SetInt(HeightKey, height);
            PlayerPrefs.SetInt(FullScreenKey, fullscreen ? 1 : 0);
        }

        internal static void EngineReset()
        {
            _width = PlayerPrefs.GetInt(WidthKey, 1920);
            _height = PlayerPrefs.GetInt(HeightKey, 1080);
            dpi = 0f;
            fullScreen = PlayerPrefs.GetInt(FullScreenKey, 1) == 1;
        }

        static Resolution Make(int width, int height)
        {
            var resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            resolution.refreshRate = 60;
            return resolution;
        }
    }
}
