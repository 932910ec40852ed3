/// <summary>
/// Menu platform states; XBoxManager starts with Pc.
/// </summary>
public enum MenuState
{
	Pc,
	XboxEngage,
	Xbox
}
