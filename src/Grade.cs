/// <summary>
/// End of level grade, from the worst (E) to the best (SSS).
/// </summary>
public enum Grade
{
    E = 0,
    D = 1,
    C = 2,
    B = 3,
    A = 4,
    S = 5,
    SS = 6,
    SSS = 7
}
