/*
 * Plain data types used for level generation, with no behaviour of their own. LevelSettings holds
 * one level's tuning values and theme choices, MapCell holds the state of one grid cell, Settings
 * names grid characters, and RoomCreationInfo describes one room rectangle. Every value comes from
 * field initialisers or from callers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Fields without initialisers default to 0 or false. An entry that skips them, as the tutorial
/// entry in LevelManager does, gets zero damage, drops and crates.
/// </summary>
public class LevelSettings
{
	public int			MinNoiseDivisor = 1;
	public int			MaxNoiseDivisor = 2;
	public int			RoomSize = 6;
	public string		FloorPrefix = "Floor_";
	public string		WallPrefix = "Walls_";
	
	public int			Room1Damage;
	public int			Room2Damage;
	public int			Room3Damage;
	public int			Room4Damage;

	public int			MinFireRateDrop;
	public int			MaxFireRateDrop;
	public int			MinFireTypeDrop;
	public int			MaxFireTypeDrop;
	public int			MinFireStrengthDrop;
	public int			MaxFireStrengthDrop;

	public int			MinCrates;
	public int			MaxCrates;

	public bool			AllowFloorHoles;

	/// <summary>
	/// Starts empty; LevelManager.GetRandomTheme throws if nothing has been added.
	/// </summary>
	public List<LevelTheme> PossibleThemes = new List<LevelTheme> ();

	/// <summary>
	/// No LevelManager entry changes these four, so every level uses 6, 2, 2 and 4.
	/// </summary>
	public int			EdgeSize = 6;
	public int			RoomEdge = 2;
	public int			RoomGrid = 2;
	public int			RoomCount = 4;
}

public class MapCell
{
	public bool					CheckedForSolvable;
	public bool					CheckedDuringReachableTest;
	public bool					Reachable;
	public int					ReachCount;
	public bool					Used;
	public bool					UsedSwitch;
	public bool					WayPoint;
	public bool					TouchedFloor;
	public bool					CanBeHole;
	
	public bool					IsSwitch;
	public bool					IsMainExit;
	public bool					IsSecretExit;
	
	public char					Type;
	
	public int					FloorCount;
	public int					FloorLevel;
	public int					RoomNumber;
	public int					NumberOfWalls;

	/// <summary>
	/// Each cell starts two lists with capacity for 512 objects, so a large grid reserves that much
	/// per cell up front.
	/// </summary>
	public List<GameObject>		Edges = new List<GameObject>(512);
	public List<GameObject>		Parts = new List<GameObject>(512);

	public FloorType			floorType;
	public SpecialEdgeType		SpecialEdgeType;
	
	public FloorEdge			RightEdgeColor;
	public FloorEdge			BottomEdgeColor;

	public GameObject			WallGameObject;
	public GameObject			FloorGameObject;
	public GameObject			Dust;

	public Vector3				Position;

	public int					X;
	public int					Y;

	public bool					IsVHallway;
	public bool					IsHHallway;

	public bool					IsAddedWall;
	public bool					CanHaveBridge;

	public int					EnemyCount;
	public bool					IsBlockable;
	public bool					Obsticle1;
	public bool					Obsticle2;
	public bool					Scrubber;
	public bool					IsSingleWallCell;
}

public class Settings
{
	/// <summary>
	/// These are char constants, the same type as MapCell.Type.
	/// </summary>
	public const char			Wall = '#';
	public const char			Start = 'S';
	public const char 			Exit = 'E';
	public const char			Floor = '.';

	public const char			Obsticle1 = 'O';
	public const char			Obsticle2 = 'B';

	public const char			Switch = 'L';

	public const char			HangerDoor = 'D';

	public const char			Scrubber = 'R';
}

public class RoomCreationInfo
{
	public int					xx;
	public int					yy;
	public int					w;
	public int					h;

	public int					Divisor;
	public int					RoomNumber;
}
