// Stand-in for Unity's Input (legacy input manager): reads the keys, axes, joysticks and mouse
// position that the host's part holds through UnityEngine.Host (see HostInput.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> upThisFrame = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static string[] joystickNames = new string[0];
        internal static Vector3 mousePositionValue;

        public static bool GetKey(KeyCode key) { return Test(held, key); }
        public static bool GetKeyDown(KeyCode key) { return Test(downThisFrame, key); }
        public static bool GetKeyUp(KeyCode key) { return Test(upThisFrame, key); }

        // Value the host set for this axis name; 0 when the host set none.
        public static float GetAxis(string axisName)
        {
            float v;
            return axisName != null && axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }

        public static Vector3 mousePosition { get { return mousePositionValue; } }

        // As in Unity, true while any key or mouse button is held.
        public static bool anyKey { get { return held.Count > 0; } }

        // Unity's JoystickButtonK answers for button K of any joystick.
        private static bool Test(HashSet<KeyCode> set, KeyCode key)
        {
            if (set.Contains(key)) return true;
            int k = (int)key;
            if (k >= (int)KeyCode.JoystickButton0 && k <= (int)KeyCode.JoystickButton19)
            {
                int button = k - (int)KeyCode.JoystickButton0;
                for (int j = 0; j < 8; j++)
                    if (set.Contains((KeyCode)((int)KeyCode.Joystick1Button0 + 20 * j + button))) return true;
            }
            return false;
        }

        // Called by the core at the end of each frame: the Down/Up edges last one frame.
        internal static void EngineEndFrame()
        {
            downThisFrame.Clear();
            upThisFrame.Clear();
        }

        internal static void EngineReset()
        {
            held.Clear();
            downThisFrame.Clear();
            upThisFrame.Clear();
            axes.Clear();
            joystickNames = new string[0];
            mousePositionValue = Vector3.zero;
        }
    }
}
