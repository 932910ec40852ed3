public enum PlayerLevelState
{
    /// <summary>
    /// Only Entering is pinned; the others follow as 2 to 7.
    /// </summary>
    Entering = 1,	// 0: not yet entered (PlayerScript tests levelState == default)
    Normal,
    Stunned,
    NormalInvisible,
    NormalSpeed,
    Exiting,
    Gone
}
