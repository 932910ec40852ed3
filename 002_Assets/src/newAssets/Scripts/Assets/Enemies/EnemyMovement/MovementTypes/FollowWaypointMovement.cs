/*
 * Patrols between level waypoints until the player has a known position, then switches to holding
 * a health-dependent distance from that position with occasional random pushes. Waypoint picking
 * favours the nearest unvisited waypoint more than 2 units away with a clear line. Visited
 * waypoints are remembered until none qualify, at which point the history is cleared. MoveInternal
 * always reports a move, except in the waiting case.
 */
using UnityEngine;
using System.Collections.Generic;

internal class FollowWaypointMovement : BaseMovement
{
  private float distanceToWayPoint;
  private Vector3 wayPointPosition;
  /// <summary>
  /// Waypoint positions already used in the current patrol chain, excluded from selection until the
  /// list is cleared.
  /// </summary>
  private List<Vector3> previousWayPoints = new List<Vector3>();

  public FollowWaypointMovement()
  {
  }

  public override string Name()
  {
    return "FW";
  }

  private float GetAngleToWayPoint()
  {
    Vector3 targetDir = wayPointPosition - enemyScript.transform.position;
    targetDir.Normalize();
    return Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg - 90;
  }

  /// <summary>
  /// Unlike the base helper, this version chooses direction by distance: it pushes forward while
  /// farther than minDistance and backward otherwise, always facing the target.
  /// </summary>
  private void MoveTowardsLastKnownPosition(int minDistance)
  {
    float currentVelocity = 0.0f;
    var quaternion = enemyObject.transform.localRotation;
    Vector3 eulerValues = quaternion.eulerAngles;
    var sa = Mathf.SmoothDampAngle(eulerValues.z, GetAngleToLastKnownPosition(), ref currentVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
    enemyObject.transform.localRotation = Quaternion.Euler(
        eulerValues.x,
        eulerValues.y,
        sa
    );

    if (distanceToLastKnownPlayerPosition > minDistance)
    {
      enemyRigidBody.AddForce(enemyScript.gameObject.transform.up * ActualSpeed());
    }
    else
    {
      enemyRigidBody.AddForce(-enemyScript.gameObject.transform.up * ActualSpeed());
    }

  }
  public override bool MoveInternal()
  {
    // waitTime is an absolute time, so the enemy stays idle until the game clock passes it, still
    // reporting a move.
    if(waitTime > Time.time)
      return true;

    float perc = enemyHealthScript.HealthPercentage();
    float multiplier = 1f;
    // Lower health pushes the preferred distance out: 4 × 1, 1.5 or 2 truncates to 4, 6 or 8 units
    // when the player is visible.
    if (perc < 0.2)
      multiplier = 2f;
    else if (perc < 0.5)
      multiplier = 1.5f;

    if(lastKnownPlayerPosition != Vector3.zero)
    {      
      // An unseen but known target is approached to within 1 unit. Any chase also discards the
      // patrol state, so patrolling restarts from scratch afterwards.
      MoveTowardsLastKnownPosition(canSeePlayer ? (int)(4 * multiplier) : 1);
      distanceToWayPoint = 0;
      wayPointPosition = Vector3.zero;
      previousWayPoints.Clear();

      // Wander away
      if (Random.Range(0, 100) == 0)
      {        
        enemyRigidBody.AddForce(-enemyObject.transform.up * ActualSpeed());
      }

      // Wander left and right
      if (Random.Range(0, 60) == 0)
      {
        if (Random.Range(0, 2) == 0)
        {
          enemyRigidBody.AddForce(-enemyObject.transform.right * ActualSpeed());
        }
        else 
        {
          enemyRigidBody.AddForce(enemyObject.transform.right * ActualSpeed());
        }    
      }
    }
    else if(wayPointPosition != Vector3.zero && distanceToWayPoint > 1)
    {
      float currentVelocity = 0.0f;
      var quaternion = enemyObject.transform.localRotation;
      Vector3 eulerValues = quaternion.eulerAngles;
      var sa = Mathf.SmoothDampAngle(eulerValues.z, GetAngleToWayPoint(), ref currentVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
      enemyObject.transform.localRotation = Quaternion.Euler(
          eulerValues.x,
          eulerValues.y,
          sa
      );

      enemyRigidBody.AddForce(enemyObject.transform.up * ActualSpeed());
      distanceToWayPoint = Vector3.Distance(enemyObject.transform.position, wayPointPosition);
    }
    else
    {
      // Find closest waypoint
      MapCell closestWayPoint = null;
      float minDistance = float.MaxValue;

      foreach (var wp in LevelManager.Instance.CurrentMap.WayPoints)
      {
        float distance = Vector3.Distance(this.enemyObject.transform.position, wp.Position);
        if (distance < minDistance && distance > 2 && !previousWayPoints.Contains(wp.Position))
        {
          // A waypoint qualifies only if the line to it hits nothing on the player, clone or wall
          // layers.
          if (Physics2D.Linecast(
                  enemyObject.transform.position, 
                  wp.Position,
                  1 << LayerMask.NameToLayer("Player") |
                  1 << LayerMask.NameToLayer("PlayerClone") |
                  1 << LayerMask.NameToLayer("Wall")).collider == null)
          {
            closestWayPoint = wp;
            minDistance = distance;
          }
        }
      }

      if (closestWayPoint != null)
      {
        distanceToWayPoint = minDistance;
        wayPointPosition = closestWayPoint.Position;
        previousWayPoints.Add(wayPointPosition);
      }
      else
      {
        // With every reachable waypoint already visited, the history empties and all of them
        // become candidates again on the next call.
        previousWayPoints.Clear();
      }
    }

    return true;
  }
}
