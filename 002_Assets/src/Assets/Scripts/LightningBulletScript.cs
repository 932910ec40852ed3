using UnityEngine;

// A lightning bolt: a beam from its turret to MovingEnd, which either flies off like a bullet
// or is pinned on a target (TeslaTop). The bolt fades after LifeTime.
public class LightningBulletScript : MonoBehaviour
{
	public GameObject turret;	// what fired it
	public GameObject target;
	public GameObject MovingEnd;
	public bool GiveCredit = true;	// hits count as the player's lightning damage
	public float Damage = 1f;
	public float speed;
	public float LifeTime = 0.5f;

	private float age;

	public void Start()
	{
		age = 0f;
		MovingEnd.GetComponent<LightningEnd>().bullet = this;
		if (target == null)
		{
			Rigidbody2D rb = MovingEnd.GetComponent<Rigidbody2D>();
			if (rb)
				rb.AddForce(transform.up * speed);
		}
	}

	public void Update()
	{
		if (target)
			MovingEnd.transform.position = target.transform.position;

		age += Time.deltaTime;
		if (age > LifeTime)
			Destroy(gameObject);
	}
}
