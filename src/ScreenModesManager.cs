/// <summary>
/// Indices of MainMenu_Script's screens in its screenModes array. 5 has no name.
/// </summary>
public enum ScreenModesManager
{
    START = 0,
    OPTIONS = 1,
    CREDITS = 2,
    EXIT = 3,
    SELECTION = 4,
    LOAD = 6,
    CONFIG = 7,
    BUTTONS = 8
}
