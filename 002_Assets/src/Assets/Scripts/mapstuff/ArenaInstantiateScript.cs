/*
 * Runs an endless arena level. The first Update whose CreateMap call succeeds builds the map and
 * seeds four fixed spawn cells with phase-one enemies. After that, timers spawn an enemy every 1.5
 * s from the current phase's list, crates every 15 s and a barrel every 5 s. Enemy spawning pauses
 * while 30 or more created enemies are not yet killed. A spawn cell must be at least 20 units from
 * the player and free of enemies. Map generation and object creation come from LevelBase members.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ArenaInstantiateScript : LevelBase
{
	public List<Sprite> Floors;
	public List<Sprite> Walls;
	public List<GameObject> Phase1Enemies;
	public List<GameObject> Phase2Enemies;
	public List<GameObject> Phase3Enemies;
	public List<GameObject> Phase4Enemies;
	public List<GameObject> Phase5Enemies;
	public List<GameObject> Phase6Enemies;
	public UnityEngine.UI.Text LevelCompleteText;

	/// <summary>
	/// Map cells used as spawn points; (0,0) serves as the "no location" result, so none of these
	/// may be zero.
	/// </summary>
	private Vector2 location1 = new Vector2(5, 5);
	private Vector2 location2 = new Vector2(5, 13);
	private Vector2 location3 = new Vector2(13, 5);
	private Vector2 location4 = new Vector2(13, 13);
	private Vector3 worldLocation1;
	private Vector3 worldLocation2;
	private Vector3 worldLocation3;
	private Vector3 worldLocation4;
	/// <summary>
	/// The first timed enemy comes 1.5 s in; the crate and barrel timers start at 0 and fire on the
	/// first frame that reaches them.
	/// </summary>
	private double nextEnemy = NextEnemyTime;
	private double nextBarrel;
	private double nextCrate;
	private int currentPhase;
	private const double NextEnemyTime = 1.5;
	private const int EnemiesPerPhase = 24;
	private int enemyCountInPhase;

	public void Awake()
	{
		if(PlayerManager.Instance.ShipPrefab == null)
		{
			// Loads the title scene when no ship is chosen; the rest of Awake still runs.
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Title");
		}

		GameSettings.GeneratingMap = true;
		LevelManager.Instance.CurrentStats.Reset();
		LevelManager.Instance.CurrentMap = mapGenerator;
	}
	
	public void Start()
	{
		currentPhase = 1;
		
		ParticleManager.Instance().ShellPrefab = creationHelper.ShellPrefab;
		
		AudioManager.Instance.PlayMusic(Music.RandomLevel);
		AudioManager.Instance.Initialize(audioClips);
	}
	
	private void Update()
	{
		if (mapGenerated == false && mapFailed == false)
		{
			// CreateMap returns false only after 500 failed attempts, and it sets mapFailed so
			// generation is not retried.
			if(CreateMap() == false)
			{
				return;
			}

			LevelManager.Instance.CurrentStats.StartTime = Time.time;

			AddEnemyOfTypeAtLocation(Phase1Enemies[UnityEngine.Random.Range(0, Phase1Enemies.Count)], location1); 
			AddEnemyOfTypeAtLocation(Phase1Enemies[UnityEngine.Random.Range(0, Phase1Enemies.Count)], location2); 
			AddEnemyOfTypeAtLocation(Phase1Enemies[UnityEngine.Random.Range(0, Phase1Enemies.Count)], location3); 
			AddEnemyOfTypeAtLocation(Phase1Enemies[UnityEngine.Random.Range(0, Phase1Enemies.Count)], location4); 

			worldLocation1 = new Vector3(MapGenerator.MapUnitSize.x * location1.x, -MapGenerator.MapUnitSize.y * location1.y, 0);
			worldLocation2 = new Vector3(MapGenerator.MapUnitSize.x * location2.x, -MapGenerator.MapUnitSize.y * location2.y, 0);
			worldLocation3 = new Vector3(MapGenerator.MapUnitSize.x * location3.x, -MapGenerator.MapUnitSize.y * location3.y, 0);
			worldLocation4 = new Vector3(MapGenerator.MapUnitSize.x * location4.x, -MapGenerator.MapUnitSize.y * location4.y, 0);
		}

		ParticleManager.Instance().Update();
		nextEnemy -= Time.deltaTime;
		// A true return also covers the capped case, so capped ticks still reset the timer and
		// count toward the phase.
		if(nextEnemy <= 0 && PopulateEnemiesForPhase(currentPhase))
		{
			nextEnemy+= NextEnemyTime;
			enemyCountInPhase++;
			// Strictly greater than 24, so 25 counted ticks pass before the phase advances; it
			// stops at phase 6.
			if(enemyCountInPhase > EnemiesPerPhase && currentPhase < 6)
			{
				enemyCountInPhase = 0;
				currentPhase++;
			}
		}
		
		nextCrate -= Time.deltaTime;
		if(nextCrate <= 0)
		{
			nextCrate+= 15;
			PopulateCrates();
		}

		nextBarrel -= Time.deltaTime;

		if(nextBarrel <= 0)
		{
			nextBarrel += 5;
			// Green has a 1/3 chance, yellow 2/3 × 1/3 = 2/9, and red takes the remaining 4/9.
			if(UnityEngine.Random.Range(0, 3) == 2)
			{
				AddGreenBarrel();
			}
			else if(UnityEngine.Random.Range(0, 3) == 2)
			{
				AddYellowBarrel();
			}
			else
			{
				AddRedBarrel();
			}
		}
	}
	
	private bool CreateMap()
	{
		SetSeed();
		
		int numTries = 1;
		while(mapGenerator.GenerateArenaMap() == false)
		{
			numTries++;
			if(numTries > 500)
			{
				mapFailed = true;
				return false;
			}
		}
		
		// Settings are assigned after generation succeeds and before any floors, walls, barrels or
		// crates are created from them.
		mapGenerator.settings = new LevelSettings();
		mapGenerator.settings.MaxCrates = 4;
		mapGenerator.settings.MaxFireRateDrop = 4;
		mapGenerator.settings.MaxFireTypeDrop = 1;
		mapGenerator.settings.MaxFireStrengthDrop = 1;
		mapGenerator.settings.FloorPrefix = "Floor_";
		
		GenerateFloorGameObjects();
		GenerateWallGameObjects();
		GenerateEdgeGameObjects();
		AddRedBarrel();
		AddGreenBarrel();
		AddYellowBarrel();
		PopulateCrates();
		ConfigurePlayer();
		
		mapGenerated = true;
		GameSettings.GeneratingMap = false;
		return true;
	}
	
	private bool PopulateEnemiesForPhase(int phase)
	{
		// Cap: with 30 or more created minus killed, skip spawning but report success.
		if(LevelManager.Instance.CurrentStats.EnemiesCreated - LevelManager.Instance.CurrentStats.EnemiesKilled >= 30)
		{
			return true;
		}

		Vector2 location = GetLocation();
		if(location == Vector2.zero)
		{
			return false;
		}

		// Experience is granted before the spawn, which cannot fail once a nonzero location is
		// found.
		StatsManager.Instance.IncrementStat(StatType.Experience, 2);

		int enemyNumber = 0;
		// Selection reads the currentPhase field; the only caller passes that same value as phase.
		switch(currentPhase)
		{
		case 1:
			enemyNumber = UnityEngine.Random.Range(0, Phase1Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase1Enemies[enemyNumber], location);
		case 2:
			enemyNumber = UnityEngine.Random.Range(0, Phase2Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase2Enemies[enemyNumber], location);
		case 3:
			enemyNumber = UnityEngine.Random.Range(0, Phase3Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase3Enemies[enemyNumber], location);
		case 4:
			enemyNumber = UnityEngine.Random.Range(0, Phase4Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase4Enemies[enemyNumber], location);
		case 5:
			enemyNumber = UnityEngine.Random.Range(0, Phase5Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase5Enemies[enemyNumber], location);
		case 6:
			enemyNumber = UnityEngine.Random.Range(0, Phase6Enemies.Count);
			return AddEnemyOfTypeAtLocation(Phase6Enemies[enemyNumber], location);
		}
		
		// Phases outside 1 to 6 spawn nothing.
		return false;
	}
	
	private Vector2 GetLocation()
	{
		// location 0 is invalid
		if(PlayerManager.Instance.PlayerInstance == null)
		{
			return Vector2.zero;
		}

		int location = 0;
		float distanceFromPlayer = 0;
		
		Vector3 playerPos = PlayerManager.Instance.PlayerInstance.transform.position;
		
		// Each corner is taken with a 1/3 chance if it is farther than the best so far, so the
		// result is the farthest of the corners that passed their roll, or none.
		if((playerPos - worldLocation1).sqrMagnitude > distanceFromPlayer && UnityEngine.Random.Range(0, 3) == 0)
		{
			location = 1;
			distanceFromPlayer = (playerPos - worldLocation1).sqrMagnitude;
		}
		
		if((playerPos - worldLocation2).sqrMagnitude > distanceFromPlayer && UnityEngine.Random.Range(0, 3) == 0)
		{
			location = 2;
			distanceFromPlayer = (playerPos - worldLocation2).sqrMagnitude;
		}
		
		if((playerPos - worldLocation3).sqrMagnitude > distanceFromPlayer && UnityEngine.Random.Range(0, 3) == 0)
		{
			location = 3;
			distanceFromPlayer = (playerPos - worldLocation3).sqrMagnitude;
		}
		
		if((playerPos - worldLocation4).sqrMagnitude > distanceFromPlayer && UnityEngine.Random.Range(0, 3) == 0)
		{
			location = 4;
			distanceFromPlayer = (playerPos - worldLocation4).sqrMagnitude;
		}

		// Squared distance, so the chosen corner must be at least 20 units from the player; with
		// no corner chosen the distance stays 0 and this also yields 0.
		if(distanceFromPlayer < 20 * 20)
		{
			location = 0;
		}
		
		switch(location)
		{
		case 1:
			// Map is indexed [row, column], i.e. [y, x]; the cell must hold no enemies.
			if(mapGenerator.Map[(int)location1.y, (int)location1.x].EnemyCount == 0)
			{
				return location1;
			}
			break;
		case 2:
			if(mapGenerator.Map[(int)location2.y, (int)location2.x].EnemyCount == 0)
			{
				return location2;
			}
			break;
		case 3:
			if(mapGenerator.Map[(int)location3.y, (int)location3.x].EnemyCount == 0)
			{
				return location3;
			}
			break;
		case 4:
			if(mapGenerator.Map[(int)location4.y, (int)location4.x].EnemyCount == 0)
			{
				return location4;
			}
			break;
		}
		
		return Vector2.zero;
	}
	
	protected bool AddEnemyOfTypeAtLocation(GameObject enemy, Vector2 loc)
	{
		// Rejects the (0,0) "no location" value from GetLocation.
		if(loc == Vector2.zero)
		{
			return false;
		}

		Vector3 pos = Vector3.zero;
		pos.x = MapGenerator.MapUnitSize.x * loc.x;
		// Map rows grow downward, so world y is negated.
		pos.y = -MapGenerator.MapUnitSize.y * loc.y;
		GameObject newEnemy = Instantiate(enemy, pos, Quaternion.identity) as GameObject;
		newEnemy.name = "Enemy";
		
		// Feeds the alive-count cap checked in PopulateEnemiesForPhase.
		LevelManager.Instance.CurrentStats.EnemiesCreated++;

		return true;
	}
}
