/*
 * Walks the enemy cell by cell along the direction it faces. On every fourth cell change it first
 * tries the cell to its left. MoveInternal always returns true, so this movement never ends by
 * itself.
 */
using System;
using UnityEngine;

public class TurnLeftMovement: BaseMovement
{
	public TurnLeftMovement ()
	{
	}
	
	public override string Name()
	{
		return "TL";
	}
	
	bool checkLeft = false;
	/// <summary>
	/// OnCellChanged counts up from 1, and when it reaches 4 it sets checkLeft, giving a left check
	/// on every fourth cell change.
	/// </summary>
	int moveCount = 1;
	public override bool MoveInternal()
	{
		float enemyZPos = (enemyObject.transform.position).z;
		
		if(nextDestination == Vector3.zero && checkLeft == true) 
		{
			checkLeft = false;
			// Turn left!
			int cellColumn = (int)currentCellLocation.x; 
			int cellRow = (int)currentCellLocation.y;		
			int newCellColumn = cellColumn;
			int newCellRow = cellRow;
			
			
			// The map rows grow downward (world y is minus the row), so an enemy facing left has
			// its left side on row + 1. A zero direction counts as up.
			if (directionFacing == Vector2.up || directionFacing == Vector2.zero) {newCellColumn = cellColumn - 1; newCellRow = cellRow;} // left 
		    else if(directionFacing == Vector2.down) {newCellColumn = cellColumn + 1; newCellRow = cellRow; } // right
		    else if(directionFacing == Vector2.left) {newCellColumn = cellColumn; newCellRow = cellRow + 1; } // bottom
		    else if(directionFacing == Vector2.right) {newCellColumn = cellColumn; newCellRow = cellRow - 1; } // top
			
			// Cells at row or column 0 or below are never chosen. The method returns without
			// moving.
			if(newCellColumn <= 0 || newCellRow <= 0)
			{
				return true;
			}
			
			// A cell is free when its type is '.' and no enemy is in it. If the left cell is not
			// free, the code falls through to try going straight.
			if(LevelManager.Instance.CurrentMap.Map[newCellRow,newCellColumn].Type == '.' && LevelManager.Instance.CurrentMap.Map[newCellRow,newCellColumn].EnemyCount == 0)
			{
				nextDestination = new Vector3(newCellColumn*MapGenerator.MapUnitSize.x, -newCellRow*MapGenerator.MapUnitSize.y, enemyZPos);
				// The destination is set now, and the actual move starts on the next call.
				return true; // Turn left!
			}
		}
		 
		if(nextDestination == Vector3.zero)
		{
			// Move straight!
			int cellColumn = (int)currentCellLocation.x; 
			int cellRow = (int)currentCellLocation.y;		
			int newCellColumn = cellColumn;
			int newCellRow = cellRow;
			
			
			if (directionFacing == Vector2.up || directionFacing == Vector2.zero) {newCellColumn = cellColumn; newCellRow = cellRow - 1;} // top 
		    else if(directionFacing == Vector2.down) {newCellColumn = cellColumn; newCellRow = cellRow + 1; } // bottom
		    else if(directionFacing == Vector2.left) {newCellColumn = cellColumn - 1; newCellRow = cellRow; } // left
		    else if(directionFacing == Vector2.right) {newCellColumn = cellColumn + 1; newCellRow = cellRow; } // right
			
			if(newCellColumn <= 0 || newCellRow <= 0)
			{
				return true;
			}
			
			if(LevelManager.Instance.CurrentMap.Map[newCellRow,newCellColumn].Type == '.' && LevelManager.Instance.CurrentMap.Map[newCellRow,newCellColumn].EnemyCount == 0)
			{
				nextDestination = new Vector3(newCellColumn*MapGenerator.MapUnitSize.x, -newCellRow*MapGenerator.MapUnitSize.y, enemyZPos);
				return true;
			}
		}
		
		MoveTowardsNextDestination();
		
		// Arriving within 0.2 units clears the destination, so the next call picks a new cell.
		if(GetDistanceToNextDestination() < 0.2f)
		{
			nextDestination = Vector3.zero;		
		}
		
		
		
		return true;		
	}
	
	protected override void OnCellChanged(Vector2 oldLocation, Vector2 newLocation)
	{
		if(moveCount == 4)
		{
			moveCount = 0;
			checkLeft = true;	
		}
		moveCount ++;
	}
}
