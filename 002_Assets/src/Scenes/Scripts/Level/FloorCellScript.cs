using UnityEngine;

// On each floor cell: the map cell it shows (the floor counterpart of WallCellScript).
public class FloorCellScript : MonoBehaviour
{
	public MapCell mp;
}
