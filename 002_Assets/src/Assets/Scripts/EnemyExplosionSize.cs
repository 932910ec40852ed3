/// <summary>
/// Enemy explosion sizes, ordered from ExtraSmall at 0 up to ExtraLarge at 4.
/// </summary>
public enum EnemyExplosionSize
{
    ExtraSmall,
    Small,
    Medium,
    Large,
    ExtraLarge
}
