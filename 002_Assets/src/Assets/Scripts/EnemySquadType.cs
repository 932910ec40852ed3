/// <summary>
/// Enemy squad roles; NoSquad is value 0, so an unset field reads as NoSquad.
/// </summary>
public enum EnemySquadType
{
    NoSquad,
    Rammer,
    Runner,
    Blocker,
    Shield,
    Healer,
    Shooter,
    Pulsar,
    Bomber,
    Drone,
    MiniBoss,
    Boss
}
