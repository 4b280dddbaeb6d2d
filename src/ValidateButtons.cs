/// <summary>
/// Answers of the menu's confirm box (0 is "no").
/// </summary>
public enum ValidateButtons
{
    VALIDATE = 1,
    CANCEL = 2
}
