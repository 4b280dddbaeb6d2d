/// <summary>
/// Material blend modes that IFadable switches between.
/// </summary>
public enum BlendMode
{
    Opaque = 0,
    Transparent = 1
}
