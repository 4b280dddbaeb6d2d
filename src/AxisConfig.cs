using System;
using UnityEngine;

/// <summary>
/// One named input of an InputConfig: keys, a mouse axis or a pad axis, read by InputManager.
/// Pad axes are Unity's "Joy{joystick}Axis{axis}" axes.
/// </summary>
[Serializable]
public sealed class AxisConfig
{
    // Above this an AnalogButton counts as pressed.
    private const float AnalogButtonThreshold = 0.5f;

    public string name;
    public string description;
    public InputType type;

    public KeyCode positive;
    public KeyCode negative;
    public KeyCode altPositive;
    public KeyCode altNegative;

    /// <summary>
    /// Keys: units per second toward the pressed side. Mouse and pad axes: multiplier.
    /// </summary>
    public float sensitivity = 1f;
    /// <summary>
    /// Keys: units per second back to 0 when released.
    /// </summary>
    public float gravity = 1f;
    /// <summary>
    /// Pad axes: values closer to 0 than this read 0.
    /// </summary>
    public float deadZone;
    /// <summary>
    /// Keys: pressing the opposite side jumps to 0 first.
    /// </summary>
    public bool snap;
    public bool invert;

    /// <summary>
    /// Pad number, 1 to 8.
    /// </summary>
    public int joystick;
    /// <summary>
    /// Pad axis number (1 to 28), or the mouse axis (0 X, 1 Y, 2 wheel).
    /// </summary>
    public int axis;

    // Per-frame state, never saved.
    [NonSerialized] private int lastFrame = -1;
    [NonSerialized] private float lastTime;
    [NonSerialized] private float digitalValue;
    [NonSerialized] private bool pressed;
    [NonSerialized] private bool wasPressed;

    public AxisConfig() : this("New Axis")
    {
    }

    public AxisConfig(string name)
    {
        this.name = name;
        description = string.Empty;
        type = InputType.None;
    }

