/// <summary>
/// An enemy's condition: Normal, Stunned or Dying, with Normal as the default 0.
/// </summary>
public enum EnemyState
{
    Normal,
    Stunned,
    Dying
}
