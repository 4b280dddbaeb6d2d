// Stand-in for Unity's immediate-mode GUI pieces (Event, EventType, Graphics.DrawTexture): nothing is drawn.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
    }

    public class Event
    {
        public EventType type;

        private static Event s_Current;

        /// <summary>The GUI event being handled. OnGUI runs here once per frame as the Repaint
        /// event unless the host sets another.</summary>
        public static Event current
        {
            get { return s_Current ?? (s_Current = new Event { type = EventType.Repaint }); }
            set { s_Current = value; }
        }

        internal static void EngineReset()
        {
            s_Current = null;
        }
    }

    public static class Graphics
    {
        /// <summary>Draws nothing (no renderer).</summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null)
        {
        }
    }
}
