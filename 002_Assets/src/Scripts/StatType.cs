public enum StatType
{
    Experience,
    Attempts,
    Deaths,
    Escapes,
    Victories,
    Kills,
    Crates,
    Barrels
}
