/// <summary>
/// Door stages in order: Closed, two opening steps, then Open.
/// </summary>
public enum DoorState
{
	Closed,
	Opening1,
	Opening2,
	Open
}
