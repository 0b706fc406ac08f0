// Plain stand-ins for Unity's Gizmos and GUI: editor gizmos and immediate-mode GUI draw nothing
// here; the calls compile and do nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
