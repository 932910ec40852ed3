/*
 * Drives one enemy's sensing and steering as an interchangeable strategy object. CreateMovement
 * builds the subclass for an EnemyMovement value and wires in the player and enemy components.
 * Look then updates distances, visibility and the last known player position. Move applies
 * light-dependent sight and speed factors, calls the subclass's MoveInternal and, when that
 * reports a move, updates the per-cell enemy counts on the level map. Subclasses steer through the
 * shared helpers, which turn the enemy smoothly and push its Rigidbody2D along its up axis.
 * Vector3.zero stands for "none" in both the last known position and the next destination.
 */
using UnityEngine;
using System;

public abstract class BaseMovement : IEnemyMovement
{
  /// <summary>
  /// Vector3.zero means no known position; Look clears it back to zero once the enemy is within 1
  /// unit of it without seeing the player.
  /// </summary>
  public Vector3 lastKnownPlayerPosition;
  public Vector3 nextDestination;
  
  /// <summary>
  /// Holds a squared distance, because Look stores sqrMagnitude, so every comparison needs a
  /// squared threshold; a player 3 units away stores 9.
  /// </summary>
  public float distanceToPlayer;
  public float distanceToLastKnownPlayerPosition;
  public float speed;

  protected GameObject playerObject;
  protected PlayerScript playerScript;

  protected GameObject enemyObject;
  protected Rigidbody2D enemyRigidBody;
  protected EnemyBaseScript enemyScript;
  protected EnemyHealthScript enemyHealthScript;
  /// <summary>
  /// Copied by TransferState; FollowWaypointMovement compares it with Time.time, so it is used as
  /// an absolute timestamp rather than a countdown.
  /// </summary>
  protected float waitTime;
  protected bool canSeePlayer = false;
  /// <summary>
  /// Countdown in seconds: WasHit sets it to 4 and Look subtracts Time.deltaTime; while it is
  /// positive the enemy counts as seeing the player.
  /// </summary>
  protected float lastHitTime = 0;
  /// <summary>
  /// Map cell as (column, row) that Move last recorded; a value of zero is treated as "not yet
  /// placed" by OnCellChanged and CellCloserToPlayer.
  /// </summary>
  protected Vector2 currentCellLocation;
  
  protected Vector2 directionFacing;

  /// <summary>
  /// Look's sight linecast stops at the first collider on any of these layers, so walls and
  /// hide-behind items block sight before the player is reached.
  /// </summary>
  private int layerMask;
  private int lookCount;

  public BaseMovement()
  {
    layerMask = 1 << LayerMask.NameToLayer("Player") |
                1 << LayerMask.NameToLayer("PlayerClone") |
                1 << LayerMask.NameToLayer("Wall") |
                1 << LayerMask.NameToLayer("HideBehindItems");
  }

  public float DistanceToPlayer()
  {
      return distanceToPlayer;
  }

  public float AngleToPlayer()
  {
    // Returns the angle cached by the latest GetAngleToLastKnownPosition call, which points at the
    // last known position rather than at the live player.
    return AngleToLastKnownPosition;
  }
  public EnemyMovement MovementType()
  {
    return this.EnemyMovement;
  }

  public EnemyMovement EnemyMovement;

  public void SetFacingDirection(Vector2 dir)
  {
    directionFacing = dir;
  }
  /// <summary>
  /// Needs enemyObject to be set first, as CreateMovement does; it seeds the last known position
  /// with the player's current one and performs one smoothing step of rotation toward it.
  /// </summary>
  public void SetPlayer(GameObject go)
  {
    playerObject = go;
    lastKnownPlayerPosition = go.transform.position;
    distanceToLastKnownPlayerPosition = Vector3.Distance(enemyObject.transform.position, lastKnownPlayerPosition);
    Rotate(GetAngleToLastKnownPosition());
  }

