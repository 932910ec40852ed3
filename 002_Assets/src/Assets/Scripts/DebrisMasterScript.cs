/*
 * Scatters DebrisCount pieces at this object's position when it starts, each one of the four
 * prefabs chosen with equal odds. The integer Random.Range upper bound is exclusive, so the switch
 * covers every case.
 */
using UnityEngine;

public class DebrisMasterScript : MonoBehaviour
{
	public GameObject Prefab1;

	public GameObject Prefab2;

	public GameObject Prefab3;

	public GameObject Prefab4;

	public int DebrisCount = 4;

	public void Start()
	{
		for (int i = 0; i < DebrisCount; i++)
		{
			switch (Random.Range(0, 4))
			{
			case 0:
				Object.Instantiate(Prefab1, base.transform.position, Quaternion.identity);
				break;
			case 1:
				Object.Instantiate(Prefab2, base.transform.position, Quaternion.identity);
				break;
			case 2:
				Object.Instantiate(Prefab3, base.transform.position, Quaternion.identity);
				break;
			case 3:
				Object.Instantiate(Prefab4, base.transform.position, Quaternion.identity);
				break;
			}
		}
	}
}
