/*
 * Never moves and never reports finished. On top of the base look, it smoothly turns to face the
 * player whenever the player is visible.
 */
using UnityEngine;

class StationaryMovement: BaseMovement
{
	public StationaryMovement ()
	{
	}
	
	public override string Name()
	{
		return "ST";
	}
	
	public override bool MoveInternal()
	{
		return true;
	}
	
	public override void Look(bool lookingAtEnemy)
	{
		base.Look(lookingAtEnemy);
		
		if(this.CanSeePlayer())
		{
			float refVelocity = 0;
        	Quaternion rotation = enemyObject.transform.localRotation;
        	Vector3 euler = rotation.eulerAngles;
        	// The turn rate scales with the enemy's RotationSpeed and the frame time.
        	float newAngle = Mathf.SmoothDampAngle (euler.z, GetAngleToPlayer(), ref refVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
        	enemyObject.transform.localRotation = Quaternion.Euler (euler.x, euler.y, newAngle);
		}
	}
}