  /// <summary>
  /// DoNothing returns null before any wiring. Every other value gets the player references and the
  /// enemy's base script, health script and Rigidbody2D, and the shared helpers later read these
  /// without further lookups.
  /// </summary>
  public static IEnemyMovement CreateMovement(GameObject player, 
                                              PlayerScript ps,
                                              GameObject enemy, 
                                              EnemyMovement movement)
  {
    BaseMovement bm = null;
    switch(movement)
    {
      case global::EnemyMovement.Stationary:
        bm = new StationaryMovement();
        break;
      case global::EnemyMovement.KeepMinDistance:
        bm = new KeepMinDistance();
        break;
      case global::EnemyMovement.KeepMaxDistance:
        bm = new KeepMaxDistance();
        break;
      case global::EnemyMovement.FollowWayPoint:
        bm = new FollowWaypointMovement();
        break;
      case global::EnemyMovement.RunFromPlayer:
        bm = new RunFromPlayerMovement();
        break;
      case global::EnemyMovement.Random:
        bm = new RandomMovement();
        break;
      case global::EnemyMovement.RamPlayer:
        bm = new RamPlayerMovement();
        break;
      case global::EnemyMovement.LastKnownPosition:
        bm = new MoveToLastKnownPosition();
        break;
      case global::EnemyMovement.CellCloser:
        bm = new CellCloserToPlayer();
        break;
      case global::EnemyMovement.CellFarther:
        bm = new CellFartherFromPlayer();
        break;
      case global::EnemyMovement.Wait:
        bm = new WaitMovement();
        break;
      case global::EnemyMovement.DoNothing:
        return null;
      case global::EnemyMovement.TurnLeft:
        bm = new TurnLeftMovement();
        break;
    }

    bm.playerObject = player;
    bm.playerScript = ps;

    bm.enemyObject = enemy;
    bm.enemyScript = EnemyBaseScript.GetBaseScript(enemy);
    bm.enemyHealthScript = bm.enemyObject.GetComponent<EnemyHealthScript>();
    bm.enemyRigidBody = bm.enemyObject.GetComponent<Rigidbody2D>();

    bm.EnemyMovement = movement;
    return bm;
  }

  public virtual string Name()
  {
    return "OOPS";
  }

  /// <summary>
  /// Carries sensing, speed and cell state over from the strategy being replaced. nextDestination
  /// and the facing direction are not copied, so they start fresh. A null old strategy leaves the
  /// defaults in place.
  /// </summary>
  public void TransferState(BaseMovement old)
  {
    if(old == null)
    {
      return;
    }

    lastKnownPlayerPosition = old.lastKnownPlayerPosition;
    distanceToPlayer = old.distanceToPlayer;
    distanceToLastKnownPlayerPosition = old.distanceToLastKnownPlayerPosition;
    speed = old.speed;
    canSeePlayer = old.canSeePlayer;
    waitTime = old.waitTime;
    lastHitTime = old.lastHitTime;
    speedMultiplier = old.speedMultiplier;
    speedMultiplierForLights = old.speedMultiplierForLights;
    currentCellLocation = old.currentCellLocation;
    SetCell(old.GetCell());
  }

  public float GetDistanceToNextDestination()
  {
    return Vector3.Distance(nextDestination, enemyObject.transform.position);
  }

  /// <summary>
  /// Writes lastKnownPlayerPosition, not nextDestination, so it redirects any strategy that steers
  /// toward the last known position.
  /// </summary>
  public void SetDestination(Vector2 dest)
  {
    lastKnownPlayerPosition = dest;
    distanceToLastKnownPlayerPosition = Vector3.Distance(enemyObject.transform.position, lastKnownPlayerPosition);
  }
  public Vector2 GetDestination()
  {
    return nextDestination;
  }

  public Vector2 LastKnownPosition()
  {
    return lastKnownPlayerPosition;
  }

  public Vector2 GetCell()
  {
    return currentCellLocation;
  }
  public void SetCell(Vector2 loc)
  {
    currentCellLocation = loc;
  }
  
  /// <summary>
  /// Frame-scaled force magnitude: with speed 10, no known position (0.5), lights off (0.65) and a
  /// deltaTime of 0.02, it gives 10 × 0.5 × 0.65 × 0.02 = 0.065.
  /// </summary>
  public float ActualSpeed()
  {
    return speed * speedMultiplier * speedMultiplierForLights * Time.deltaTime;
  }

