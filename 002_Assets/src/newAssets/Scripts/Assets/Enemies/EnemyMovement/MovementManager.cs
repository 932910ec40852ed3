/*
 * Chooses and drives an enemy's current movement behaviour every frame. GetMovement turns the
 * enemy's personality, its sight of the player and a cached snapshot of six game-state keys into
 * an EnemyMovement value. Its final fallback reads a static table that all instances share.
 * SetupNextMovement then builds the matching BaseMovement, aimed at the player, a visible clone or
 * a target enemy, and carries state over from the previous movement. Initialize must run before
 * Update, because it wires the owning enemy script and creates the first movement. Update re-picks
 * the movement when needed, then looks, moves, sets the facing direction and may add a forward
 * push.
 */
using UnityEngine;
using System;

public class MovementManager
{
	/// <summary>
	/// The live movement object, replaced on every SetupNextMovement call. It stays null until
	/// Initialize runs, and UpdateState does nothing while it is null.
	/// </summary>
	public IEnemyMovement movement;
	/// <summary>
	/// Indexed by personality, player health, enemy health, enemy sight, player sight and light
	/// state. The first constructor call fills it once, and every MovementManager then shares it.
	/// </summary>
	private static EnemyMovement[,,,,,] movementDatabase;
	/// <summary>
	/// Mirrors movement.MovementType() after each switch. GetMovement reads it so that Wait is
	/// never picked twice in a row, and RanIntoSomething reads it to ignore collisions while
	/// Stationary.
	/// </summary>
	public EnemyMovement currentMovement;
	/// <summary>
	/// Always one of the four axis vectors. Update recomputes it from the z rotation and hands it
	/// to the movement each frame.
	/// </summary>
	public Vector2 directionEnemyIsFacing = Vector2.up;
	/// <summary>
	/// Passed straight to movement.Look every frame.
	/// </summary>
	public bool HealerOrShield;
	/// <summary>
	/// When true, Update skips Move entirely, so the movement can never report that it has
	/// finished.
	/// </summary>
	public bool StayStill;
	/// <summary>
	/// When set, it replaces both the player and the clone as the target of every new movement.
	/// </summary>
	public UnityEngine.GameObject targetEnemy;
	/// <summary>
	/// Found by tag in the ClonePlaced handler. It is null when no object carries that tag.
	/// </summary>
	private UnityEngine.GameObject clone;
	/// <summary>
	/// Set by the ClonePlaced event and cleared by the next Update, which forces one re-evaluation.
	/// </summary>
	private bool clonePlaced = false;
	
