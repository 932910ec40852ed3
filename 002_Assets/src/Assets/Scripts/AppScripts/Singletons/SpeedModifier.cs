/// <summary>
/// Three speed states, Normal being the default zero value, then Languishing and Accelerated.
/// </summary>
public enum SpeedModifier
{
    Normal,
    Languishing,
    Accelerated
}