  public bool CanSeePlayer()
  {
    // Drones keep the raw sight flag; other enemies lose sight while the player's level state is
    // NormalInvisible, even though canSeePlayer itself stays set.
    if (enemyScript.IsDrone)
      return canSeePlayer;

    return canSeePlayer && 
            playerScript.levelState != PlayerLevelState.NormalInvisible;
  }

  public void SetSpeed(float s)
  {
    speed = s;
  }

  public void WasHit()
  {
    lastHitTime = 4;
  }

  /// <summary>
  /// Order matters here: the hit timer, then distances, then the sight decision, then the hit
  /// override, then the last-known update, and finally the speed multiplier. Each step reads what
  /// the previous steps produced.
  /// </summary>
  public virtual void Look(bool lookingAtEnemy)
  {
    if(lastHitTime > 0)
      lastHitTime -= Time.deltaTime;

    if (playerObject == null)
      return;

    distanceToPlayer = (enemyObject.transform.position - playerObject.transform.position).sqrMagnitude;
    if (lastKnownPlayerPosition != Vector3.zero)
    {
      distanceToLastKnownPlayerPosition = Vector3.Distance(enemyObject.transform.position, lastKnownPlayerPosition);          
    }
    GetAngleToLastKnownPosition();
    // When the caller says the enemy is looking, sight is granted only if a target exists; if both
    // positions are zero, canSeePlayer keeps its value from the previous call.
    if(lookingAtEnemy)
    {
      if(lastKnownPlayerPosition != Vector3.zero)
      {
        canSeePlayer = true;
        Rotate(GetAngleToLastKnownPosition());    
      }
      else if(nextDestination != Vector3.zero)
      { 
        canSeePlayer = true;
        Rotate(GetAngleToNextDestination());
      }
    }
    else
    {
      canSeePlayer = false;
      // Both sides are squared, but the multiplier is not. With SightDistance 10 and multiplier
      // 0.5, the threshold is 50, so the player is visible within about 7.07 units.
      if (distanceToPlayer < enemyScript.SightDistance * enemyScript.SightDistance * enemyScript.SightDistanceMultiplier)
      {
        RaycastHit2D hit = Physics2D.Linecast(enemyObject.transform.position, playerObject.transform.position, this.layerMask);
        // The player counts as seen only when the first collider hit is tagged Player or
        // PlayerClone; a wall hit earlier on the line hides them.
        if (hit.collider != null && (hit.collider.gameObject.CompareTag("Player") || hit.collider.gameObject.CompareTag("PlayerClone")))
        {
          canSeePlayer = true;
        }
      }
    }

    // Can always see player if hit.
    if (lastHitTime > 0)
    {
      canSeePlayer = true;
    }

    // Goes through CanSeePlayer so that invisibility applies. Sight refreshes the target;
    // otherwise arriving within 1 unit of the old target forgets it.
    if(CanSeePlayer())
    {
      lastKnownPlayerPosition = playerObject.transform.position; 
      distanceToLastKnownPlayerPosition = Vector3.Distance(enemyObject.transform.position, lastKnownPlayerPosition);            
    }
    else if(distanceToLastKnownPlayerPosition < 1)
    {
      lastKnownPlayerPosition = Vector3.zero;
      distanceToLastKnownPlayerPosition = 0;
    }

    // Movement runs at half force while there is no target to chase.
    if(lastKnownPlayerPosition != Vector3.zero)
    {
      speedMultiplier = 1;          
    }
    else
    {
      speedMultiplier = 0.5f;
    }    
  }

  protected float speedMultiplier = 1.0f;
  protected float speedMultiplierForLights = 1.0f;

  /// <summary>
  /// Subclass hook: returning true tells Move that the enemy moved, so cell tracking runs;
  /// returning false makes Move skip it and report false.
  /// </summary>
  public virtual bool MoveInternal()
  {    
    return false;
  }

