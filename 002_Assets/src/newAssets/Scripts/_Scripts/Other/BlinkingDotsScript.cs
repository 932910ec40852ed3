/*
 * Blinks a set of sprite dots on random timers. Each dot toggles after 0.5 to 4 seconds, and when
 * it toggles it gets a fixed on/off colour or a random colour, plus optional random flips.
 */
using UnityEngine;

public class GreenDotInfo
{
	public GameObject Dot;
	public float NextChange;
	public bool active;
	public SpriteRenderer render; 
}

public class BlinkingDotsScript : MonoBehaviour
{
	public bool RandomColorWhenOn;
	public Color OnColor = new Color(0.0f, 0.0f,0.0f,0.8f);
	public Color OffColor = Color.clear;
	public bool RandomFlip;
	public GameObject[] Dots;
	/// <summary>
	/// Built in Start, one entry per Dots element in the same order.
	/// </summary>
	protected GreenDotInfo[] DotsInfo;
	
	private void Start()
	{
		int dotCount = Dots.Length;
		DotsInfo = new GreenDotInfo[dotCount];
		for(int i = 0; i < dotCount; i ++)
		{
			GreenDotInfo gdi = new GreenDotInfo();
			gdi.render = Dots[i].GetComponent<SpriteRenderer>();
			gdi.NextChange = Time.time + Random.Range(0.5f, 4.0f);
			// Random.Range(0,3) returns 0 one time in 3, so each dot starts active 2 times in 3.
			// No colour is set until its first toggle.
			gdi.active = !(Random.Range(0,3) == 0);
			DotsInfo[i] = gdi;
		}
	}
	
	/// <summary>
	/// Switches only the GameObjects. Blink timing and colours carry on unchanged.
	/// </summary>
	public void EnableDots()
	{
		int count = Dots.Length;
		for(int i = 0; i < count; i ++)
		{
			Dots[i].SetActive(true);
		}
	}
	
	public void DisableDots()
	{
		int count = Dots.Length;
		for(int i = 0; i < count; i ++)
		{
			Dots[i].SetActive(false);
		}
	}
	
	private void Update()
	{
		int count = DotsInfo.Length;
		for(int i = 0; i < count; i ++)
		{
			GreenDotInfo gdi = DotsInfo[i];
			if(gdi.NextChange <= Time.time)
			{
				gdi.active = !gdi.active;
				if(RandomColorWhenOn && gdi.active)
				{
					// Random hue, with saturation and value fixed at 0.5 and full opacity.
					gdi.render.color = Random.ColorHSV(0.0f, 1.0f,0.5f,0.5f,0.5f,0.5f,1.0f,1.0f);
				}
				else
				{
					// A dot turning off always gets OffColor, even when random colours are
					// enabled.
					gdi.render.color = (gdi.active) ? OnColor : OffColor;
				}
				
				if(RandomFlip)
				{
					if(Random.Range(0, 2) == 0)
					{
						gdi.render.flipX = true;
					}
					else
					{
						gdi.render.flipX = false;
					}
					
					if(Random.Range(0, 2) == 0)
					{
						gdi.render.flipY = true;
					}
					else
					{
						gdi.render.flipY = false;
					}
				}
				
				// Each toggle reschedules the dot to a fresh 0.5 to 4 seconds ahead.
				gdi.NextChange = Time.time + Random.Range(0.5f, 4.0f);
			}
		}
	}
}
