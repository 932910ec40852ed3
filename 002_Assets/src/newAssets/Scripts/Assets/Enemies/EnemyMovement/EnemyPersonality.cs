/// <summary>
/// LevelPrefabs gives rammers Ram, runners Coward and shooters Lazy.
/// </summary>
public enum EnemyPersonality
{
	Normal,	// Normal, Lazy, BobAndWeave and Coward index MovementManager's database (size 9)
	Lazy,
	BobAndWeave,
	DoNothing,
	TurnLeft,
	WatchPlayer,
	Stationary,
	Coward,
	IgnorePlayer,
	Ram
}