  public bool Move()
  {
    if(playerObject == null)
      return false;

    // An enemy sitting exactly at the world origin does nothing this call but is still reported as
    // moved.
    if (enemyObject.transform.position == Vector3.zero)
      return true;
    
    // Lights on gives full sight and speed. Lights off halves the sight multiplier and scales
    // speed by 0.65. Both sight factors are scaled by the player manager's line-of-sight
    // multiplier.
    if (LevelManager.Instance.CurrentStats.LightsOn)
    {
      enemyScript.SightDistanceMultiplier = 1 * PlayerManager.Instance.EnemyLineOfSightMultiplier;
       speedMultiplierForLights = 1.0f;
    }
    else
    {
      enemyScript.SightDistanceMultiplier = 0.5f * PlayerManager.Instance.EnemyLineOfSightMultiplier;
      speedMultiplierForLights = 0.65f;
    }

    if(!MoveInternal())
      return false;

    // Cell tracking only runs after a successful MoveInternal, so the map's enemy counts follow
    // only enemies whose strategy reports movement.
    Vector2 newMapLocation = MapGenerator.WorldSpaceToMapSpace(enemyObject.transform.position);
    if(newMapLocation != currentCellLocation)
    {
      OnCellChanged(currentCellLocation, newMapLocation);
      currentCellLocation = newMapLocation;
    }

    return true;
  }

  protected virtual void OnCellChanged(Vector2 oldLocation, Vector2 newLocation)
  {
    // The boss room is updated before the row bounds check and is skipped once the boss has died.
    if (enemyScript && enemyHealthScript && 
          enemyScript.IsBoss && 
          !enemyHealthScript.died)
    {
      PlayerManager.Instance.BossCurrentRoom = 
        LevelManager.Instance.CurrentMap.Map[(int) newLocation.y, (int) newLocation.x].RoomNumber;
    }

    // Only rows are range-checked; a row outside the board leaves both counts untouched.
    if(oldLocation.y >= LevelManager.Instance.CurrentMap.BoardHeight || oldLocation.y < 0 || 
        newLocation.y >= LevelManager.Instance.CurrentMap.BoardHeight || newLocation.y < 0)
      return;

    LevelManager.Instance.CurrentMap.Map[(int)newLocation.y, (int)newLocation.x].EnemyCount ++;

    // An old location of zero is treated as having no previous cell, so nothing is decremented for
    // it.
    if (oldLocation != Vector2.zero)
    {
      LevelManager.Instance.CurrentMap.Map[(int)oldLocation.y, (int)oldLocation.x].EnemyCount--;
    }
  }

  public virtual void OnGUI()
  {
  }

  protected float GetAngleToLastKnownPosition()
  {
    Vector3 targetDir = lastKnownPlayerPosition - enemyObject.transform.position;
    targetDir.Normalize();
    // Atan2 measures from the +x axis and subtracting 90 makes 0 mean "up". A target directly to
    // the right gives 0 − 90 = −90, which turns transform.up toward +x.
    AngleToLastKnownPosition = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg - 90;
    return AngleToLastKnownPosition;
  }

  protected float GetAngleToNextDestination()
  {
    Vector3 targetDir = nextDestination - enemyObject.transform.position;
    targetDir.Normalize();
    return Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg - 90;
  }

  /// <summary>
  /// Returns 0 when either object is missing, so the enemy turns toward angle 0.
  /// </summary>
  protected float GetAngleToPlayer()
  {
    if (enemyObject != null && playerObject != null)
    {
      Vector3 targetDir = playerObject.transform.position - enemyObject.transform.position;
      targetDir.Normalize();
      return Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg - 90;
    }

    return 0;
  }

  /// <summary>
  /// The force follows transform.up after only one smoothing step of rotation, so it pushes along
  /// the current facing, not exactly at the target. Enemies without a Rigidbody2D only turn.
  /// </summary>
  private void MoveTowards(float angle)
  {
    Rotate(angle);
    if (enemyRigidBody != null)
      enemyRigidBody.AddForce(enemyObject.gameObject.transform.up * ActualSpeed());
  }
  
