/// <summary>
/// Tutorial stages: Empty as the default, then fire rate, fire type, fire strength and the
/// scrubber.
/// </summary>
public enum TutorialStageType
{
    Empty,
    FireRate,
    FireType,
    FireStrength,
    Scrubber
}
