/// <summary>
/// Holds one process-wide flag, GeneratingMap, which starts true and any code may change.
/// </summary>
public static class GameSettings
{
    public static bool GeneratingMap = true;
}