  private void Rotate(float angle)
  {
    // The velocity is reset on every call, so each call is an independent smoothing step. A larger
    // RotationSpeed means a longer smooth time and therefore slower turning.
    float currentVelocity = 0.0f;
    var quaternion = enemyObject.transform.localRotation;
    Vector3 eulerValues = quaternion.eulerAngles;

    float newAngle = Mathf.SmoothDampAngle(eulerValues.z, angle, ref currentVelocity, enemyScript.RotationSpeed * Time.deltaTime * 100);
    enemyObject.transform.localRotation = Quaternion.Euler(
         eulerValues.x,
         eulerValues.y,
         newAngle
    );
  }

  /// <summary>
  /// Turns toward the target while pushing backward, so the enemy retreats facing it.
  /// </summary>
  void MoveAway(float angle)
  {
    Rotate(angle);
    this.enemyRigidBody.AddForce(-enemyObject.gameObject.transform.up * ActualSpeed());
  }

  protected void MoveAwayLastKnownPosition()
  {
    MoveAway(GetAngleToLastKnownPosition());
  }
  protected void MoveTowardsLastKnownPosition()
  {
    MoveTowards(GetAngleToLastKnownPosition());
  }
  protected void MoveTowardsNextDestination()
  {
    MoveTowards(GetAngleToNextDestination());
  }

  protected void MoveTowardsPlayer()
  {
    MoveTowards(GetAngleToPlayer());
  }

  float AngleToLastKnownPosition;

  /// <summary>
  /// A neighbour is open when it has no enemies, is not a secret or main exit, and is not a '#'
  /// cell. These four checks do no range checking themselves; the Pick methods keep loc away from
  /// the border first.
  /// </summary>
  protected bool CanMoveUp(Vector2 loc)
  {
    bool hasEnemy = LevelManager.Instance.CurrentMap.Map[(int) loc.y - 1, (int) loc.x].EnemyCount != 0;
    bool secretExit = LevelManager.Instance.CurrentMap.Map[(int)loc.y - 1, (int)loc.x].IsSecretExit || LevelManager.Instance.CurrentMap.Map[(int)loc.y - 1, (int)loc.x].IsMainExit;
    return !hasEnemy && !secretExit && LevelManager.Instance.CurrentMap.Map[(int) loc.y - 1, (int) loc.x].Type != '#';
  }
  protected bool CanMoveDown(Vector2 loc)
  {
    bool hasEnemy = LevelManager.Instance.CurrentMap.Map[(int) loc.y + 1, (int) loc.x].EnemyCount != 0;
    bool secretExit = LevelManager.Instance.CurrentMap.Map[(int)loc.y + 1, (int)loc.x].IsSecretExit || LevelManager.Instance.CurrentMap.Map[(int)loc.y + 1, (int)loc.x].IsMainExit;
    return !hasEnemy && !secretExit && LevelManager.Instance.CurrentMap.Map[(int) loc.y + 1, (int) loc.x].Type != '#';
  }
  protected bool CanMoveLeft(Vector2 loc)
  {
    bool hasEnemy = LevelManager.Instance.CurrentMap.Map[(int) loc.y, (int) loc.x - 1].EnemyCount != 0;
    bool secretExit = LevelManager.Instance.CurrentMap.Map[(int)loc.y, (int)loc.x - 1].IsSecretExit || LevelManager.Instance.CurrentMap.Map[(int)loc.y, (int)loc.x - 1].IsMainExit;
    return !hasEnemy && !secretExit && LevelManager.Instance.CurrentMap.Map[(int) loc.y, (int) loc.x - 1].Type != '#';
  }
  protected bool CanMoveRight(Vector2 loc)
  {
    bool hasEnemy = LevelManager.Instance.CurrentMap.Map[(int) loc.y, (int) loc.x + 1].EnemyCount != 0;
    bool secretExit = LevelManager.Instance.CurrentMap.Map[(int)loc.y, (int)loc.x + 1].IsSecretExit || LevelManager.Instance.CurrentMap.Map[(int)loc.y, (int)loc.x + 1].IsMainExit;
    return !hasEnemy && !secretExit && LevelManager.Instance.CurrentMap.Map[(int) loc.y, (int) loc.x + 1].Type != '#';
  }

