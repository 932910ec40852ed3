/// <summary>
/// Three damage states, Normal being the default zero value, then Weakened and Strengthened.
/// </summary>
public enum DamageModifier
{
    Normal,
    Weakened,
    Strengthened
}
