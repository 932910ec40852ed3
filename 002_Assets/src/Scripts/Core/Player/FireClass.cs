/// <summary>
/// Light, Medium and Heavy shot classes; Count is 3, the number of classes before it.
/// </summary>
public enum FireClass
{
	Light,
	Medium,
	Heavy,
	Count
}
