public enum FloorEdge
{
	None,
	Black,
	Red
}
