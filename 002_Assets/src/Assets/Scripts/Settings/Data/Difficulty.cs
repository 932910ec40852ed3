/// <summary>
/// Easy, Normal or Hard; the default value 0 is Easy, not Normal.
/// </summary>
public enum Difficulty
{
    Easy,
    Normal,
    Hard
}
