/// <summary>
/// Setup actions that a Setup tutorial step names in its SetupType field.
/// </summary>
public enum TutorialSetupType
{
    InfPlayer,
    RateCrates,
    GiveUnits,
    TypeCrates,
    StrengthCrates,
    GiveAltFireTypes,
    ClearUUnits,
    SetRadiation,
    RadiationDrop,
    UnlockDoor,
    NerfBuffAmmo,
    DropFighter,
    DropRammer
}
