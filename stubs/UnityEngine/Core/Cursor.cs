// Plain stand-in for Unity's Cursor, CursorMode and CursorLockMode: it keeps what the game sets
// (Cursor.EngineTexture is the current cursor image, null for the system arrow).
namespace UnityEngine
{
    public enum CursorMode
    {
        ForceSoftware = 1
    }

    public enum CursorLockMode
    {
        None = 0,
        Confined = 2
    }

    public static class Cursor
    {
        internal static Texture2D EngineTexture;

        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            EngineTexture = texture;
        }

        internal static void EngineReset()
        {
            EngineTexture = null;
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
