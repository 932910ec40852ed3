/*
 * Cycles a sprite through all hues at 12% opacity, one full cycle every 100 frames.
 */
using UnityEngine;

public class BeamScript : MonoBehaviour
{
	SpriteRenderer sr;
	float hue;

	void Start()
	{
		sr = GetComponent<SpriteRenderer> ();
	}

	// Update is called once per frame
	void LateUpdate () 
	{
		hue += 0.01f;
		if (hue >= 1.0f)
		{
			hue--;
		}
		Color c = Color.HSVToRGB (hue, 1f, 1f);
		c.a = 0.12f;
		sr.color = c;
	}
}
