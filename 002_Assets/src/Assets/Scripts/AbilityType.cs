public enum AbilityType
{
    Radar,	// upgrades: value = level that unlocks it - 2 (PlayerManager.UnlockUpgrade)
    MaxBomb3,
    MaxAmmo50,
    MaxSpeed10,
    FireSpeed,
    ProximityBombs,
    Missiles,
    Health1,
    FireStrength2,
    Health3,
    MaxAmmo125,
    FireSpeed2,
    IsImmuneToStun,
    FireStrength,
    TripleShot,
    MaxBomb4,
    RadiationShield,
    MaxSpeed25,
    MaxAmmo250,
    Health4,
    Shield,
    Hack,
    Clone,
    Bubble,
    Count,
    MF350 = 0,	// ships: index of PersistentData.UnlockedShip and ShipTitles
    MF310,
    CF240,
    CF210,
    XF480,
    XF490
}
