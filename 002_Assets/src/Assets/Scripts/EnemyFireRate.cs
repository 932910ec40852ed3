/// <summary>
/// A single enemy fire rate, Normal, which is also the default value 0.
/// </summary>
public enum EnemyFireRate
{
    Normal
}
