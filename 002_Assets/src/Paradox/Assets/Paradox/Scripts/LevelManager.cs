/*
 * Holds run-wide and per-level game state behind a lazily created singleton: a table of eleven
 * LevelSettings, the current theme, a twelve-slot ring of console messages, per-colour barrel
 * slots, the enemy prefabs picked for the run and a LevelStats record. Initialize needs
 * PlayerManager's mode and current level to be set already. ClearEnemies must run before
 * SelectEnemiesForRun, because the pools start null. ResetForLevel rerolls the theme and empties
 * the barrel slots when moving between levels. The light toggles switch a night-vision camera
 * filter and record the result in CurrentStats.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

using UnityEngine;

/// <summary>
/// Per-level counters and flags. Its two lists stay null until Reset first runs.
/// </summary>
class LevelStats
{
	public bool									LightsOn = true;
	public bool									ScrubbersOn = true;

	public int									BulletsFired = 0;
	public int									BulletsHit = 0;
	public int									EnemiesKilled = 0;
	public int									EnemiesCreated = 0;
	public int									BossesRemaining = 0;
	public EnemyFireType						KilledByFireType;
	public float								StartTime = 0;
	public float								EndTime = 0;
	public List<GameObject>						LastHitEnemies;
	public List<GameObject>						CurrentLivingEnemies;

	/// <summary>
	/// Reset leaves KilledByFireType as it was, so that field keeps the previous level's value
	/// until assigned again.
	/// </summary>
	public void Reset()
	{
		LightsOn = true;
		ScrubbersOn = true;

		BulletsFired = 0;
		BulletsHit = 0;
		EnemiesKilled = 0;
		EnemiesCreated = 0;
		BossesRemaining = 0;
		StartTime = 0f;
		EndTime = 0f;
		// Reset allocates fresh lists instead of clearing the old ones, so code still holding the
		// old lists keeps their contents. 128 is only the starting capacity.
		LastHitEnemies = new List<GameObject> (128);
		CurrentLivingEnemies = new List<GameObject> (128);
	}
}

class LevelManager
{
	#region SingletonStuff

	private static LevelManager instance = null;

	/// <summary>
	/// List position is the level index that Initialize and ResetForLevel use. The tutorial entry
	/// takes Level[0], and each block headed "Index n" lands at Level[n + 1], eleven entries in
	/// all. Fields a block leaves unset keep the LevelSettings defaults, so the tutorial entry has
	/// zero damage, drops and crates.
	/// </summary>
	private LevelManager()
	{
		LevelSettings ls;

		/////////////////////////////////////////////////////////////////////////////
		// Tutorial Index 0
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();
		ls.PossibleThemes.Add(LevelTheme.Electrical2);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 0
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();
		
		ls.MinNoiseDivisor	= 1;
		ls.MaxNoiseDivisor	= 2;
		ls.RoomSize			= 6;
		
		ls.Room1Damage			= 0;
		ls.Room2Damage			= 12;
		ls.Room3Damage			= 14;
		ls.Room4Damage			= 16;
		
		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 1;
		ls.MaxFireTypeDrop		= 1;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;
		
		ls.MinCrates			= 16;
		ls.MaxCrates			= 18;
		
		ls.PossibleThemes.Add(LevelTheme.EngineeringBrown);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 1
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();
		
		ls.MinNoiseDivisor	= 1;
		ls.MaxNoiseDivisor	= 2;
		ls.RoomSize			= 6;
		
		ls.Room1Damage			= 0;
		ls.Room2Damage			= 14;
		ls.Room3Damage			= 16;
		ls.Room4Damage			= 18;
		
		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 2;
		ls.MaxFireTypeDrop		= 2;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;
		
		ls.MinCrates			= 16;
		ls.MaxCrates			= 18;
		
		ls.PossibleThemes.Add(LevelTheme.EngineeringPurple);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 2
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();
		
		ls.MinNoiseDivisor	= 1;
		ls.MaxNoiseDivisor	= 2;
		ls.RoomSize			= 6;
		
		// This entry sets no room damage, so all four damage values stay at 0.
		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 2;
		ls.MaxFireTypeDrop		= 2;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;
		
		ls.MinCrates			= 16;
		ls.MaxCrates			= 18;
		
		ls.PossibleThemes.Add(LevelTheme.EngineeringRed);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 3
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 4;
		ls.MaxNoiseDivisor		= 6;
		ls.RoomSize				= 7;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 4;
		ls.MaxFireTypeDrop		= 4;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 20;
		ls.MaxCrates			= 22;

		ls.PossibleThemes.Add(LevelTheme.Electrical);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 4
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 4;
		ls.MaxNoiseDivisor		= 6;
		ls.RoomSize				= 7;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 4;
		ls.MaxFireTypeDrop		= 4;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 20;
		ls.MaxCrates			= 22;

		ls.PossibleThemes.Add(LevelTheme.Electrical2);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 5
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 4;
		ls.MaxNoiseDivisor		= 6;
		ls.RoomSize				= 7;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 4;
		ls.MaxFireTypeDrop		= 4;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 20;
		ls.MaxCrates			= 22;

		ls.PossibleThemes.Add(LevelTheme.Electrical3);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 6
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 2;
		ls.MaxNoiseDivisor		= 7;
		ls.RoomSize				= 8;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 5;
		ls.MaxFireTypeDrop		= 5;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 28;
		ls.MaxCrates			= 30;

		ls.PossibleThemes.Add(LevelTheme.Tunnels);
		Level.Add(ls);

		/////////////////////////////////////////////////////////////////////////////
		// Index 7
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 2;
		ls.MaxNoiseDivisor		= 7;
		ls.RoomSize				= 8;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 5;
		ls.MaxFireTypeDrop		= 5;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 28;
		ls.MaxCrates			= 30;

		ls.PossibleThemes.Add(LevelTheme.Tunnels2);
		Level.Add(ls);
		
		/////////////////////////////////////////////////////////////////////////////
		// Index 8
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		ls.MinNoiseDivisor		= 2;
		ls.MaxNoiseDivisor		= 7;
		ls.RoomSize				= 8;

		ls.MinFireRateDrop		= 1;
		ls.MaxFireRateDrop		= 1;
		ls.MinFireTypeDrop		= 5;
		ls.MaxFireTypeDrop		= 5;
		ls.MinFireStrengthDrop	= 1;
		ls.MaxFireStrengthDrop	= 1;

		ls.MinCrates			= 28;
		ls.MaxCrates			= 30;

		ls.PossibleThemes.Add(LevelTheme.TunnelsMagnets);
		Level.Add(ls);
		
		/////////////////////////////////////////////////////////////////////////////
		// Index 9
		/////////////////////////////////////////////////////////////////////////////
		ls = new LevelSettings();

		// No noise divisors or room size are set here, so Level[10] uses the defaults 1, 2 and 6.
		// It is the only entry with fire rate and strength drops above 1.
		ls.MinFireRateDrop		= 3;
		ls.MaxFireRateDrop		= 3;
		ls.MinFireTypeDrop		= 7;
		ls.MaxFireTypeDrop		= 7;
		ls.MinFireStrengthDrop	= 2;
		ls.MaxFireStrengthDrop	= 2;

		ls.MinCrates			= 18;
		ls.MaxCrates			= 20;

		ls.PossibleThemes.Add(LevelTheme.HangerBay);
		Level.Add(ls);
		
	}

	/// <summary>
	/// Created on first access, which also builds the level table; later calls return the same
	/// object.
	/// </summary>
	public static LevelManager Instance
	{
		get
		{
			if (instance == null) {
				instance = new LevelManager();
			}
						
			return instance;
		}
	}

	#endregion
	#region ConsoleInfo

	public const int InfoSize = 12;

	public struct InfoData
	{
		public string				text;
		public string				color;
		public InfoType				type;
		public int					ColorMod;
	}

	/// <summary>
	/// Writes the slot at InfoIdx and then advances it, so once the ring is full InfoIdx points at
	/// the oldest message. For example, after 12 calls InfoIdx is back to 0 and the 13th call
	/// overwrites the first message. InfoTextCount is not wrapped and counts every call.
	/// </summary>
	public void AddInfo(string s, InfoType t)
	{
		InfoTextCount++;
		InfoDataArray [InfoIdx].text = s;
		InfoDataArray[InfoIdx].type = t;
		
		// Only these four types set a colour; any other InfoType keeps the colour the slot last
		// held.
		switch(t)
		{
		case InfoType.General: InfoDataArray[InfoIdx].color = "white"; break;
		case InfoType.Pickup: InfoDataArray[InfoIdx].color = "yellow"; break;
		case InfoType.Kill: InfoDataArray[InfoIdx].color = "cyan"; break;
		case InfoType.Danger: InfoDataArray[InfoIdx].color = "red"; break;
		}

		InfoIdx++;

		if (InfoIdx == InfoSize)
			InfoIdx = 0;
	}

	/// <summary>
	/// Blanks every slot's text but keeps InfoIdx, InfoTextCount, colours and types, so the next
	/// AddInfo continues from the same ring position.
	/// </summary>
	public void ClearInfo()
	{
		for (int i = 0; i < InfoSize; i++) 
			InfoDataArray[i].text = string.Empty;

	}
	#endregion

	/// <summary>
	/// Stays -1 until Initialize sets it to 10. It is static, unlike the rest of this state.
	/// </summary>
	public static int		TotalLevels = -1;
	public int				InfoIdx = 0;
	public int				InfoTextCount = 0;

	public InfoData[]		InfoDataArray = new InfoData[InfoSize];

	public MapGenerator		CurrentMap;

	/// <summary>
	/// Both stay null until Initialize gives each one TotalLevels + 1 slots, one per Level entry.
	/// </summary>
	public List<int>		savedSeeds = null;
	public List<GameObject>[] savedStates = null;

	public LevelStats		CurrentStats = new LevelStats();

	public List<LevelSettings>				Level = new List<LevelSettings>(10);
	public LevelTheme						Theme;

	public List<GameObject>					LevelEnemies = new List<GameObject>(128);
	public CameraFadeBehavior				FadeBehavior;

	public List<GameObject>					RammerEnemyForRun = null;
	public List<GameObject>					RunnerEnemyForRun = null;
	public List<GameObject>					BlockerEnemyForRun = null;
	public List<GameObject>					ShieldEnemyForRun = null;
	public List<GameObject>					HealerEnemyForRun = null;
	public List<GameObject>					ShooterEnemyForRun = null;
	public List<GameObject>					PulserEnemyForRun = null;
	public List<GameObject>					BomberEnemyForRun = null;
	public List<GameObject>					DroneEnemyForRun = null;

	// Tracks where to put the barrel if destroyed.
	public const int			MaxBarrels	= 16;
	/// <summary>
	/// Three 16-slot arrays, each with its own cursor in RedIdx, YellowIdx and GreenIdx.
	/// ClearBarrels empties all slots and rewinds all three cursors together.
	/// </summary>
	public GameObject[]			RedBarrels = new GameObject[MaxBarrels];
	public GameObject[]			YellowBarrels = new GameObject[MaxBarrels];
	public GameObject[]			GreenBarrels = new GameObject[MaxBarrels];

	public int					RedIdx = 0;
	public int					YellowIdx = 0;
	public int					GreenIdx = 0;

	public bool					runHasPulsar = false;
	public bool					runHasShield = false;
	public bool					usedShortcut = false;

	/// <summary>
	/// Outside the tutorial, PlayerManager's CurrentLevel indexes Level directly, so it must lie
	/// between 0 and 10.
	/// </summary>
	public void Initialize()
	{
		runHasPulsar = false;
		runHasShield = false;

		// With TotalLevels at 10, each table gets 11 slots, matching the 11 entries the
		// constructor builds.
		TotalLevels = 10;
		savedSeeds = new List<int> (TotalLevels + 1);

		for (int i = 0; i < TotalLevels + 1; i++) {
			savedSeeds.Add (0);
		}

		savedStates = new List<GameObject>[TotalLevels + 1];

		for (int i = 0; i < TotalLevels + 1; i++) {
			savedStates[i] = new List<GameObject>();	
		}

		if(PlayerManager.Instance.Mode == GameMode.Tutorial) {
			// The tutorial takes its theme from Level[2], the entry built under "Index 1", whose
			// only theme is EngineeringPurple.
			Theme = GetRandomTheme(LevelManager.Instance.Level[2]);
		}
		else {
			Theme = GetRandomTheme(LevelManager.Instance.Level[PlayerManager.Instance.CurrentLevel]);
		}

		usedShortcut = false;
	}

	public void ClearBarrels()
	{
		RedIdx = 0;
		YellowIdx = 0;
		GreenIdx = 0;
		
		for (int i = 0; i < MaxBarrels; i++) {
			RedBarrels[i] = null;
			YellowBarrels[i] = null;
			GreenBarrels[i] = null;
		}
	}
	
	/// <summary>
	/// An out-of-range nextLevel returns at once and leaves the theme and barrels untouched. The
	/// theme reroll depends on PlayerManager's CurrentLevel being below the table size, while the
	/// entry used is nextLevel. ClearBarrels runs for every valid nextLevel.
	/// </summary>
	public void ResetForLevel(int nextLevel)
	{
		if (nextLevel < 0 || nextLevel >= LevelManager.Instance.Level.Count) 
			return;

		if (PlayerManager.Instance.CurrentLevel < LevelManager.Instance.Level.Count)
			Theme = GetRandomTheme(LevelManager.Instance.Level[nextLevel]);

		ClearBarrels ();
	}

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to Count
	/// - 1. With one theme, as every constructor entry has, the result is always that theme. An
	/// empty list makes the indexer throw.
	/// </summary>
	public LevelTheme GetRandomTheme(LevelSettings ls)
	{
		return ls.PossibleThemes[Random.Range (0, ls.PossibleThemes.Count)];
	}

	/// <summary>
	/// New empty pools also re-arm SelectEnemiesForRun. MaxBarrels serves here only as a capacity.
	/// </summary>
	public void ClearEnemies()
	{
		RammerEnemyForRun = new List<GameObject> (MaxBarrels);
		RunnerEnemyForRun = new List<GameObject> (MaxBarrels);
		BlockerEnemyForRun = new List<GameObject> (MaxBarrels);
		ShieldEnemyForRun = new List<GameObject> (MaxBarrels);
		HealerEnemyForRun = new List<GameObject> (MaxBarrels);
		ShooterEnemyForRun = new List<GameObject> (MaxBarrels);
		PulserEnemyForRun = new List<GameObject> (MaxBarrels);
		BomberEnemyForRun = new List<GameObject> (MaxBarrels);
		DroneEnemyForRun = new List<GameObject> (MaxBarrels);
	}

	/// <summary>
	/// A non-empty Rammer pool means selection already happened, so the picks persist across levels
	/// until ClearEnemies runs. Filtered pools use rejection sampling: the code draws a random
	/// prefab and keeps it only if its Strength matches and the pool does not already hold it,
	/// repeating until the count is met. Each loop therefore needs enough distinct matching prefabs
	/// in lis, or it never ends.
	/// </summary>
	public void SelectEnemiesForRun(LevelInstantiateScript lis)
	{
		if (RammerEnemyForRun.Count > 0)
						return;

		int counter = 0;
		
		// Each strength pass appends to the same list, so the Rammer pool ends as light, light,
		// medium, medium, heavy, heavy.
		while (counter < 2)
		{
			GameObject go = lis.RammerEnemy[Random.Range(0, lis.RammerEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Light && !RammerEnemyForRun.Contains(go))
			{
				RammerEnemyForRun.Add(go);
				counter++;
			}	
		}

		counter = 0;
		
		while (counter < 2)
		{
			GameObject go = lis.RammerEnemy[Random.Range(0, lis.RammerEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Medium && !RammerEnemyForRun.Contains(go))
			{
				RammerEnemyForRun.Add(go);
				counter++;
			}	
		}

		counter = 0;	
		
		while (counter < 2)
		{
			GameObject go = lis.RammerEnemy[Random.Range(0, lis.RammerEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Heavy && !RammerEnemyForRun.Contains(go))
			{
				RammerEnemyForRun.Add(go);
				counter++;
			}	
		}

		// The Runner, Shield, Healer and Pulser pools copy every prefab from lis without a
		// strength filter.
		foreach(GameObject go in lis.RunnerEnemy)
		{
			RunnerEnemyForRun.Add(go);
		}

		counter = 0;

		while (counter < 1)
		{
			GameObject go = lis.BlockerEnemy[Random.Range(0, lis.BlockerEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Heavy && !BlockerEnemyForRun.Contains(go))
			{
				BlockerEnemyForRun.Add(go);
				counter++;
			}	
		}

		foreach(GameObject go in lis.ShieldEnemy)
		{
			ShieldEnemyForRun.Add(go);
		}

		foreach(GameObject go in lis.HealerEnemy)
		{
			HealerEnemyForRun.Add(go);
		}

		counter = 0;
		
		while (counter < 2)
		{
			GameObject go = lis.ShooterEnemy[Random.Range(0, lis.ShooterEnemy.Count)];
			// Only the shooter loops test go itself, so a null entry is redrawn instead of
			// reaching GetBaseScript.
			if (go && EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Light && !ShooterEnemyForRun.Contains(go))
			{
				ShooterEnemyForRun.Add(go);
				counter++;
			}	
		}
		
		counter = 0;
		
		while (counter < 2)
		{
			GameObject go = lis.ShooterEnemy[Random.Range(0, lis.ShooterEnemy.Count)];
			if (go && EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Medium && !ShooterEnemyForRun.Contains(go))
			{
				ShooterEnemyForRun.Add(go);
				counter++;
			}	
		}
		
		counter = 0;
		
		while (counter < 2)
		{
			GameObject go = lis.ShooterEnemy[Random.Range(0, lis.ShooterEnemy.Count)];
			if (go && EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Heavy && !ShooterEnemyForRun.Contains(go))
			{
				ShooterEnemyForRun.Add(go);
				counter++;
			}	
		}

		foreach(GameObject go in lis.PulserEnemy)
		{
			PulserEnemyForRun.Add(go);
		}

		// The Bomber pool gets one random prefab with no strength check.
		BomberEnemyForRun.Add (lis.BomberEnemy [Random.Range (0, lis.BomberEnemy.Count)]);

		counter = 0;
		
		while (counter < 1)
		{
			GameObject go = lis.DroneEnemy[Random.Range(0, lis.DroneEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Medium && !DroneEnemyForRun.Contains(go))
			{
				DroneEnemyForRun.Add(go);
				counter++;
			}	
		}
		
		counter = 0;
		
		while (counter < 1)
		{
			GameObject go = lis.DroneEnemy[Random.Range(0, lis.DroneEnemy.Count)];
			if (EnemyBaseScript.GetBaseScript(go).Strength == EnemyStrength.Heavy && !DroneEnemyForRun.Contains(go))
			{
				DroneEnemyForRun.Add(go);
				counter++;
			}	
		}
	}

	public void ToggleScrubbers()
	{
		CurrentStats.ScrubbersOn = !CurrentStats.ScrubbersOn;
	}

	/// <summary>
	/// Branches on the recorded flag, not on the filter's real state, so the two must stay in step.
	/// </summary>
	public void ToggleLights()
	{
		if (CurrentStats.LightsOn)
			TurnOffLights ();
		else
			TurnOnLights ();
	}

	/// <summary>
	/// "Lights on" means the night-vision filter on the object named Main Camera is off.
	/// GameObject.Find returns null when no active object has that name.
	/// </summary>
	public void TurnOnLights()
	{
		GameObject go = GameObject.Find ("Main Camera");
		go.GetComponent<CameraFilterPack_NightVisionFX> ().enabled = false;
		CurrentStats.LightsOn = true;
	}

	public void TurnOffLights()
	{
		GameObject go = GameObject.Find ("Main Camera");
		go.GetComponent<CameraFilterPack_NightVisionFX> ().enabled = true;
		CurrentStats.LightsOn = false;
	}
}
