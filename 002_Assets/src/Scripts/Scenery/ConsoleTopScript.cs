/*
 * Turns on the fourth object in Tops when it starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsoleTopScript : MonoBehaviour
{
	public List<GameObject> Tops;

	void Start()
	{
		Tops [3].SetActive (true);
	}

	public static int top = -1;
}
