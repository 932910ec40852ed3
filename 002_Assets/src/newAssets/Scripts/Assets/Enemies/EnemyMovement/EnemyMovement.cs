public enum EnemyMovement
{
	Stationary,
	KeepMinDistance,
	KeepMaxDistance,
	FollowWayPoint,
	RunFromPlayer,
	Random,
	RamPlayer,
	LastKnownPosition,
	CellCloser,
	CellFarther,
	Wait,
	DoNothing,
	TurnLeft
}
