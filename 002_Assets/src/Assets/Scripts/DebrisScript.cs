/*
 * Gives a spawned debris piece a random spin, a smaller size, a push along one of its own four
 * local axes and, optionally, a lighter tint, all once at start. It needs a Rigidbody2D, plus a
 * SpriteRenderer when ChangeColor is set.
 */
using UnityEngine;

public class DebrisScript : MonoBehaviour
{
	public float MinScale;

	public float MaxScale = 0.2f;

	public int MinSpeed = 50;

	public int MaxSpeed = 500;

	public bool ChangeColor = true;

	public void Start()
	{
		base.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-180, 180));
		Vector3 localScale = base.transform.localScale;
		// The same amount is taken from every axis, so with the defaults a unit-scale piece ends
		// between 0.8 and 1.
		float shrink = Random.Range(MinScale, MaxScale);
		base.transform.localScale = new Vector3(localScale.x - shrink, localScale.y - shrink, localScale.z - shrink);
		switch (Random.Range(0, 4))
		{
		case 0:
			// The axes are read after the random rotation above, so the push direction is random
			// too; the integer speed range excludes MaxSpeed.
			GetComponent<Rigidbody2D>().AddForce(base.gameObject.transform.up * Random.Range(MinSpeed, MaxSpeed));
			break;
		case 1:
			GetComponent<Rigidbody2D>().AddForce(-base.gameObject.transform.up * Random.Range(MinSpeed, MaxSpeed));
			break;
		case 2:
			GetComponent<Rigidbody2D>().AddForce(base.gameObject.transform.right * Random.Range(MinSpeed, MaxSpeed));
			break;
		case 3:
			GetComponent<Rigidbody2D>().AddForce(-base.gameObject.transform.right * Random.Range(MinSpeed, MaxSpeed));
			break;
		}
		if (ChangeColor)
		{
			float shade = Random.Range(0f, 0.9f);
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			Color color = sr.color;
			sr.color = new Color(color.r + shade, color.g + shade, color.b + shade);
		}
	}
}
