using System;
using System.Collections.Generic;

/// <summary>
/// Watches Unity's list of pads (Input.GetJoystickNames: an empty name is a pad that was
/// unplugged) and raises an event with the pad number (1 for the first) when it changes.
/// </summary>
public class PlugAndPlayHandler
{
    public event Action<int> GamepadFirstConnected = delegate { };
    public event Action<int> GamepadDisconnected = delegate { };
    public event Action<int> GamepadReConnected = delegate { };

    private readonly List<bool> connected = new List<bool>();
    private readonly HashSet<int> seen = new HashSet<int>();

    /// <summary>
    /// Takes the pads already there without raising anything.
    /// </summary>
    internal void Init(string[] names)
    {
        connected.Clear();
        seen.Clear();
        for (int i = 0; i < names.Length; i++)
        {
            bool present = !string.IsNullOrEmpty(names[i]);
            connected.Add(present);
            if (present) seen.Add(i + 1);
        }
    }

    /// <summary>
    /// Compares with the last list and raises one event per pad that changed.
    /// </summary>
    internal void Check(string[] names)
    {
        int count = Math.Max(names.Length, connected.Count);
        for (int i = 0; i < count; i++)
        {
            bool present = i < names.Length && !string.IsNullOrEmpty(names[i]);
            if (i >= connected.Count) connected.Add(false);
            if (present == connected[i]) continue;

            connected[i] = present;
            int pad = i + 1;
            if (!present)
            {
                GamepadDisconnected(pad);
            }
            else if (seen.Add(pad))
            {
                GamepadFirstConnected(pad);
            }
            else
            {
                GamepadReConnected(pad);
            }
        }
    }
}
