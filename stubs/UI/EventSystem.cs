// Stand-in for Unity's EventSystem and StandaloneInputModule (UnityEngine.EventSystems): they hold their state; no navigation is simulated.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // Enabled event systems in enable order; current is the first, as in Unity. A destroyed
        // one is disabled first, so it drops out.
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
        }

        /// <summary>Whether the input module sends move, submit and cancel events (stored only).</summary>
        public bool sendNavigationEvents = true;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>Forgets every event system (world reset between tests).</summary>
        internal static void EngineReset()
        {
            systems.Clear();
        }
    }

    /// <summary>Holds the axis names the menus would navigate with.</summary>
    public class StandaloneInputModule : MonoBehaviour
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
    }
}
