/// <summary>
/// Enemy weights Light, Medium and Heavy, plus Any as a fourth value after them.
/// </summary>
public enum EnemyStrength
{
    Light,
    Medium,
    Heavy,
    Any
}
