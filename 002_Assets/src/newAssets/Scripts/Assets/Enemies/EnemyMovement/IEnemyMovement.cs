using UnityEngine;

// What an enemy's controller asks of its current movement (BaseMovement's public surface).
public interface IEnemyMovement
{
  float DistanceToPlayer();
  float AngleToPlayer();
  EnemyMovement MovementType();
  string Name();
  void SetFacingDirection(Vector2 dir);
  void SetPlayer(GameObject go);
  Vector2 GetDestination();
  Vector2 LastKnownPosition();
  Vector2 GetCell();
  float ActualSpeed();
  bool CanSeePlayer();
  void SetSpeed(float s);
  void WasHit();
  void Look(bool lookingAtEnemy);
  bool Move();
}
