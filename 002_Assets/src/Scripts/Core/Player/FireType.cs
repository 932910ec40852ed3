public enum FireType
{
	Basic,
	Smart,
	Shielded,
	Grenade,
	Plasma,
	FireBall,
	Slug,
	Scatter,
	Lightning,
	Shotgun,
	StickyGrenade,
	Uranium,
	Count,	// the player's ammo types end here (CameraScript wraps Count -> Basic)
	ScatterPellet,
	ShotgunPellet,
	TimedSlowNotUpdated,	// kills by types below this count as ammo kills (EnemyHealthScript)
	Crushed,
	Explosion,
	Ramming,
	PlayerExplosion = 30	// PlayerManager keeps AmmoDescriptions only from 30 up
}
