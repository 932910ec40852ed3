/// <summary>
/// Five fire rates from Single to Full; Count is 5, the number of rates before it.
/// </summary>
public enum FireRate
{
	Single,
	Double,
	SemiSingle,
	SemiDouble,
	Full,
	Count
}
