/*
 * Steers the enemy relative to the player's last known position and pushes it forward along its up
 * axis. It runs away while the player is visible and heads back toward that position otherwise. It
 * reports finished (false) only when no position is recorded.
 */
using UnityEngine;

class RunFromPlayerMovement: BaseMovement
{
	public RunFromPlayerMovement ()
	{
	}
	
	public override string Name()
	{
		return "RU";
	}
	
	private void RunFromLastKnownPoint()
	{
		//rotate based on the last known position of the player
		float refVelocity = 0;
        Quaternion rotation = enemyObject.transform.localRotation;
        Vector3 euler = rotation.eulerAngles;
        // The smoothing time scales with RotationSpeed and the frame time. refVelocity restarts at
        // 0 every frame.
        float newAngle = Mathf.SmoothDampAngle (euler.z, GetAngleToLastKnownPositionWithSound(), ref refVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
        enemyObject.transform.localRotation = Quaternion.Euler (euler.x, euler.y, newAngle);
        
		//move forward
		enemyRigidBody.AddForce (enemyObject.gameObject.transform.up * ActualSpeed());
	}
	
	/// <summary>
	/// Lets the run-away sound be tried only once per continuous sighting. It resets when the
	/// player is out of sight.
	/// </summary>
	bool playSoundWhenPlayerSeen = true;
	private float GetAngleToLastKnownPositionWithSound()
	{
		Vector3 vectorToTarget = lastKnownPlayerPosition - enemyObject.transform.position;
		vectorToTarget.Normalize();
		
		if(CanSeePlayer()) // Positive 90 degrees
		{
			if(playSoundWhenPlayerSeen)
			{
				playSoundWhenPlayerSeen = false;
				// Even on a fresh sighting, the sound plays only 1 time in 20.
				if(UnityEngine.Random.Range(0, 20) == 0) // Only play sound every so often
    			{
    				AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
    				aci.AlterPitch = true;
    				aci.Origin = enemyObject.transform.position;
    				aci.SoundEffect = SoundEffects.RunAway;
    				aci.Category = AudioClipCategory.Ambient;
    				
    				AudioManager.Instance.PlayClip(aci);
    			}
			}	
			// The enemy's forward is transform.up, so a z angle of the target angle plus 90 points
			// straight away from it. Example: a target due right (Atan2 gives 0) yields 90, and up
			// then points left.
			return Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * 180 / Mathf.PI + 90;
		}
		else // Negative 90 degrees
		{
			playSoundWhenPlayerSeen = true;
			// Minus 90 points up toward the target. For a target due right this gives -90, with up
			// pointing right.
			return Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * 180 / Mathf.PI - 90;
		}
	}
	
	public override bool MoveInternal()
	{
		if(lastKnownPlayerPosition != Vector3.zero)
		{
			RunFromLastKnownPoint();
			return true;
		}	
		return false;
	}


}
