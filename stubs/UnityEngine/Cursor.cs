// Stand-in for Unity's UnityEngine.Cursor: whether the mouse cursor shows (kept, nothing drawn).
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
