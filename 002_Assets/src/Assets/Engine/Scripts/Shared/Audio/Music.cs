/// <summary>
/// Music choices: a random level track, the main menu, a lost level, a won level, or None.
/// </summary>
public enum Music
{
	RandomLevel,
	MainMenu,
	LostLevel,
	WonLevel,
	None
}
