using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Captures the next input for the remap screens. GetKeyOrAxisPressed starts a capture; the next
/// key or pad button pressed raises KeyPressed with its KeyCode, or the next pad trigger (axis 9 or
/// 10, the only axes the menus map) pushed past half way raises AxisPressed with its Unity name
/// ("Joy1Axis10").
/// Nothing within the time-out raises KeyPressed(KeyCode.None).
/// </summary>
public class InputMapper : MonoBehaviour
{
    public event Action<KeyCode> KeyPressed = delegate { };
    public event Action<string> AxisPressed = delegate { };

    // Real seconds a capture waits (menus run with timeScale 0).
    [SerializeField] private float timeOut = 5f;
    [SerializeField] private float axisThreshold = 0.5f;

    private const int MaxPads = 8;
    private const int FirstTrigger = 9, LastTrigger = 10;

    private static KeyCode[] keys;
    private static string[] padAxes;

    private bool capturing;
    private int startFrame;
    private float waited;
    private readonly Dictionary<string, bool> pushedAtStart = new Dictionary<string, bool>();

    public void GetKeyOrAxisPressed()
    {
        BuildLists();
        capturing = true;
        // The press that opened the capture (a click or a pad button) is not taken.
        startFrame = Time.frameCount;
        waited = 0f;

        // An axis already pushed must come back before it counts.
        pushedAtStart.Clear();
        foreach (string axis in padAxes)
        {
            pushedAtStart[axis] = Input.GetAxisRaw(axis) >= axisThreshold;
        }
    }

    // After the frame's Updates: the menus read the press while their ray catcher still blocks Back.
    private void LateUpdate()
    {
        if (!capturing || Time.frameCount == startFrame) return;

        waited += Time.unscaledDeltaTime;

        foreach (KeyCode key in keys)
        {
            if (Input.GetKeyDown(key))
            {
                capturing = false;
                KeyPressed(key);
                return;
            }
        }

        foreach (string axis in padAxes)
        {
            bool pushed = Input.GetAxisRaw(axis) >= axisThreshold;
            if (pushed && !pushedAtStart[axis])
            {
                capturing = false;
                AxisPressed(axis);
                return;
            }
            if (!pushed) pushedAtStart[axis] = false;
        }

        if (waited >= timeOut)
        {
            capturing = false;
            KeyPressed(KeyCode.None);
        }
    }

    // The keys in KeyCode order, the any-pad JoystickButtonN last so a button's pad is named;
    // and every pad's trigger axis names.
    private static void BuildLists()
    {
        if (keys == null)
        {
            List<KeyCode> specific = new List<KeyCode>();
            List<KeyCode> anyPad = new List<KeyCode>();
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (key == KeyCode.None || specific.Contains(key) || anyPad.Contains(key)) continue;
                if (key >= KeyCode.JoystickButton0 && key <= KeyCode.JoystickButton19)
                {
                    anyPad.Add(key);
                }
                else
                {
                    specific.Add(key);
                }
            }
            specific.AddRange(anyPad);
            keys = specific.ToArray();
        }

        if (padAxes == null)
        {
            List<string> names = new List<string>();
            for (int pad = 1; pad <= MaxPads; pad++)
            {
                for (int axis = FirstTrigger; axis <= LastTrigger; axis++)
                {
                    names.Add("Joy" + pad + "Axis" + axis);
                }
            }
            padAxes = names.ToArray();
        }
    }
}
