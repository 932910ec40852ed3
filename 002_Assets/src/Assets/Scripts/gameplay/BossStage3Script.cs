/*
 * Drives the boss around a fixed loop of map points, left, bottom, right and top, through a Stage
 * value that Update dispatches on every frame. Each Move stage pushes the rigidbody along its
 * facing until it is within one unit of the target, then stops it and zeroes pauseTime; each At
 * stage waits, then calls FlyTo toward the next point. The left, bottom and right stops spawn a
 * random shooter there after StayTime. Only the top stop, held for five seconds, shows Parts,
 * enables the collider and dots and makes the body kinematic; leaving the top undoes all of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossStage3Script : MonoBehaviour 
{
	public List<GameObject> PossibleShooters = new List<GameObject>();
	public PolygonCollider2D myCollider;
	public List<SpriteRenderer> Parts = new List<SpriteRenderer>();



	public BlinkingDotsScript DotsScript;
	public BlinkingDotsScript HeadDotsScript;


	private Vector3 topLocation;
	private Vector3 leftLocation;
	private Vector3 rightLocation;
	private Vector3 bottomLocation;
	/// <summary>
	/// Map-cell coordinates; Start scales both x and y by MapUnitSize.x and negates y to get world
	/// positions.
	/// </summary>
	private Vector2 topMapLocation = new Vector2(10.5f, 5);
	private Vector2 leftMapLocation = new Vector2(6f, 7);
	private Vector2 rightMapLocation = new Vector2(15, 7f);
	private Vector2 bottomMapLocation = new Vector2(10.5f, 10);
	private Stage stage;
	private Vector3 destination;
	private double pauseTime;
	/// <summary>
	/// Seconds waited at the left, bottom and right stops; the top uses a hard-coded 5.
	/// </summary>
	private double StayTime = 1.0;
	private Rigidbody2D myRigidBody;

	public void Start()
	{
		topLocation = new Vector3(topMapLocation.x * MapGenerator.MapUnitSize.x,
			-topMapLocation.y * MapGenerator.MapUnitSize.x, 0);

		leftLocation = new Vector3(leftMapLocation.x * MapGenerator.MapUnitSize.x,
			-leftMapLocation.y * MapGenerator.MapUnitSize.x, 0);
		
		rightLocation = new Vector3(rightMapLocation.x * MapGenerator.MapUnitSize.x,
			-rightMapLocation.y * MapGenerator.MapUnitSize.x, 0);

		bottomLocation = new Vector3(bottomMapLocation.x * MapGenerator.MapUnitSize.x,
			-bottomMapLocation.y * MapGenerator.MapUnitSize.x, 0);
		
		myRigidBody = this.GetComponent<Rigidbody2D>();

		FlyTo(leftLocation);
		stage = Stage.MoveLeft;
		DotsScript.DisableDots();
		HeadDotsScript.DisableDots();
	}

	private bool NearDestination(Vector3 dest)
	{
		// A squared distance below 1 means within one world unit, with no square root needed.
		return (transform.position - dest).sqrMagnitude < 1f;
	}

	private void FlyTo(Vector3 dest)
	{
		// Motion is cleared so the launch force is not added to leftover drift or spin.
		myRigidBody.velocity = Vector2.zero;
		myRigidBody.angularVelocity = 0f;
		destination = dest;

		Vector3 direction = destination - transform.position;
		direction.Normalize();
		
		// Atan2 gives the heading from +x; subtracting 90 turns the sprite's local up toward the
		// target, so a target straight right gives z = -90.
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		
		Vector3 orig = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler(orig.x, orig.y, angle - 90);
		// A large single-frame force along the new up; the Move stages then add small forces each
		// frame until arrival.
		myRigidBody.AddForce(gameObject.transform.up * 10500);
	}
	private enum Stage
	{
		Initial, 
		MoveLeft, AtLeft,
		MoveBottom, AtBottom, 
		MoveRight, AtRight, 
		MoveTop, AtTop,
		Dead
	}

	public void Update()
	{
		// Counts up in every stage; each arrival zeroes it so the At stages measure only time
		// spent waiting.
		pauseTime += Time.deltaTime;

		switch(stage)
		{
		case Stage.Initial: Update_Initial(); break;
		case Stage.MoveLeft: Update_MoveLeft(); break;
		case Stage.AtLeft: Update_AtLeft(); break;
		case Stage.MoveBottom: Update_MoveBottom(); break;
		case Stage.AtBottom: Update_AtBottom(); break;
		case Stage.MoveRight: Update_MoveRight(); break;
		case Stage.AtRight: Update_AtRight(); break;
		case Stage.MoveTop: Update_MoveTop(); break;
		case Stage.AtTop: Update_AtTop(); break;
		case Stage.Dead: Update_Dead(); break;
		}
	}

	private void AddShooter(Vector2 loc)
	{
		float xpos = MapGenerator.MapUnitSize.x * loc.x;
		// Here y is scaled by MapUnitSize.y, while Start scales both axes by MapUnitSize.x.
		float ypos = MapGenerator.MapUnitSize.y * loc.y;
		Instantiate(PossibleShooters[Random.Range(0, PossibleShooters.Count)], 
		            new Vector3(xpos, -ypos, 0f), Quaternion.identity);
		LevelManager.Instance.CurrentStats.EnemiesCreated++;
	}

	private void Update_Initial()
	{
		if(NearDestination(topLocation))
		{
			stage = Stage.AtTop;
			pauseTime = 0.0;
		}
	}

	private void Update_MoveLeft()
	{
		if(NearDestination(leftLocation))
		{
			myRigidBody.velocity = Vector2.zero;
			myRigidBody.angularVelocity = 0f;
			stage = Stage.AtLeft;
			pauseTime = 0.0;
		}
		else
		{
			myRigidBody.AddForce(gameObject.transform.up * 100f);
		}
	}

	private void Update_MoveBottom()
	{
		if(NearDestination(bottomLocation))
		{
			myRigidBody.velocity = Vector2.zero;
			myRigidBody.angularVelocity = 0f;
			stage = Stage.AtBottom;
			pauseTime = 0.0;
		}
		else
		{
			myRigidBody.AddForce(gameObject.transform.up * 100f);
		}
	}

	private void Update_MoveRight()
	{
		if(NearDestination(rightLocation))
		{
			myRigidBody.velocity = Vector2.zero;
			myRigidBody.angularVelocity = 0f;
			stage = Stage.AtRight;
			pauseTime = 0.0;
		}
		else
		{
			myRigidBody.AddForce(gameObject.transform.up * 100f);
		}
	}

	private void Update_MoveTop()
	{
		if(NearDestination(topLocation))
		{
			myRigidBody.velocity = Vector2.zero;
			myRigidBody.angularVelocity = 0f;
			stage = Stage.AtTop;
			pauseTime = 0.0;

			foreach(SpriteRenderer part in Parts)
			{
				part.enabled = true;
			}

			// Kinematic, so the body stays in place while its collider is active at the top.
			myRigidBody.isKinematic = true;
			myCollider.enabled = true;


			DotsScript.EnableDots();
			HeadDotsScript.EnableDots();
		}
		else
		{
			// A weaker push than the other legs on the way to the top.
			myRigidBody.AddForce(gameObject.transform.up * 50f);
		}
	}

	private void Update_AtBottom()
	{
		if(pauseTime > StayTime)
		{
			AddShooter(bottomMapLocation);
			FlyTo(rightLocation);
			stage = Stage.MoveRight;
		}
	}

	private void Update_AtRight()
	{
		if(pauseTime > StayTime)
		{
			AddShooter(rightMapLocation);
			FlyTo(topLocation);
			stage = Stage.MoveTop;
		}
	}

	private void Update_AtLeft()
	{
		if(pauseTime > StayTime)
		{
			AddShooter(leftMapLocation);
			FlyTo(bottomLocation);
			stage = Stage.MoveBottom;
		}
	}

	private void Update_AtTop()
	{
		if(pauseTime > 5)
		{
			foreach(SpriteRenderer part in Parts)
			{
				part.enabled = false;
			}

			myCollider.enabled = false;

			DotsScript.DisableDots();
			HeadDotsScript.DisableDots();

			// Made non-kinematic again first, since a kinematic body ignores the force FlyTo
			// applies.
			myRigidBody.isKinematic = false;
			FlyTo(leftLocation);
			stage = Stage.MoveLeft;
		}
	}

	private void Update_Dead()
	{
	}
}
