public enum EnemyHealth
{
	HighEnemyHealth,
	LowEnemyHealth
}
