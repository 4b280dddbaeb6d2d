// Stand-in only (not part of Unity): the host's part's handle for input, the mouse and
// persistentDataPath. The rest of Host is in the core's files.
namespace UnityEngine
{
    public static partial class Host
    {
        // Presses a key (or mouse/joystick button): GetKey is true until released, GetKeyDown is true
        // until the end of the next frame that runs.
        public static void HoldKey(KeyCode key)
        {
            if (Input.held.Add(key)) Input.downThisFrame.Add(key);
        }

        // Releases a held key: GetKeyUp is true until the end of the next frame that runs.
        public static void ReleaseKey(KeyCode key)
        {
            if (Input.held.Remove(key)) Input.upThisFrame.Add(key);
        }

        public static void ReleaseAllKeys()
        {
            foreach (KeyCode key in new System.Collections.Generic.List<KeyCode>(Input.held))
                ReleaseKey(key);
        }

        // Sets the value Input.GetAxis/GetAxisRaw return for this axis name (e.g. "Mouse X", "Joy1Axis3").
        public static void SetAxis(string name, float value)
        {
            Input.axes[name] = value;
        }

        // Sets what Input.GetJoystickNames returns (one entry per connected joystick).
        public static void SetJoysticks(params string[] names)
        {
            Input.joystickNames = names;
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.mousePositionValue = position;
        }

        // Sets Application.persistentDataPath (and the PlayerPrefs file with it).
        public static void SetPersistentDataPath(string path)
        {
            Application.SetPersistentDataPath(path);
        }
    }
}
