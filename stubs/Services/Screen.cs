// Stand-in for Unity's Screen: a fixed 1920x1080 screen (fullScreen kept as set).
namespace UnityEngine
{
    public static class Screen
    {
        internal static int widthValue = 1920;
        internal static int heightValue = 1080;

        public static int width { get { return widthValue; } }
        public static int height { get { return heightValue; } }
        public static bool fullScreen { get; set; } = true;

        internal static void EngineReset()
        {
            widthValue = 1920;
            heightValue = 1080;
            fullScreen = true;
        }
    }
}
