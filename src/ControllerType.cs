/// <summary>
/// The device a player plays with. Keyboard (with mouse) is 0.
/// </summary>
public enum ControllerType
{
    Keyboard = 0,
    Gamepad = 1
}
