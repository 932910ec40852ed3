/*
 * Holds prefab and effect references assigned in the inspector, with no logic of its own.
 * PlayerHealthScript reads this component from its PlayerHelperPrefab and uses ScortchPrefab,
 * ExplosionPrefab and CorePrefab when the player dies. Any field left unassigned stays null.
 */
using UnityEngine;

public class PlayerHelperScript : MonoBehaviour 
{
	/// <summary>
	/// The Light, Medium and Heavy groups each list the same fourteen kinds in the same order, so a
	/// new kind has to be added to all three.
	/// </summary>
	public GameObject LightBasicPrefab; 
	public GameObject LightSmartPrefab;
	public GameObject LightShieldedPrefab;
	public GameObject LightGrenadePrefab;
	public GameObject LightPlasmaPrefab;
	public GameObject LightFirePrefab;
	public GameObject LightSlugPrefab;
	public GameObject LightScatterPrefab;
	public GameObject LightLightningPrefab;
	public GameObject LightShotgunPrefab;
	public GameObject LightStickyGrenadePrefab;
	public GameObject LightUraniumPrefab;
	public GameObject LightScatterPelletPrefab;
	public GameObject LightShotgunPelletPrefab;
	
	public GameObject MediumBasicPrefab;
	public GameObject MediumSmartPrefab;
	public GameObject MediumShieldedPrefab;
	public GameObject MediumGrenadePrefab;
	public GameObject MediumPlasmaPrefab;
	public GameObject MediumFirePrefab;
	public GameObject MediumSlugPrefab; 
	public GameObject MediumScatterPrefab; 
	public GameObject MediumLightningPrefab;
	public GameObject MediumShotgunPrefab;
	public GameObject MediumStickyGrenadePrefab;
	public GameObject MediumUraniumPrefab;
	public GameObject MediumScatterPelletPrefab; 
	public GameObject MediumShotgunPelletPrefab; 
	
	public GameObject HeavyBasicPrefab; 
	public GameObject HeavySmartPrefab;
	public GameObject HeavyShieldedPrefab;
	public GameObject HeavyGrenadePrefab; 
	public GameObject HeavyPlasmaPrefab; 
	public GameObject HeavyFirePrefab; 
	public GameObject HeavySlugPrefab; 
	public GameObject HeavyScatterPrefab; 
	public GameObject HeavyLightningPrefab;
	public GameObject HeavyShotgunPrefab;
	public GameObject HeavyStickyGrenadePrefab;
	public GameObject HeavyUraniumPrefab;
	public GameObject HeavyScatterPelletPrefab; 
	public GameObject HeavyShotgunPelletPrefab; 
	
	public GameObject MultiPrefab;
	
	public GameObject ShellPrefab;

	/// <summary>
	/// Die places both prefabs at the player's position. The scorch gets a random rotation between
	/// -180 and 180 degrees, and the explosion is not rotated.
	/// </summary>
	public GameObject ExplosionPrefab;
	public GameObject ScortchPrefab;
	public GameObject TracerPrefab;
	
	public GameObject BombPrefab;
	public GameObject ProximityBombPrefab;
	public GameObject MissilePrefab;
	
	public GameObject ClonePrefab;
	public GameObject BubblePrefab;
	public GameObject AmmoChestPrefab;
	
	public ParticleSystem ImpactParticles;
	public GameObject scatterExplosion;
	
	public GameObject SplashRing;

	public GameObject BurningShipPrefab;
	public GameObject ShieldPrefab;
	
	/// <summary>
	/// Die spawns this at 0.4 by 0.5 scale, outside Arena and only when the player holds the core.
	/// </summary>
	public GameObject CorePrefab;

	public GameObject RetcileAwardPrefab;
	public GameObject AvatarAwardPrefab;
	public GameObject AmmoAwardPrefab;
	public GameObject ShipAwardPrefab;
	public GameObject LevelAwardPrefab;
	public GameObject UpgradeAwardPrefab;
	public GameObject RecordAwardPrefab;
}
