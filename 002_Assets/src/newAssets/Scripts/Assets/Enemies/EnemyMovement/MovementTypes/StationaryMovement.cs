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
        	Vector3 test = rotation.eulerAngles;
        	float test2 = Mathf.SmoothDampAngle (test.z, GetAngleToPlayer(), ref refVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
        	enemyObject.transform.localRotation = Quaternion.Euler (test.x, test.y, test2);
		}
	}
}
