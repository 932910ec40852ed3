/// <summary>
/// How a run is played: Normal, the default 0, then Tutorial, Arena or Daily.
/// </summary>
public enum GameMode
{
    Normal,
    Tutorial,
    Arena,
    Daily
}
