/// <summary>
/// The kind of enemy a Spawner creates.
/// </summary>
public enum enemyType
{
    GOBELIN = 0,
    GOBELINDIST = 1,
    SPECTRE = 2,
    SPECTREDIST = 3
}
