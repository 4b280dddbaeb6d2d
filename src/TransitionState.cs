/// <summary>
/// Directions passed to ScreenTransition.Reinit: the screen transition runs backward (from 1)
/// to appear, forward (from 0) to disappear.
/// </summary>
public static class TransitionState
{
    public const int AppearAfterAwhile = -1;
    public const int DissapearAfterAwhile = 1;
}
