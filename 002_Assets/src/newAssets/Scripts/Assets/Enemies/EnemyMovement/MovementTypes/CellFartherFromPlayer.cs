/*
 * Retreats from the last known player position one map cell at a time. It picks the free floor
 * neighbour that lies farther from the last known cell than the enemy currently is and pushes
 * toward it. It stops, returning false, on arrival or whenever the player is out of sight after a
 * step.
 */
using UnityEngine;

class CellFartherFromPlayer : BaseMovement
{
  public Vector2 lastKnownCellLocation;
  public Vector3 lastKnownCellWorldPosition;
  public CellFartherFromPlayer()
  {
  }

  public override string Name()
  {
    return "CF";
  }

  public override bool MoveInternal()
  {
    // The choice phase spends a frame returning true without moving. Example: with a current
    // squared distance of 9 to the target cell, a neighbour at 16 beats it and one at 4 does not.
    if (nextDestination == Vector3.zero)
    {
      float z = enemyObject.transform.position.z;

      lastKnownCellLocation = MapGenerator.WorldSpaceToMapSpace(lastKnownPlayerPosition);
      lastKnownCellWorldPosition = new Vector3(
                                      lastKnownCellLocation.x * MapGenerator.MapUnitSize.x,
                                      -lastKnownCellLocation.y * MapGenerator.MapUnitSize.y,
                                      z
                                    );

      float distance = (enemyObject.transform.position - lastKnownCellWorldPosition).sqrMagnitude;
      int x = (int)currentCellLocation.x;
      int y = (int)currentCellLocation.y;
      // Starting from zero means that when no neighbour is farther, nextDestination stays zero and
      // the choice is retried on the next call.
      Vector3 pos = Vector3.zero;

      if (LevelManager.Instance.CurrentMap.Map[y - 1, x].Type == '.' && LevelManager.Instance.CurrentMap.Map[y - 1, x].EnemyCount == 0)
      {
        Vector3 p = new Vector3(
                      x * MapGenerator.MapUnitSize.x,
                      -(y - 1) * MapGenerator.MapUnitSize.y,
                      z
                    );

        var d = (p - lastKnownCellWorldPosition).sqrMagnitude;
        if (d > distance)
        {
          distance = d;
          pos = p;
        }
      }

      if (LevelManager.Instance.CurrentMap.Map[y + 1, x].Type == '.' && LevelManager.Instance.CurrentMap.Map[y + 1, x].EnemyCount == 0)
      {
        Vector3 p = new Vector3(
                      x * MapGenerator.MapUnitSize.x,
                      -(y + 1) * MapGenerator.MapUnitSize.y,
                      z
                    );

        var d = (p - lastKnownCellWorldPosition).sqrMagnitude;
        if (d > distance)
        {
          distance = d;
          pos = p;
        }
      }

      if (LevelManager.Instance.CurrentMap.Map[y, x - 1].Type == '.' && LevelManager.Instance.CurrentMap.Map[y, x - 1].EnemyCount == 0)
      {
        Vector3 p = new Vector3(
                      (x - 1) * MapGenerator.MapUnitSize.x,
                      -(y) * MapGenerator.MapUnitSize.y,
                      z
                    );

        var d = (p - lastKnownCellWorldPosition).sqrMagnitude;
        if (d > distance)
        {
          distance = d;
          pos = p;
        }
      }

      if (LevelManager.Instance.CurrentMap.Map[y, x + 1].Type == '.' && LevelManager.Instance.CurrentMap.Map[y, x + 1].EnemyCount == 0)
      {
        Vector3 p = new Vector3(
                      (x + 1) * MapGenerator.MapUnitSize.x,
                      -(y) * MapGenerator.MapUnitSize.y,
                      z
                    );

        var d = (p - lastKnownCellWorldPosition).sqrMagnitude;
        if (d > distance)
        {
          distance = d;
          pos = p;
        }
      }

      nextDestination = pos;
      return true;
    }

    MoveTowardsNextDestination();

    if (GetDistanceToNextDestination() < 1.2f)
    {
      nextDestination = Vector3.zero;
      if (!CanSeePlayer() && distanceToLastKnownPlayerPosition < 1)
      {
        lastKnownPlayerPosition = Vector3.zero;
      }
      return false;
    }

    // Movement continues past the choice frame only while the player is visible; otherwise Move is
    // told nothing moved.
    if (!CanSeePlayer())
    {
      return false;
    }

    return true;
  }
}
