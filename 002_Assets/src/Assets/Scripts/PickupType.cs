// What a PickupScript gives
public enum PickupType
{
	/// <summary>
	/// Life has no case of its own in PickupScript and is handled by its default branch.
	/// </summary>
	Ammo,
	Bomb,
	Health,
	Life,
	AmmoType,
	AmmoStrength
}
