using UnityEngine;

// Sits on the AmmoHelper prefab: one ammo pickup prefab per FireType, indexed by (int)FireType.
public class AmmoHelper : MonoBehaviour
{
	public GameObject[] Pickups;

	public static void CreatePickupType(FireType type, Vector3 position, AmmoHelper helper)
	{
		Object.Instantiate(helper.Pickups[(int)type], position, Quaternion.identity);
	}
}
