/// <summary>
/// A card holding one main LevelBonus and three optional ones, flagged as super or empty.
/// </summary>
public class Card
{
    public LevelBonus MainBonus;
    public LevelBonus OptionalBonus1;
    public LevelBonus OptionalBonus2;
    public LevelBonus OptionalBonus3;
    public bool IsSuper;
    public bool IsEmpty;
}
