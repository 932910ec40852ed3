/*
 * After each frame's movement, rounds the object's x and y to the nearest 1/100 unit; z stays
 * unchanged.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour {

	private const int pixelsPerUnit = 100;

	private void LateUpdate()
	{
		Vector3 v = transform.position;
		v.x = Mathf.Round(transform.position.x * pixelsPerUnit)/pixelsPerUnit;
		v.y = Mathf.Round(transform.position.y * pixelsPerUnit)/pixelsPerUnit;
		transform.position = v;
	}
}
