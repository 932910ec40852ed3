/*
 * Pairs a lightning GameObject with two 2D locations.
 */
using UnityEngine;
using UnityEngine.Audio;

public class LightningInfo {

	public GameObject LightningObject;
	public Vector2 Location1;
	public Vector2 Location2;
}
