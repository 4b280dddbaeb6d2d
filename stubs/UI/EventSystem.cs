// Stand-in for Unity's EventSystem, UIBehaviour and input modules (UnityEngine.EventSystems): they hold their state; no navigation is simulated.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components, as in Unity.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True when the behaviour is enabled and its object is active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        // Enabled event systems in enable order; current is the first, as in Unity.
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                // Destroyed systems drop out even if no OnDisable reached them.
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                int index = systems.IndexOf(value);
                if (index >= 0)
                {
                    systems.RemoveAt(index);
                    systems.Insert(0, value);
                }
            }
        }

        private GameObject selected;

        /// <summary>Whether the input module sends move, submit and cancel events (stored only).</summary>
        public bool sendNavigationEvents = true;

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        protected virtual void OnEnable()
        {
            systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }

        internal override void EngineOnDestroy()
        {
            systems.Remove(this);
        }

        /// <summary>Forgets every event system (world reset between tests).</summary>
        internal static void EngineReset()
        {
            systems.Clear();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    /// <summary>Holds the axis and button names the menus would navigate with.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
    }
}
