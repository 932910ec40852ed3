/*
 * Rotates an arrow sprite to point at the door switch or, when ShowExit is set, at the unlocked
 * door, and hides it once the target is within 4 units. The target is looked up once by its clone
 * name in Start; if none is found, the direction stays zero and the arrow stays hidden.
 */
using UnityEngine;

public class ExitPointer : MonoBehaviour
{
	public bool ShowExit;

	private GameObject doorObject;

	private SpriteRenderer myRenderer;

	public void Start()
	{
		myRenderer = base.gameObject.GetComponent<SpriteRenderer>();
		if (ShowExit)
		{
			doorObject = GameObject.Find("DoorUnlocked(Clone)");
		}
		else
		{
			doorObject = GameObject.Find("DoorSwitch(Clone)");
		}
	}

	public void Update()
	{
		Vector3 toDoor = Vector3.zero;
		if (doorObject != null)
		{
			toDoor = doorObject.transform.position - base.transform.position;
		}
		if (toDoor.sqrMagnitude < 16f)
		{
			myRenderer.enabled = false;
		}
		else
		{
			myRenderer.enabled = true;
		}
		toDoor.Normalize();
		float angle = Mathf.Atan2(toDoor.y, toDoor.x) * Mathf.Rad2Deg;
		// Subtracting 90 degrees turns the sprite's local up axis, rather than its x axis, toward
		// the target.
		base.transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
	}
}
