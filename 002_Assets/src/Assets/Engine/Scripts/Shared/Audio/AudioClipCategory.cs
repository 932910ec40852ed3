public enum AudioClipCategory
{
	NotSet,	// AudioManager pools sources for 1..6 only
	MustHear,
	GunShot,
	Interaction,
	Explosion,
	Impact,
	Ambient
}
