/// <summary>
/// Three stages, Alpha, Beta and Gamma, with Alpha as the default value.
/// </summary>
public enum GameStage
{
    Alpha,
    Beta,
    Gamma
}