  /// <summary>
  /// Map rows grow downward while world y grows upward, hence the negated y. With a unit size of
  /// (1, 1), cell (3, 2) maps to (3, −2, z).
  /// </summary>
  protected Vector3 ConvertXYToWorldPostion(float x, float y)
  {
    return new Vector3(
      x * MapGenerator.MapUnitSize.x,
      -y * MapGenerator.MapUnitSize.y,
      enemyObject.transform.position.z
      );
  }

  protected Vector3 PickRandomDirectionFromCell(Vector2 loc)
  {    
    // Keeping x between 1 and BoardWidth−3, and y likewise, keeps every neighbour index inside the
    // map; cells on the border return zero.
    if (loc.x <= 0 || loc.x >= LevelManager.Instance.CurrentMap.BoardWidth - 2 || 
        loc.y <= 0 || loc.y >= LevelManager.Instance.CurrentMap.BoardHeight - 2)
    {
      return Vector3.zero;
    }    

    int tryCount = 50;
    // The pre-decrement runs the loop body 49 times; if no random pick is open, the method returns
    // zero.
    while(--tryCount > 0)
    {
      int dir = UnityEngine.Random.Range(0, 4);
      switch (dir)
      {
        case 0:
          if (CanMoveUp(loc))
          {
            return ConvertXYToWorldPostion(loc.x, loc.y - 1);
          }
          break;

        case 1:
          if (CanMoveDown(loc))
          {
            return ConvertXYToWorldPostion(loc.x, loc.y + 1);
          }
          break;

        case 2:
          if (CanMoveLeft(loc))
          {
            return ConvertXYToWorldPostion(loc.x - 1, loc.y);
          }
          break;

        case 3:
          if (CanMoveRight(loc))
          {
            return ConvertXYToWorldPostion(loc.x + 1, loc.y);
          }
          break;
      }
    }
    
    return Vector3.zero;
  }

  /// <summary>
  /// Picks the open neighbour whose world position is nearest the last known position. The strict
  /// comparison resolves ties in favour of up, then down, then left, then right. It returns zero
  /// when no neighbour is open.
  /// </summary>
  protected Vector3 PickCellCloserToLastKnown(Vector2 loc)
  {
    if (loc.x <= 0 || loc.x >= LevelManager.Instance.CurrentMap.BoardWidth - 2 ||
    loc.y <= 0 || loc.y >= LevelManager.Instance.CurrentMap.BoardHeight - 2)
    {
      return Vector3.zero;
    }

    var up = ConvertXYToWorldPostion(loc.x, loc.y - 1);
    var down = ConvertXYToWorldPostion(loc.x, loc.y + 1);
    var left = ConvertXYToWorldPostion(loc.x - 1, loc.y);
    var right = ConvertXYToWorldPostion(loc.x +1 , loc.y );

    Vector3 result = Vector3.zero;
    float minDistance = float.MaxValue;
    float distance = 0;

    distance = (up - lastKnownPlayerPosition).sqrMagnitude;
    if(CanMoveUp(loc) && distance < minDistance)
    {
      minDistance = distance;
      result = up;
    }

    distance = (down - lastKnownPlayerPosition).sqrMagnitude;
    if (CanMoveDown(loc) && distance < minDistance)
    {
      minDistance = distance;
      result = down;
    }

    distance = (left - lastKnownPlayerPosition).sqrMagnitude;
    if (CanMoveLeft(loc) && distance < minDistance)
    {
      minDistance = distance;
      result = left;
    }

    distance = (right - lastKnownPlayerPosition).sqrMagnitude;
    if (CanMoveRight(loc) && distance < minDistance)
    {
      minDistance = distance;
      result = right;
    }
    
    return result;
  }
}
