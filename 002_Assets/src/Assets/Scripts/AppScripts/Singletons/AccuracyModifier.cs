/// <summary>
/// Three accuracy states, Normal being the default zero value, then Unbalanced and Balanced.
/// </summary>
public enum AccuracyModifier
{
    Normal,
    Unbalanced,
    Balanced
}
