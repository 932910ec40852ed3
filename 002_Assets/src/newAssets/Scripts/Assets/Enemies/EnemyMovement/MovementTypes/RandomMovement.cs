/*
 * Wanders: when it has no destination, it asks PickRandomDirectionFromCell for one from the
 * enemy's current cell. It then moves toward it and returns false, meaning finished, when it comes
 * within 1.2 units or when no destination could be picked. Zero means no destination.
 */
using UnityEngine;

class RandomMovement: BaseMovement
{
	public RandomMovement ()
	{
	}
	
	public override string Name()
	{
		return "RN";
	}
	
	public override bool MoveInternal()
	{
	
		if(nextDestination == Vector3.zero)
		{
			Vector2 cell = MapGenerator.WorldSpaceToMapSpace(enemyObject.transform.position);
			nextDestination = PickRandomDirectionFromCell(cell);
		}
	
		if(nextDestination == Vector3.zero) return false;
			
		MoveTowardsNextDestination();
		
		if(GetDistanceToNextDestination() < 1.2f)
		{
			nextDestination = Vector3.zero;		
			return false;
		}
		
		return true;
	}
}
