/*
 * Approaches the last known position while the squared player distance exceeds MinDistance2
 * squared, backs away inside it, and idles when nothing is known.
 */
using UnityEngine;

internal class KeepMinDistance : BaseMovement
{
  public KeepMinDistance()
  {
  }
  public override string Name()
  {
    return "mD";
  }
  public override bool MoveInternal()
  {
    if(lastKnownPlayerPosition == Vector3.zero)
    {
      return false;
    }

    if((DistanceToPlayer() > (enemyScript.MinDistance2 * enemyScript.MinDistance2)))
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
