public enum EnemySight
{
	SeePlayer,
	DontSeePlayer
}
