/*
 * Start schedules Shrink at 3 seconds and Die at 5 seconds. Update switches from an elastic grow
 * to a half-second elastic shrink once shrinkStartTime is set. Every frame it also pins the object
 * 150 pixels above the bottom centre of the main camera's view.
 */
using UnityEngine;
using System.Collections.Generic;

// Pops an award image in at a fixed screen position, shrinks it after a while and then hides it.
public class AwardPositionScript : MonoBehaviour {
	public List<Sprite> Images;
	public int Index;
	public SpriteRenderer Image;
	double startTime;
	/// <summary>
	/// A negative value means shrinking has not started yet.
	/// </summary>
	double shrinkStartTime = -1;
	
	public void Start () {
		Invoke("Die", 5.0f);
		Invoke("Shrink", 3.0f);
		startTime = Time.time;
		// If Index is out of range, the sprite is left as set in the scene.
		if(Images != null && Index < Images.Count)
		{
			Image.sprite = Images[Index];
		}
	}
	
	public void Update () {
		if(shrinkStartTime < 0)
		{
			float scale = (float)Easing.ElasticEaseOut(Time.time - startTime ,0, 1, 1);
			transform.localScale = new Vector3(scale, scale, scale);
		}
		else
		{
			float scale = (float)Easing.ElasticEaseIn(Time.time - shrinkStartTime, 1, -1, 0.5);
			transform.localScale = new Vector3(scale, scale, scale);
		}
		Vector3 pos = new Vector3(Screen.width/2,150,0);
		Vector3 wp = Camera.main.ScreenToWorldPoint(pos);
		wp.z = 0;
		transform.position = wp;
	}
	
	public void Shrink()
	{
		// The check makes sure only the first call sets the shrink start time.
		if(shrinkStartTime < 0)
		{
			shrinkStartTime = Time.time;	
		}
	}
	
	public void Die()
	{
		gameObject.SetActive(false);	
	}
}