	/// <summary>
	/// Personalities are tested in order, and the first match returns. Any personality not listed
	/// (for example Lazy) falls through to the shared logic at the bottom.
	/// </summary>
	private EnemyMovement GetMovement()
	{
		if(enemyBaseScript.Personality == EnemyPersonality.DoNothing) 					// Just turns, doesn't move.
		{
			return EnemyMovement.DoNothing;
		}
		if(enemyBaseScript.Personality == EnemyPersonality.TurnLeft) 					// Goes forward until it hits a wall, then turns left until it runs into clear path, then goes forward until it hits another wall.
		{
			return EnemyMovement.TurnLeft;
		}
		else if(enemyBaseScript.Personality == EnemyPersonality.WatchPlayer) 				// If it can see the player, keeps its distance, otherwise goes to where it last saw him or moves randomly.
		{
			if(CanSeePlayer()) 										// Keep away from player
			{
				return EnemyMovement.KeepMaxDistance;
			}
			// A last known position of Vector2.zero is treated as no sighting recorded.
			if(movement.LastKnownPosition() != Vector2.zero) 						// Go to the last known position of the player
			{
				return EnemyMovement.CellCloser;
			}
			else 
			{
				return EnemyMovement.Random;
			}
		}
		else if(enemyBaseScript.Personality == EnemyPersonality.Stationary) 				// Just sits there.
		{
			return EnemyMovement.Stationary;
		}
		else if(enemyBaseScript.Personality == EnemyPersonality.Coward) 				// Will run from the player until if finds just enough distance between the player to restart moving randomly.
		{
			if(CanSeePlayer()) 										// Run away from player
			{
				return EnemyMovement.RunFromPlayer;
			}
			else 
			{
				// Integer Random.Range excludes its upper bound, so 0 comes up 1 time in 6. The
				// currentMovement check stops back-to-back waits.
				if(UnityEngine.Random.Range(0,6) == 0 && currentMovement != EnemyMovement.Wait) 		
				{
					return EnemyMovement.Wait;
				}
				return EnemyMovement.Random;
			}
		}
		else if(enemyBaseScript.Personality == EnemyPersonality.IgnorePlayer)				// Doesn't really bother with the player, and will always just move randomly.
		{
			if(UnityEngine.Random.Range(0,6) == 0 && currentMovement != EnemyMovement.Wait) 
			{
				return EnemyMovement.Wait;						// Waits for a little while, then moves again.
			}
			return EnemyMovement.Random;
		}
		else if(enemyBaseScript.Personality == EnemyPersonality.Ram)					// Goes towards the player and runs into him.
		{
			if(CanSeePlayer()) 									
			{
				return EnemyMovement.RamPlayer;
			}
			if(movement.LastKnownPosition() != Vector2.zero) 					
			{
				return EnemyMovement.CellCloser;
			}
			else 
			{
				// A 1-in-10 chance, so a Ram enemy waits less often than Coward or IgnorePlayer
				// enemies.
				if(UnityEngine.Random.Range(0,10) == 0 && currentMovement != EnemyMovement.Wait) 
				{
					return EnemyMovement.Wait;
				}
				return EnemyMovement.Random;
			}
		}

		// Only personalities not matched by the branches above reach here.
		if(movement.LastKnownPosition() != Vector2.zero && !CanSeePlayer()) 					// Go to the last known position of the player
		{
			return EnemyMovement.CellCloser;
		}
		else 
		{
			// A 1-in-8 chance. Bosses and enemies that can see the player never take this wait.
			if(UnityEngine.Random.Range(0,8) == 0 && currentMovement != EnemyMovement.Wait && !CanSeePlayer() && !enemyBaseScript.IsBoss) 	// Every so often, wait a little while longer (unless the enemy can see the player).
			{
				return EnemyMovement.Wait;
			}								
			// The indices are the keys cached by the last GetStats call, not values computed now.
			return movementDatabase[(int)ep,(int)ph, (int)eh, (int)es, (int)ps, (int)ls];							// Otherwise, decide which way to go based on the database.
		}
	}
		
