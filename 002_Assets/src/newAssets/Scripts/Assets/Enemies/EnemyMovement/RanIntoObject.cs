public enum RanIntoObject
{
	Wall,
	Player,
	AnotherEnemy,
	Thing
}
