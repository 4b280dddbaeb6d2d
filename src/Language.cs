/// <summary>
/// Game languages, in the order of LocalizationManager's cultures (en-US, fr-FR, de-DE).
/// </summary>
public enum Language
{
    English = 0,
    French = 1,
    German = 2
}
