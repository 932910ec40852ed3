public enum SpecialEdgeType
{
	HasDoor = 1,	// 0: a plain edge (MapCell's default)
	HasLightning,
	HasConsole
}
