public enum InfoType
{
	General,
	Pickup,
	Kill,
	Danger
}
