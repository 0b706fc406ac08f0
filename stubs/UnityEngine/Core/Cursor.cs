// Plain stand-in for Unity's Cursor, CursorMode and CursorLockMode: it keeps what the game sets
// (Cursor.EngineTexture is the current cursor image, null for the system arrow).
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        internal static Texture2D EngineTexture;
        internal static Vector2 EngineHotspot;

        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            EngineTexture = texture;
            EngineHotspot = hotspot;
        }

        internal static void EngineReset()
        {
            EngineTexture = null;
            EngineHotspot = Vector2.zero;
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
