public enum LevelTheme
{
	EngineeringBrown,
	EngineeringPurple,
	EngineeringRed,
	Electrical,
	Electrical2,
	Electrical3,
	Tunnels,
	Tunnels2,
	TunnelsMagnets,
	HangerBay
}
