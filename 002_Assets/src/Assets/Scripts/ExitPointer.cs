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
		Vector3 lhs = Vector3.zero;
		if (doorObject != null)
		{
			lhs = doorObject.transform.position - base.transform.position;
		}
		if (lhs.sqrMagnitude < 16f)
		{
			myRenderer.enabled = false;
		}
		else
		{
			myRenderer.enabled = true;
		}
		lhs.Normalize();
		float num = Mathf.Atan2(lhs.y, lhs.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, num - 90f);
	}
}