    /// <summary>
    /// Unity's name for the axis read: "Joy1Axis10" for pad axes, "Mouse X" for mouse axes,
    /// empty for keys.
    /// </summary>
    public string UnityAxisName
    {
        get
        {
            switch (type)
            {
                case InputType.AnalogAxis:
                case InputType.AnalogButton:
                    return "Joy" + joystick + "Axis" + axis;
                case InputType.MouseAxis:
                    if (axis == 0) return "Mouse X";
                    if (axis == 1) return "Mouse Y";
                    return "Mouse ScrollWheel";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// A copy with the same settings and fresh state.
    /// </summary>
    public static AxisConfig Duplicate(AxisConfig source)
    {
        AxisConfig copy = new AxisConfig(source.name);
        copy.description = source.description;
        copy.type = source.type;
        copy.positive = source.positive;
        copy.negative = source.negative;
        copy.altPositive = source.altPositive;
        copy.altNegative = source.altNegative;
        copy.sensitivity = source.sensitivity;
        copy.gravity = source.gravity;
        copy.deadZone = source.deadZone;
        copy.snap = source.snap;
        copy.invert = source.invert;
        copy.joystick = source.joystick;
        copy.axis = source.axis;
        return copy;
    }

    /// <summary>
    /// The axis number in a pad axis name: "Joy1Axis9" gives 9. -1 without one.
    /// </summary>
    public static int GetJoystickAxeIndex(string axisName)
    {
        return NumberAfter(axisName, "Axis");
    }

    /// <summary>
    /// The button number in a pad button name: "Joystick1Button3" gives 3. -1 without one.
    /// </summary>
    public static int GetJoystickButtonIndex(string buttonName)
    {
        return NumberAfter(buttonName, "Button");
    }

    private static int NumberAfter(string text, string marker)
    {
        if (string.IsNullOrEmpty(text)) return -1;
        int start = text.LastIndexOf(marker, StringComparison.Ordinal);
        if (start < 0) return -1;
        start += marker.Length;
        int end = start;
        while (end < text.Length && char.IsDigit(text[end])) end++;
        if (end == start) return -1;
        return int.Parse(text.Substring(start, end - start));
    }

    #region Reading (used by InputManager)
    /// <summary>
    /// Brings the state up to this frame: the smoothed key value and the pressed flag of the
    /// previous frame. Safe to call many times a frame.
    /// </summary>
    internal void Refresh()
    {
        int frame = Time.frameCount;
        if (frame == lastFrame) return;

        float now = Time.unscaledTime;
        // Time since the last refresh; the first one counts this frame's step.
        float dt = lastFrame < 0 ? Time.unscaledDeltaTime : Mathf.Max(0f, now - lastTime);
        lastFrame = frame;
        lastTime = now;

        wasPressed = pressed;
        pressed = ReadPressed();

        if (type == InputType.DigitalAxis)
        {
            float target = KeyTarget();
            if (sensitivity <= 0f)
            {
                // No smoothing: the keys are read as they are.
                digitalValue = target;
            }
            else if (target != 0f)
            {
                // Snap: pressing the opposite side starts from 0.
                if (snap && digitalValue != 0f && Mathf.Sign(target) != Mathf.Sign(digitalValue))
                {
                    digitalValue = 0f;
                }
                digitalValue = Mathf.MoveTowards(digitalValue, target, sensitivity * dt);
            }
            else
            {
                digitalValue = gravity <= 0f ? 0f : Mathf.MoveTowards(digitalValue, 0f, gravity * dt);
            }
        }
    }

    internal float Value()
    {
        Refresh();
        switch (type)
        {
            case InputType.Button:
                return KeyTarget();
            case InputType.DigitalAxis:
                return invert ? -digitalValue : digitalValue;
            case InputType.MouseAxis:
                float mouse = Input.GetAxis(UnityAxisName) * sensitivity;
                return invert ? -mouse : mouse;
            case InputType.AnalogAxis:
            case InputType.AnalogButton:
                return PadValue() * sensitivity;
            default:
                return 0f;
        }
    }

    internal bool Held()
    {
        switch (type)
        {
            case InputType.Button:
            case InputType.DigitalAxis:
                return KeyHeld(positive) || KeyHeld(altPositive);
            default:
                Refresh();
                return pressed;
        }
    }

    internal bool Down()
    {
        switch (type)
        {
            case InputType.Button:
            case InputType.DigitalAxis:
                return KeyDown(positive) || KeyDown(altPositive);
            default:
                Refresh();
                return pressed && !wasPressed;
        }
    }

    internal bool Up()
    {
        switch (type)
        {
            case InputType.Button:
            case InputType.DigitalAxis:
                return KeyUp(positive) || KeyUp(altPositive);
            default:
                Refresh();
                return !pressed && wasPressed;
        }
    }

    // -1, 0 or 1 from the keys held.
    private float KeyTarget()
    {
        float target = 0f;
        if (KeyHeld(positive) || KeyHeld(altPositive)) target += 1f;
        if (KeyHeld(negative) || KeyHeld(altNegative)) target -= 1f;
        return target;
    }

    // The pad axis with invert and dead zone applied, -1 to 1.
    private float PadValue()
    {
        float raw = Input.GetAxis(UnityAxisName);
        if (invert) raw = -raw;
        if (Mathf.Abs(raw) < deadZone) return 0f;
        return raw;
    }

    private bool ReadPressed()
    {
        switch (type)
        {
            case InputType.Button:
            case InputType.DigitalAxis:
                return KeyHeld(positive) || KeyHeld(altPositive);
            case InputType.MouseAxis:
                return Mathf.Abs(Input.GetAxis(UnityAxisName)) > 0f;
            case InputType.AnalogAxis:
                return Mathf.Abs(PadValue()) > AnalogButtonThreshold;
            case InputType.AnalogButton:
                return PadValue() > AnalogButtonThreshold;
            default:
                return false;
        }
    }

    private static bool KeyHeld(KeyCode key) { return key != KeyCode.None && Input.GetKey(key); }
    private static bool KeyDown(KeyCode key) { return key != KeyCode.None && Input.GetKeyDown(key); }
    private static bool KeyUp(KeyCode key) { return key != KeyCode.None && Input.GetKeyUp(key); }
    #endregion
}
