/// <summary>
/// Camera phases, with values counting up from Begin at 0 to Done at 5.
/// </summary>
public enum CameraState
{
    Begin,
    FadeIn,
    Normal,
    FadeOut,
    Hidden,
    Done
}
