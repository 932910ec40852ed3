public enum GameEvent
{
    TutorialEvent,
    DeselectButton,
    BonusChanged,
    NewAmmo,
    AltAmmoChange,
    PlayerChangedFireRate,
    ClonePlaced,
    AmmoAChange,
    AmmoBChange,
    AmmoCount,
    BombCount
}
