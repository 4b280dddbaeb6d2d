/// <summary>
/// How an AxisConfig is read.
/// </summary>
public enum InputType
{
    None = 0,
    // Keys: positive / altPositive (negative / altNegative give -1 on GetAxis).
    Button = 1,
    // A mouse axis: 0 "Mouse X", 1 "Mouse Y", 2 "Mouse ScrollWheel".
    MouseAxis = 2,
    // Two keys making an axis, smoothed by sensitivity, gravity and snap.
    DigitalAxis = 3,
    // A pad axis ("Joy{joystick}Axis{axis}") read as an axis.
    AnalogAxis = 4,
    // A pad axis (a trigger) read as a button.
    AnalogButton = 5
}
