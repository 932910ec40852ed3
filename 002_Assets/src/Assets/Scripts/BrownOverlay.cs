/*
 * Swaps this renderer's sprite to a random entry of OverlaySprites on a timer, flipping it at
 * random on each swap; with fadeOut set, alpha falls between swaps. When ChangeMin and ChangeMax
 * are both positive, each interval is drawn from that range, otherwise the fixed Change is used.
 */
using UnityEngine;


public class BrownOverlay : MonoBehaviour 
{
	public Sprite[] OverlaySprites;
	public SpriteRenderer sprRenderer;
	public bool fadeOut;
	public float ChangeMin;
	public float ChangeMax;
	public float Change = 0.1f;
	
	private double nextChange;
	
	private int spritesCount;
	
	void Start() 
	{
		if(ChangeMin > 0 && ChangeMax > 0)
		{
			Change = Random.Range(ChangeMin, ChangeMax);
		}

		nextChange = Change;
		spritesCount = OverlaySprites.Length;
		sprRenderer.sprite = OverlaySprites[Random.Range(0, spritesCount)];
	}
	
	void Update () 
	{
		nextChange -= Time.deltaTime;

		if(fadeOut)
		{
			Color col = sprRenderer.color;
			if(col.a > 0.0f)
			{
				// Alpha drops 2 per second, so a full fade from 1 takes half a second; each swap
				// restores opaque white.
				col.a -= 2.0f * Time.deltaTime;
				if(col.a < 0.0f)
				{
					col.a = 0.0f;
				}
				sprRenderer.color = col;
			}
		}

		if(nextChange <= 0)
		{
			if(ChangeMin > 0 && ChangeMax > 0)
			{
				Change = Random.Range(ChangeMin, ChangeMax);
			}
			sprRenderer.color = Color.white;
			// Adding keeps the overshoot, so a 0.1 s interval crossed at -0.02 next fires after
			// 0.08 s.
			nextChange+= Change;
			sprRenderer.sprite = OverlaySprites[Random.Range(0, spritesCount)];
			sprRenderer.flipX = Random.Range(0, 2) == 0;
			sprRenderer.flipY = Random.Range(0, 2) == 0;
		}
		
	}
}
