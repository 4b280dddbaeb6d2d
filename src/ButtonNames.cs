/// <summary>
/// The remappable entries of the main menu's layout screen. 1 and 2 are the negative sides of
/// Vertical and Horizontal.
/// </summary>
public enum ButtonNames
{
    VERTPOS = 0,
    VERTNEG = 1,
    HORIZNEG = 2,
    HORIZPOS = 3,
    ATTACKR = 4,
    ATTACKL = 5,
    SWITCH = 6,
    ACTION = 7,
    DODGE = 8,
    PAUSE = 9
}
