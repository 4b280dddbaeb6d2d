// Stand-in for Unity's immediate-mode GUI pieces (Event, EventType, Graphics.DrawTexture): nothing is drawn.
namespace UnityEngine
{
    public enum EventType
    {
        Repaint = 7,
    }

    public class Event
    {
        /// <summary>The GUI event being handled: OnGUI runs here once per frame, as the Repaint event.</summary>
        public static Event current { get; } = new Event();

        public EventType type { get { return EventType.Repaint; } }
    }

    public static class Graphics
    {
        /// <summary>Draws nothing (no renderer).</summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
        {
        }
    }
}
