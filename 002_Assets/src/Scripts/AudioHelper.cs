/*
 * Holds a flat set of AudioClip references on one Unity component and has no logic of its own.
 * Unity serializes each public field, so clips assigned in the Inspector replace the null
 * initializers when the component loads, and any slot left empty stays null.
 */
using UnityEngine;

/// <summary>
/// It derives from MonoBehaviour, so it exists only when attached to a GameObject. The clips are
/// instance fields, not static ones, so reading them needs a reference to that component instance.
/// </summary>
public class AudioHelper : MonoBehaviour 
{
	/// <summary>
	/// The explicit null initializers match the default for reference fields. Unity stores
	/// Inspector assignments by field name, so renaming any field here drops its saved clip and
	/// leaves that slot null.
	/// </summary>
	public AudioClip EnemyMediumFireSound = null;
	public AudioClip EnemyHeavyFireSound = null;
	public AudioClip LightFireSound = null;
	public AudioClip ExplodeSound = null;
	public AudioClip UnlockDoorSound = null;
	public AudioClip PickupSound = null;
	public AudioClip EnemyCollisionSound = null;
	public AudioClip HitbyAmmoSound = null;
	public AudioClip FireCrackleSound = null;
	public AudioClip TeleportIn = null;
	public AudioClip TelePortOut = null;
	public AudioClip DeniedSwitch = null;
	public AudioClip CantFire = null;
	public AudioClip GoInvisible = null;
	public AudioClip ShieldActive = null;
	public AudioClip GoNormal = null;
	public AudioClip RunAway = null;
	public AudioClip Negative = null;
	public AudioClip Door = null;
	public AudioClip Talk1 = null;
	public AudioClip Talk2 = null;
	public AudioClip ButtonClick = null;
	public AudioClip LightsOut = null;
	public AudioClip SimpleZap = null;
	public AudioClip LargeZap = null;
	public AudioClip DropBomb = null;
	public AudioClip FireMissile = null;
	public AudioClip ButtonEnter = null;
	public AudioClip ButtonExit = null;
	public AudioClip ItemDrop = null;
	public AudioClip ToggleSwitch = null;
	public AudioClip PlayerHitWall = null;
	public AudioClip WallDoorsClose = null;

	public AudioClip SmallEnemyExplodeSound = null;
	public AudioClip MediumEnemyExplodeSound = null;
	public AudioClip HeavyEnemyExplodeSound = null;

	public AudioClip CrateExplosion = null;

	//Player attack sounds
	public AudioClip PlayerFireBasic = null;
	/// <summary>
	/// The Inspector lists fields in the order they are declared, so moving or grouping lines
	/// changes only how the clips appear there, not which clip each field holds.
	/// </summary>
	public AudioClip PlayerFireCluster = null;
	public AudioClip PlayerFireFire = null;
	public AudioClip PlayerFireGrenade = null;
	public AudioClip PlayerFireLightning = null;
	public AudioClip PlayerFirePlasma = null;
	public AudioClip PlayerFireShielded = null;
	public AudioClip PlayerFireShotgun = null;
	public AudioClip PlayerFireSlug = null;
	public AudioClip PlayerFireSmart = null;
	public AudioClip PlayerFireUranium = null;
	public AudioClip PlayerStun = null;
	//End player attack sounds

	public AudioClip MinAttribute = null;
	public AudioClip MaxAttribute = null;
	public AudioClip EnemiesCleared = null;
	public AudioClip Creepy1 = null;
	public AudioClip Creepy2 = null;
	public AudioClip BubbleShot = null;
	public AudioClip DropClone = null;
	public AudioClip EngineNoise = null;
	public AudioClip MovingDoor = null;
	public AudioClip ConsoleClose = null;
	public AudioClip CrateHit = null;
	public AudioClip RadiationLeak = null;
	public AudioClip LowHealth = null;
	public AudioClip LowAmmo = null;
	public AudioClip NoAmmo = null;
	public AudioClip RadiationHigh = null;
	public AudioClip LevelCleared = null;
	public AudioClip AigcStart = null;
	public AudioClip AigcEnd = null;
	public AudioClip MenuCell = null;
	public AudioClip ValueChange = null;
	public AudioClip DropCore = null;
	public AudioClip BFLCharge = null;
	public AudioClip BFLFire = null;
	public AudioClip AntiRad = null;
	/// <summary>
	/// Award1 to Award3 are three separate fields rather than an array, so any code that selects
	/// one by number has to map that number to a field itself.
	/// </summary>
	public AudioClip Award1= null;
	public AudioClip Award2= null;
	public AudioClip Award3= null;
	public AudioClip LightningWallOn= null;
	public AudioClip SecretDoorRevealed= null;
	public AudioClip DroneFoundPlayer = null;
	public AudioClip EnterRadiationRing = null;
	public AudioClip ExtraLife = null;
	public AudioClip DroppingCore = null;
}
