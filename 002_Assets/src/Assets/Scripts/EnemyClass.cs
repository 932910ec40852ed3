/// <summary>
/// Enemy ranks: Normal, the default value 0, then Champion and Elite.
/// </summary>
public enum EnemyClass
{
    Normal,
    Champion,
    Elite
}
