// Plain stand-in for Unity's SystemInfo: fixed answers for a desktop machine.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return "Stand-in OS"; }
        }

        public static string deviceModel
        {
            get { return "Stand-in PC"; }
        }

        public static string deviceName
        {
            get { return "stand-in"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "00000000000000000000000000000000"; }
        }

        public static int systemMemorySize
        {
            get { return 8192; }
        }

        public static int graphicsMemorySize
        {
            get { return 2048; }
        }

        public static int processorCount
        {
            get { return 4; }
        }
    }
}
