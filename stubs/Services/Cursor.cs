// Stand-in for Unity's Cursor and CursorLockMode: keeps visible and lockState as set.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        internal static void EngineReset()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }
}
