/// <summary>
/// The alternate-fire kinds; PlayerAlternateShot blasts on release for every kind except Bubble.
/// </summary>
public enum AlternateFireRate
{
    Bomb,
    ProximityBomb,
    Missile,
    Clone,
    Bubble,
    Shield
}
