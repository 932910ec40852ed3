/// <summary>
/// Vibration kinds passed to XBoxManager.Vibrate: four sizes, plus fire, alt fire and teleport.
/// </summary>
public enum VibrationStrength
{
    Small,
    Medium,
    Large,
    VeryLarge,
    Fire,
    AltFire,
    Teleport
}
