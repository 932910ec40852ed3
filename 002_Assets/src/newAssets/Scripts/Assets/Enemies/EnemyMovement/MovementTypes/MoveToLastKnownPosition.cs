/*
 * Pushes the enemy toward the player's last known position, returning false when none is known.
 */
using UnityEngine;

internal class MoveToLastKnownPosition : BaseMovement
{
  public MoveToLastKnownPosition()
  {
  }
  public override string Name()
  {
    return "LK";
  }
  public override bool MoveInternal()
  {
    if(lastKnownPlayerPosition == Vector3.zero)
    {
      return false;
    }

    MoveTowardsLastKnownPosition();
    return true;
  }
}
