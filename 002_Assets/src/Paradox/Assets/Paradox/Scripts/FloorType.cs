public enum FloorType
{
	ClearFloor,
	WallAbove,
	WallBelow,
	WallLeft,
	WallRight
}
