public enum HUDAnimationState
{
    GoingIn,	// HUDScript never sets GoingIn: the HUD starts in it
    Normal,
    GoingOut
}
