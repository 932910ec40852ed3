public enum PlayerHealth
{
	HighPlayerHealth,
	LowPlayerHealth
}
