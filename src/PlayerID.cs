/// <summary>
/// Which player an input or a hero belongs to. One is 0, as PlayerController serializes it.
/// Three means nobody (no layout is being edited in the menus).
/// </summary>
public enum PlayerID
{
    One = 0,
    Two = 1,
    Three = 2
}
