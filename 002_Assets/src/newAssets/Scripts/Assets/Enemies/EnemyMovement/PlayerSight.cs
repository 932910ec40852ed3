public enum PlayerSight
{
	PlayerIsSeeingMe,
	PlayerDoesNotSeeMe
}
