/*
 * Randomizes a prop once at start. Half the time it rotates the prop 180 degrees about z. When
 * FlipTexture is set, it flips each sprite axis on its own 50% chance.
 */
using UnityEngine;

public class BasicComputerScript : MonoBehaviour
{
	public bool FlipTexture;
	private SpriteRenderer sr;
	
	private void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		if(Random.Range(0, 2) == 0) // 50% 
		{
			Vector3 euler = transform.rotation.eulerAngles;
			transform.rotation = Quaternion.Euler(euler.x, euler.y, euler.z - 180.0f); // flip it vertically (pretty much)
		}
		
		if(FlipTexture)
		{
			if(Random.Range(0, 2) == 0) // 50%
			{
				sr.flipX = true;	
			}
			
			if(Random.Range(0, 2) == 0) // 50%
			{
				sr.flipY = true;
			}
		}
	}
}