	/// <summary>
	/// The table is built only when the static field is still null. Every instance subscribes to
	/// ClonePlaced, so the owner must call OnDestroyed to unsubscribe.
	/// </summary>
	public MovementManager()
	{
		if(movementDatabase == null)
		{
			                                                                                                          //Player Health                       // Player can see me?              // Light is on
			movementDatabase = new EnemyMovement[9, 2, 2, 2, 2, 2];           // Enemy Health     //  Enemy can see player?       // Player is in my sight?

			// The first dimension has 9 personality slots, and each of the other five has 2
			// values, so each personality has 32 cells. Only the Lazy and Coward cells are
			// assigned here. Every other cell keeps EnemyMovement's default value.
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]        = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]       = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]      = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]     = EnemyMovement.KeepMinDistance;
			// For every Lazy and Coward cell where the enemy cannot see the player, the table
			// gives Random, whatever the other keys are.
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]  = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff] = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]         = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]        = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]       = EnemyMovement.KeepMaxDistance;
			// Example: high player health, low enemy health, seeing the player, unseen by the
			// player, lights off. This is the only low-enemy-health Lazy cell that stays close
			// (KeepMinDistance) instead of backing off.
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]      = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]  = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]         = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]        = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]       = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]      = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]  = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]          = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]         = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]        = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]       = EnemyMovement.KeepMaxDistance;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]      = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Lazy, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]   = EnemyMovement.Random;
			
			// Every Coward cell where the enemy sees the player is KeepMinDistance, except the two
			// assigned further down.
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]        = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]       = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]      = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]     = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]  = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff] = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]         = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]        = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]       = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]      = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.HighPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]  = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]         = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]        = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]       = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]      = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]   = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.HighEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]  = EnemyMovement.Random;
			
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]          = EnemyMovement.KeepMinDistance;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]         = EnemyMovement.KeepMinDistance;
			// With both healths low and the player not looking, a Coward that sees the player
			// rams, whether the lights are on or off.
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]        = EnemyMovement.RamPlayer;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.SeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]       = EnemyMovement.RamPlayer;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOn]      = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerIsSeeingMe, (int)LightState.LightsOff]     = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOn]    = EnemyMovement.Random;
			movementDatabase[(int)EnemyPersonality.Coward, (int)PlayerHealth.LowPlayerHealth, (int)EnemyHealth.LowEnemyHealth, (int)EnemySight.DontSeePlayer, (int)PlayerSight.PlayerDoesNotSeeMe, (int)LightState.LightsOff]   = EnemyMovement.Random;
		}
		
		// Every instance subscribes to this event, including instances created after the table
		// already exists.
		EventManager.Instance.ClonePlaced += new EventHandler<EventArgs>(Instance_ClonePlaced);
	}
	
	/// <summary>
	/// Removing with a new delegate works, because C# delegate equality compares the target and the
	/// method.
	/// </summary>
	public void OnDestroyed()
	{
		EventManager.Instance.ClonePlaced -= new EventHandler<EventArgs>(Instance_ClonePlaced);
	}
	
	/// <summary>
	/// The order matters. SetupNextMovement needs enemyBaseScript. The Stationary movement is
	/// created first so that movement is non-null when UpdateState runs, since UpdateState returns
	/// early on null. The rigid body is fetched before UpdateState. GetStats has not yet run, so
	/// the table keys still hold their defaults here.
	/// </summary>
	public void Initialize(EnemyBaseScript ebs)
	{
		enemyBaseScript = ebs;
		enemyHealthScript = enemyBaseScript.gameObject.GetComponent<EnemyHealthScript>();
		SetupNextMovement(EnemyMovement.Stationary);
		enemyRigidBody = enemyBaseScript.gameObject.GetComponent<Rigidbody2D>();
		UpdateState();
	}

	// If the enemy gets hit or something, then update the state of the enemy
	public void UpdateState()
	{
		if(movement == null) 
		{
			return;
		}
		// GetMovement itself reads movement for LastKnownPosition and CanSeePlayer, so it needs
		// the old movement to still be in place.
		EnemyMovement nextMovement = GetMovement();
		
		SetupNextMovement(nextMovement);
		
		// Setting the timer to MaxValue switches off the timer path. Only RanIntoSomething
		// (AnotherEnemy) sets a finite delay again.
		timeToNextChange = Single.MaxValue;
	}
	
	// Create the next enemy object with the last enemy objects' stats, and use this to update the state of the current enemy
	private void SetupNextMovement(EnemyMovement m)
	{
		// A bitmask with one bit for the PlayerClone layer and one for the Wall layer, so the
		// linecast below stops at whichever of the two it meets first.
		int originalLayerMask = 1 << LayerMask.NameToLayer("PlayerClone") | 1 << LayerMask.NameToLayer("Wall");
		GameObject playerLocation = PlayerManager.Instance.PlayerInstance;
		
		if(clone != null)
		{
			RaycastHit2D hit = Physics2D.Linecast(enemyBaseScript.gameObject.transform.position, clone.transform.position,originalLayerMask);
			// If a wall lies between the enemy and the clone, the wall is hit first and the player
			// stays the target.
			if (hit.collider != null && hit.collider.gameObject.CompareTag("PlayerClone")) 
			{
		    	playerLocation = clone;	
			}
		}
	
		// A target enemy wins over both the player and the clone.
		if(targetEnemy != null)
		{
			playerLocation = targetEnemy;	
				
		}
	

		// The previous movement is passed to TransferState. It is null on the first call, from
		// Initialize.
		BaseMovement nextMovement = BaseMovement.CreateMovement(playerLocation, enemyBaseScript.playerScript, enemyBaseScript.gameObject, m) as BaseMovement;
		nextMovement.TransferState(movement as BaseMovement);
		movement = nextMovement;
		// currentMovement is read back from the new object rather than copied from m.
		currentMovement = movement.MovementType();
	}
	

	public void Update()
	{
		// Once UpdateState has run, the timer sits near MaxValue, so this only expires after
		// RanIntoSomething sets a short delay.
		timeToNextChange -= Time.deltaTime;
		// Short-circuit evaluation means GetStats is skipped on a frame where the timer has
		// already run out. GetMovement then uses the keys cached on an earlier frame.
		if(timeToNextChange <= 0 || GetStats() || clonePlaced)
		{
			// The flag is cleared before re-evaluating, so one placed clone causes exactly one
			// re-evaluation.
			clonePlaced = false;
			UpdateState();	
		}
		
		/////// ENEMY CODE //////////
		
		
		if(enemyBaseScript.DoNotLookAtPlayer == false)
		{
			movement.Look(HealerOrShield);
		}
		
		if(StayStill == false)
		{
			// Move returning false means the movement has finished, so a new one is picked at once
			// in the same frame.
			if(movement.Move() == false)
			{
				UpdateState();
			}
		}
		
		if(enemyRigidBody != null)
		{		
			// eulerAngles.z lies in [0, 360). Example: 300 gives right, and both 350 and 20 fall
			// into the final branch and give up.
			float zAngle = enemyRigidBody.transform.localRotation.eulerAngles.z;
			if(zAngle >= 225.0f && zAngle < 315.0f) // Facing Right
			{
				directionEnemyIsFacing = Vector2.right;
			}
			else if(zAngle >= 135.0f && zAngle < 225.0f) //Facing down
			{
				directionEnemyIsFacing = Vector2.down;
			}
			else if(zAngle >= 45.0f && zAngle < 135.0f) //Facing left
			{
				directionEnemyIsFacing = Vector2.left;
			}
			else //Facing up
			{	
				directionEnemyIsFacing = Vector2.up;
			}
			
			movement.SetFacingDirection(directionEnemyIsFacing);
			
			// Enemies facing the player with their barrel get an extra push towards where they are facing.
			
			float angleToPlayer = (movement.AngleToPlayer() + 360) % 360;
			// DeltaAngle takes the wrap into account. Example: zAngle 355 and angleToPlayer 5 give
			// 10 degrees, which counts as facing the player.
			enemyBaseScript.isFacingPlayer = Mathf.Abs(Mathf.DeltaAngle(zAngle, angleToPlayer)) < 20;
			if(enemyBaseScript.isFacingBarrel && enemyBaseScript.isFacingPlayer) 
			{
				// The extra push acts along transform.right, at half of the current movement's
				// speed.
				enemyRigidBody.AddForce(enemyRigidBody.gameObject.transform.right * ActualSpeed() * 0.5f);
			}
		}
	}
				
	public void RanIntoSomething(RanIntoObject rio)
	{
		// Stationary enemies ignore every collision.
		if(currentMovement == EnemyMovement.Stationary) { return; }
		
		switch(rio)
		{
			case RanIntoObject.Wall: // Picks a new movement and pushes the enemy away from the wall it hit, to get the enemy unstuck.
				
				// A Coward always backs away from a wall, whatever its other state.
				if(enemyBaseScript.Personality == EnemyPersonality.Coward)
				{
					SetupNextMovement(EnemyMovement.CellFarther);
				}
				else
				{
					// A non-boss with no recorded sighting, or one already heading to that
					// sighting, wanders instead. Bosses always head back toward the last sighting.
					if((movement.LastKnownPosition() == Vector2.zero || movement.MovementType() == EnemyMovement.CellCloser) && enemyBaseScript.IsBoss == false) // Go to a random location
					{
						SetupNextMovement(EnemyMovement.Random);
					}
					else  // Go towards where the player was last seen  
					{
						SetupNextMovement(EnemyMovement.CellCloser);
					}
				}

				
				// Each hit flag adds its own force, so hitting a corner applies two pushes at
				// once.
				if(enemyBaseScript.hitTop) 
				{
					enemyRigidBody.AddForce(Vector3.up*10000);		
				}
				if(enemyBaseScript.hitBottom) 
				{
					enemyRigidBody.AddForce(-Vector3.up*10000);					
				}
				if(enemyBaseScript.hitLeft) 
				{
					enemyRigidBody.AddForce(-Vector3.right*10000);		
				}
				if(enemyBaseScript.hitRight) 
				{
					enemyRigidBody.AddForce(Vector3.right*10000);							
				}

				break;
			case RanIntoObject.Player:
				break;
			case RanIntoObject.AnotherEnemy: // Bumps into the bottom of the enemy to get it unstuck.
				
				// Pushes the enemy backward along its own up axis.
				if(enemyRigidBody != null)
				{
    				enemyRigidBody.AddForce(-enemyRigidBody.gameObject.transform.up*10000);					
				}
				// The 2-second timer makes Update re-pick a movement after the random detour.
				if(CanSeePlayer() == false)
				{
					SetupNextMovement(EnemyMovement.Random);
					timeToNextChange = 2.0f;	
				}
					
				break;
			case RanIntoObject.Thing:
				break;
		}
	}
	
	////// HELPER CODE 	///// 
	
	public Vector2 GetCell()
    {
		return movement.GetCell();
	}

	/// <summary>
	/// Rebuilds all six table keys from live game state. It returns true when any key differs from
	/// the cached value, then stores the new values. With no health script it does nothing and
	/// returns false, so stats never trigger a re-evaluation for that enemy.
	/// </summary>
	private bool GetStats()
	{
		bool reEval = false;
		if(enemyHealthScript != null)
		{
			EnemyPersonality ep_p = EnemyPersonality.Stationary;
			PlayerHealth ph_p = PlayerHealth.HighPlayerHealth;
			EnemyHealth eh_p = EnemyHealth.HighEnemyHealth;
			EnemySight es_p = EnemySight.DontSeePlayer;
			PlayerSight ps_p = PlayerSight.PlayerDoesNotSeeMe;
			LightState ls_p = LightState.LightsOn;
			
			ep_p = enemyBaseScript.Personality;
			ph_p = (PlayerManager.Instance.Health/PlayerManager.Instance.MaxHealth < 0.50f) ? PlayerHealth.LowPlayerHealth : PlayerHealth.HighPlayerHealth;
			// Example: a health percentage of 0.3 is below 0.5, so this gives LowEnemyHealth.
			eh_p = (enemyHealthScript.HealthPercentage() < 0.50f) ? EnemyHealth.LowEnemyHealth : EnemyHealth.HighEnemyHealth;
			es_p = (CanSeePlayer() == true) ? EnemySight.SeePlayer : EnemySight.DontSeePlayer;
			// inPlayerSight is set from outside through InPlayerSight.
			ps_p = (inPlayerSight == true) ? PlayerSight.PlayerIsSeeingMe: PlayerSight.PlayerDoesNotSeeMe;
			ls_p = (LevelManager.Instance.CurrentStats.LightsOn == true) ? LightState.LightsOn : LightState.LightsOff;
			
			if( ep_p != ep || ph_p != ph || eh_p != eh || es_p != es || ps_p != ps || ls_p != ls )
			{
				reEval = true;
			}
			
			ep = ep_p;
			ph = ph_p;
			eh = eh_p;
			es = es_p;
			ps = ps_p;
			ls = ls_p;
		}
		return reEval;
	}
	
	/// <summary>
	/// Runs for every subscribed manager. Each one finds the same tagged object and re-evaluates on
	/// its next Update.
	/// </summary>
	void Instance_ClonePlaced (object sender, EventArgs e)
	{
		clonePlaced = true;
		clone = GameObject.FindGameObjectWithTag("PlayerClone");
	}
	
	/// <summary>
	/// Only the current movement receives the new speed. The value is also kept in speed.
	/// </summary>
	public void SetSpeed(float s)
	{
		speed = s;
		if(movement != null)
		{
			movement.SetSpeed(speed);
		}
	}
	
	public void WasHit()
	{
		if(movement != null)
		{
			movement.WasHit();
		}
	}
	
	/// <summary>
	/// Requires movement to be non-null, which only holds after Initialize.
	/// </summary>
	public bool CanSeePlayer() 
	{
		return movement.CanSeePlayer();
	}
	
	private EnemySight es = EnemySight.DontSeePlayer;
	private PlayerSight ps = PlayerSight.PlayerDoesNotSeeMe;
	
	private bool inPlayerSight = false;
	/// <summary>
	/// Starts at 0, but Initialize's UpdateState replaces it with MaxValue before the first Update.
	/// </summary>
	private float timeToNextChange = 0.0f;
	private float speed = 0;
	
	private Rigidbody2D enemyRigidBody;
	private EnemyBaseScript enemyBaseScript;
	private EnemyHealthScript enemyHealthScript;
	
	/// <summary>
	/// The keys cached by GetStats and used to index the table in GetMovement.
	/// </summary>
	private EnemyPersonality ep;
	private PlayerHealth ph;
	private EnemyHealth eh;
	private LightState ls;
	
	
	public void InPlayerSight(bool inSight) { inPlayerSight = inSight; }
	/// <summary>
	/// Returns 0 when no movement exists yet.
	/// </summary>
	public float ActualSpeed() 
	{
		if(movement != null)
		{
			return movement.ActualSpeed();
		}
		return 0.0f;
	}
}
