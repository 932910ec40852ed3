public enum TutorialEventType
{
    Leave,
    CrateDestroyed,	// 1-5 and 7 are sent as plain ints
    PickupItem,
    ChangeRate,
    ChangeType,
    ChangeAltType,
    EnemyDeath,
    Scrubber,
    Button
}
