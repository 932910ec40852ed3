/// <summary>
/// A step's kind: a setup action, a note, waiting for an event, or an indicator.
/// </summary>
public enum TutorialStepType
{
    Setup,
    Note,
    WaitForEvent,
    Indicator
}
