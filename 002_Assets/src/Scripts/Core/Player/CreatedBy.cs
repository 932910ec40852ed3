public enum CreatedBy
{
	Enemy,
	Player	// PlayerShotBase: a burning player shot splashes
}
