// Plain stand-in for Unity's QualitySettings: Unity's six default levels, the current one kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int _level = 5;

        public static string[] names
        {
            get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; }
        }

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < names.Length)
            {
                _level = index;
            }
        }

        internal static void EngineReset()
        {
            _level = 5;
            vSyncCount = 1;
            antiAliasing = 0;
        }
    }
}
