/*
 * Moves toward the last known position while the squared player distance exceeds MaxDistance2
 * squared, and backs away otherwise.
 */
using UnityEngine;

internal class KeepMaxDistance : BaseMovement
{
  public KeepMaxDistance()
  {
  }
  public override string Name()
  {
    return "MD";
  }
  public override bool MoveInternal()
  {
    if(this.lastKnownPlayerPosition == Vector3.zero)
    {
      return false;
    }

    if(DistanceToPlayer() > enemyScript.MaxDistance2 * enemyScript.MaxDistance2)
    {
      MoveTowardsLastKnownPosition();
    }
    else
    {
      MoveAwayLastKnownPosition();
    }

    return true;
  }
}
