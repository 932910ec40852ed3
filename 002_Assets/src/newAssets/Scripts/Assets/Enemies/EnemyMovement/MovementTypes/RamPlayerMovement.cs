using UnityEngine;

class RamPlayerMovement: BaseMovement
{
	public RamPlayerMovement ()
	{
	}
	
	public override string Name()
	{
		return "RP";
	}
	
	/// <summary>
	/// Vector3.zero means no player position is known; returning false makes the manager choose
	/// again.
	/// </summary>
	public override bool MoveInternal()
	{	
		// This code makes the enemy look for the player's cell & try to move towards it
		
		if(lastKnownPlayerPosition == Vector3.zero)
		{
			return false;
		}
		
		MoveTowardsLastKnownPosition();
		
		return true;
	}
}
