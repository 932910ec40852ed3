/*
 * Holds the enemy still for a random 0.5 to 1 second, timed from the first MoveInternal call. It
 * ends early when the enemy can see the player and is facing it.
 */
using UnityEngine;

class WaitMovement: BaseMovement
{
	public WaitMovement ()
	{
	}
	
	public override string Name()
	{
		return "WA";
	}
	
	bool initialized = false;
	float currentLength = 0;
	float length;
	public override bool MoveInternal()
	{
		if(initialized == false)
		{
			initialized = true;
			currentLength = 0;
			length = UnityEngine.Random.Range(0.5f, 1.0f);
		}
		
		currentLength += Time.deltaTime;
		
		if(currentLength >= length)
		{
			return false;
		}

		if(canSeePlayer == true && enemyScript.isFacingPlayer == true)
		{
			return false;	
		}

		return true;
	}
	
	/// <summary>
	/// The base look only runs when asked to look at an enemy, so a waiting enemy otherwise keeps
	/// its current heading.
	/// </summary>
	public override void Look(bool lookingAtEnemy)
	{
		if(lookingAtEnemy == true)
		{
			base.Look(lookingAtEnemy);	
		}
	}
}
