/*
 * Builds the Unity scene for a procedurally generated tile level from the grid held by
 * MapGenerator, as a MonoBehaviour base whose protected steps are called by a subclass. SetSeed
 * seeds UnityEngine.Random, so the level hue, every tile variant, each decoration roll and each
 * placement depend on that seed and on the exact order of random draws. The floor pass
 * instantiates floor cells and picks tile sprites by chaining edge colours from the cell above and
 * to the left. The wall pass does the same for '#' cells, adds per-theme decorations, and sets
 * per-room door-switch flags that CreateSwitches later consumes in the edge pass. Enemies, barrels
 * and crates are placed by retrying random cells and marking each taken cell Used, and later steps
 * skip those cells.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class LevelBase : MonoBehaviour
{
	public List<Sprite> ReticleImages;
	public SpriteRenderer Reticle;

	/// <summary>
	/// Supplies the prefabs and door sprites instantiated by the generation and population methods.
	/// </summary>
	public LevelCreationHelper creationHelper;
	public AudioHelper audioClips;
	public GameObject HUD;

	/// <summary>
	/// Created in the constructor. Its Map is indexed [row, column], that is [y, x], throughout
	/// this class.
	/// </summary>
	protected MapGenerator mapGenerator;
	protected bool mapGenerated;
	protected bool mapFailed;

	/// <summary>
	/// Set by the EngineeringRed hallway-door code when a door pair is named for room 1 or 3.
	/// CreateSwitches places one WallDoorSwitch for that room and clears the flag, so each flag
	/// yields at most one switch.
	/// </summary>
	protected bool room1NeedsDoorSwitch;
	protected bool room3NeedsDoorSwitch;

	/// <summary>
	/// Chosen once per floor pass (0 to 359) and applied to every floor cell's colour-change shift,
	/// so the floor of one level shares a single hue.
	/// </summary>
	protected int hue;

	/// <summary>
	/// Latches after the first ship unlock console is placed, so CreateSwitches creates at most one
	/// console per instance.
	/// </summary>
	protected bool hasShipConsoleSwitch;

	protected bool hasSecretDoor;

	/// <summary>
	/// Wall prefab renderer whose bounds size becomes MapGenerator.MapUnitSize, the world size of
	/// one grid cell.
	/// </summary>
	protected Renderer wallCellRender;

	/// <summary>
	/// Sorting order for the next Tunnels2 wall plate. Each plate takes the current value and
	/// raises it by 2, so later plates draw above earlier ones, for example 100, 102, 104.
	/// </summary>
	protected int wallPlateOrder = 100;

	/// <summary>
	/// Near-black tint used for FloorLevel 2 floor cells, walls and hangar doors.
	/// </summary>
	protected Color DarkWallColor = new Color(0.05f, 0.05f, 0.05f, 1f);

	/// <summary>
	/// Creates the generator in the constructor so its settings and Map exist before any generation
	/// method runs.
	/// </summary>
	public LevelBase()
	{
		mapGenerator = new MapGenerator();
	}

	/// <summary>
	/// Chooses the seed in priority order: the seed already saved for the current level, then a
	/// date-based seed in Daily mode, then the clock. Storing the result afterwards makes a later
	/// call for the same level rebuild the same layout.
	/// </summary>
	protected void SetSeed()
	{
		int seed = 0;
		// Zero means "no saved seed", so a computed seed of exactly 0 is not reused on the next
		// call.
		if (LevelManager.Instance.savedSeeds[PlayerManager.Instance.CurrentLevel] != 0)
		{
			seed = LevelManager.Instance.savedSeeds[PlayerManager.Instance.CurrentLevel];
		}
		else if (PlayerManager.Instance.Mode == GameMode.Daily)
		{
			// Date ticks are cast to int, which keeps only the low 32 bits. Any run on the same
			// UTC day gets the same base, and adding the level number gives each level its own
			// seed.
			seed = ((int)DateTime.UtcNow.Date.Ticks + PlayerManager.Instance.CurrentLevel);
			// Records the day's base value without the level offset.
			PlayerManager.Instance.persistent.LastDailySeedUsed = (int)DateTime.UtcNow.Date.Ticks;
		}
		else
		{
			// Outside Daily mode a fresh layout comes from the local clock ticks, also truncated
			// to int.
			seed = (int)DateTime.Now.Ticks;
		}
		// Every UnityEngine.Random call after this point is part of the seeded sequence. Adding,
		// removing or reordering a draw anywhere in generation changes the layout produced by a
		// given seed.
		UnityEngine.Random.InitState(seed);
		LevelManager.Instance.savedSeeds[PlayerManager.Instance.CurrentLevel] = seed;
	}

	/// <summary>
	/// Instantiates a floor tile for every non-'#' cell and picks its sprite. It may also add
	/// barriers, dust and floor holes. The map must already be generated. Cell (x, y) sits at world
	/// (x * unit, -y * unit), so higher row numbers appear lower on screen.
	/// </summary>
	protected void GenerateFloorGameObjects()
	{
		if (wallCellRender == null)
		{
			wallCellRender = creationHelper.WallCellPrefab.gameObject.GetComponent<Renderer>();
		}
		// All later positions and offsets are scaled by this cell size.
		MapGenerator.MapUnitSize = wallCellRender.bounds.size;

		// Loads every Sprite once into a shared array on PlayerManager. Sprites are then found by
		// name with a linear scan in SetFloorTexture, GenerateWallGameObjects_Wall and the
		// Electrical overlays.
		if (PlayerManager.Instance.all == null)
		{
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		hue = UnityEngine.Random.Range(0, 360);

		// Selects the floor sprite family by level number. Levels 7 to 9 and any level outside 1
		// to 10 fall back to "Floor_".
		if (PlayerManager.Instance.CurrentLevel == 1) {
			mapGenerator.settings.FloorPrefix = "Floor5_";
		} else if (PlayerManager.Instance.CurrentLevel == 2) {
			mapGenerator.settings.FloorPrefix = "Floor9_";
		} else if (PlayerManager.Instance.CurrentLevel == 3) {
			mapGenerator.settings.FloorPrefix = "Floor4_";
		} else if (PlayerManager.Instance.CurrentLevel == 4) {
			mapGenerator.settings.FloorPrefix = "Floor2d_";
		} else if (PlayerManager.Instance.CurrentLevel == 5) {
			mapGenerator.settings.FloorPrefix = "Floor2c_";
		} else if (PlayerManager.Instance.CurrentLevel == 6) {
			mapGenerator.settings.FloorPrefix = "Floor2_";
		} else if (PlayerManager.Instance.CurrentLevel == 7) {
			mapGenerator.settings.FloorPrefix = "Floor_";
		} else if (PlayerManager.Instance.CurrentLevel == 8) {
			mapGenerator.settings.FloorPrefix = "Floor_";
		} else if (PlayerManager.Instance.CurrentLevel == 9) {
			mapGenerator.settings.FloorPrefix = "Floor_";
		} else if (PlayerManager.Instance.CurrentLevel == 10) {
			mapGenerator.settings.FloorPrefix = "Floor13_";
		} else {
			mapGenerator.settings.FloorPrefix = "Floor_";
		}

		// Columns form the outer loop and rows the inner loop. When a cell is visited, the cell
		// above (same column, earlier row) and the cell to the left (previous column) already hold
		// their edge colours, and the texture chain below depends on that.
		for (int xxx = 0; xxx < mapGenerator.BoardWidth; xxx++)
		{
			for (int yyy = 0; yyy < mapGenerator.BoardHeight; yyy++)
			{
				// Wall cells are built later by the wall pass.
				if (mapGenerator.Map[yyy, xxx].Type == '#')
				{
					continue;
				}

				float xx2 = MapGenerator.MapUnitSize.x * xxx;
				float yy2 = MapGenerator.MapUnitSize.x * yyy;

				// A single wall cell becomes either a round barrier on a floor tile, marked Used
				// so nothing else lands there, or a full '#' cell for the wall pass. A floor tile
				// is still created for it in both cases.
				if (mapGenerator.Map[yyy, xxx].IsSingleWallCell)
				{
					
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						GameObject go = UnityEngine.Object.Instantiate(creationHelper.CircleWallPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
						go.name = "Barrier";
						mapGenerator.Map[yyy, xxx].Used = true;
					}
					else
					{
						mapGenerator.Map[yyy, xxx].Type = '#';
					}
				}

				// The floor prefab is referenced as a Transform, so the clone is cast to
				// Transform.
				Transform tr = UnityEngine.Object.Instantiate(creationHelper.FloorCellPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as Transform;
				SpriteRenderer floorSr = tr.GetComponent<SpriteRenderer>();
				// The cell keeps its world position and floor object. FloorCellScript gets a
				// reference back to the same MapCell.
				mapGenerator.Map[yyy, xxx].Position = tr.position;
				mapGenerator.Map[yyy, xxx].FloorGameObject = tr.gameObject;
				mapGenerator.Map[yyy, xxx].FloorGameObject.GetComponent<_2dxFX_ColorChange>()._HueShift = hue;
				tr.gameObject.GetComponent<FloorCellScript>().mp = mapGenerator.Map[yyy, xxx];

				if (mapGenerator.Map[yyy, xxx].Type == 'D' && mapGenerator.Map[yyy, xxx].FloorLevel == 2)
				{
					floorSr.color = DarkWallColor;  // Darken Floor Cell if the cell is an orphan.
				}
				
				// Edge colours tie neighbouring tiles together. This tile must match the bottom
				// edge of the cell above and the right edge of the cell to the left. On the first
				// row or column the constraint is None, which allows any variant.
				FloorEdge upEdge = FloorEdge.None;
				FloorEdge leftEdge = FloorEdge.None;

				if (yyy > 0)
				{
					upEdge = mapGenerator.Map[yyy-1,xxx].BottomEdgeColor;
				}

				if(xxx > 0)
				{
					leftEdge = mapGenerator.Map[yyy,xxx-1].RightEdgeColor;
				}

				int texCoord = 0;
				// The out arguments write straight into this cell's edge fields, where the cell
				// below and the cell to the right read them.
				string tex = GetFloorTextureName(mapGenerator.settings.FloorPrefix,
					upEdge,
					leftEdge,
					out mapGenerator.Map[yyy,xxx].BottomEdgeColor,
					out mapGenerator.Map[yyy, xxx].RightEdgeColor,
					out texCoord
				);

				// The start cell gets a fixed sprite, mirrored to match any flip the generator
				// applied to the layout. Tutorial mode keeps the normal chained tile.
				if (mapGenerator.Map[yyy, xxx].Type == 'S' && PlayerManager.Instance.Mode != GameMode.Tutorial)
				{
					tex = "FloorStart";
					texCoord = -1;
					if (mapGenerator.FlippedHorizontally) {
						floorSr.flipX = true;
					}
					if (mapGenerator.FlippedVertically) {
						floorSr.flipY = true;
					}
				}
				else if (UnityEngine.Random.Range(0, 2) == 0 && !mapGenerator.Map[yyy, xxx].IsMainExit && !mapGenerator.Map[yyy, xxx].IsSecretExit && tex.CustomStartsWith("Floor_") && tex.CustomEndsWith("0"))
				{
					// Reached when a coin flip passes for a non-exit tile whose name starts with
					// "Floor_" and ends in "0", meaning its left digit is 0. One time in five the
					// tile becomes FloorE1 with a dust object and is marked Used. Otherwise it
					// becomes FloorE3. For an eligible tile that is 10% dust and 40% FloorE3. The
					// coin flip is the first operand, so it is drawn for every non-start tile,
					// even one that fails the later tests.
					if (UnityEngine.Random.Range(0, 5) == 0)
					{
						mapGenerator.Map[yyy, xxx].Used = true;
						tex = "FloorE1";
						texCoord = -1;
						mapGenerator.Map[yyy, xxx].Dust = UnityEngine.Object.Instantiate(creationHelper.Dust, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
					}
					else
					{
						tex = "FloorE3";
						texCoord = -1;
					}
					mapGenerator.Map[yyy, xxx].FloorGameObject.GetComponent<_2dxFX_ColorChange>()._ValueBrightness = UnityEngine.Random.Range(0.75f, 0.85f);
				}
				else if (UnityEngine.Random.Range(0, 2) == 0 && !mapGenerator.Map[yyy, xxx].IsMainExit && !mapGenerator.Map[yyy, xxx].IsSecretExit && tex.CustomStartsWith("Floor2_3"))
				{
					// Same pattern for tiles starting with "Floor2_3", which are Floor2_ tiles
					// with top digit 3. The non-dust result here is FloorE2. This branch draws its
					// own coin flip whenever the previous branch did not match.
					if (UnityEngine.Random.Range(0, 5) == 0)
					{
						mapGenerator.Map[yyy, xxx].Used = true;
						tex = "FloorE1";
						texCoord = -1;
						mapGenerator.Map[yyy, xxx].Dust = UnityEngine.Object.Instantiate(creationHelper.Dust, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
					}
					else
					{
						tex = "FloorE2";
						texCoord = -1;
					}
					mapGenerator.Map[yyy, xxx].FloorGameObject.GetComponent<_2dxFX_ColorChange>()._ValueBrightness = UnityEngine.Random.Range(0.75f, 0.85f);
				}
				else if (mapGenerator.Map[yyy, xxx].IsMainExit || mapGenerator.Map[yyy, xxx].IsSecretExit)
				{
					tex = "FloorE2";
					texCoord = -1;
				}

				// Applies the chosen sprite at full brightness 1.
				SetFloorTexture(mapGenerator.Map[yyy, xxx], tex, 1f);

				// A 2x2 floor hole is placed only on levels 7 to 10 outside HangerBay. This cell
				// and its right, lower and lower-right neighbours must all allow holes and be
				// unused. Two random draws must pass (1 in 2, then 1 in 3), so an eligible cell
				// gets a hole 1/6 of the time. The neighbour lookups at +1 run only after the
				// earlier tests pass, and they assume those cells exist.
				if (IsFloor(mapGenerator.Map[yyy, xxx]) && mapGenerator.Map[yyy, xxx].CanBeHole && !mapGenerator.Map[yyy, xxx].Used
					 && UnityEngine.Random.Range(0, 2) == 0 && LevelManager.Instance.Theme != LevelTheme.HangerBay && PlayerManager.Instance.CurrentLevel > 6 && PlayerManager.Instance.CurrentLevel < 11
					 && UnityEngine.Random.Range(0, 3) == 0 && mapGenerator.Map[ yyy + 1, xxx].CanBeHole && mapGenerator.Map[yyy, xxx + 1].CanBeHole && mapGenerator.Map[yyy + 1, xxx + 1].CanBeHole
					 && !mapGenerator.Map[yyy + 1, xxx ].Used && !mapGenerator.Map[yyy, xxx + 1].Used && !mapGenerator.Map[yyy + 1, xxx + 1].Used
					) 
				{
					// Marking all four cells Used stops the right and lower cells, which are
					// visited later, from starting an overlapping hole.
					mapGenerator.Map[yyy, xxx].Used = true;
					mapGenerator.Map[yyy, xxx + 1].Used = true;
					mapGenerator.Map[yyy + 1, xxx].Used = true;
					mapGenerator.Map[yyy + 1, xxx + 1].Used = true;
					// Centres the hole on the corner shared by the four cells. With a unit of 1 at
					// column 3, row 4, the hole goes to (3.5, -4.5).
					float holeX = xx2 + MapGenerator.MapUnitSize.x * 0.5f;
					float holeY = yy2 + MapGenerator.MapUnitSize.y * 0.5f;
					UnityEngine.Object.Instantiate(creationHelper.FloorHole2A, new Vector3(holeX,-holeY,0f), Quaternion.identity);
				}
			}
		}
	}

	/// <summary>
	/// Adds a bridge to the cell's Parts and marks the cell Used only when createBridge is true.
	/// The texCoord argument is not read.
	/// </summary>
	private void Apply_Bridge_Decoration(bool createBridge, float x, float y, int ix, int iy, int texCoord)
	{
		if (createBridge)
		{
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.Bridge, new Vector3(x, -y, 0), Quaternion.identity) as GameObject);
			LevelManager.Instance.CurrentMap.Map[iy, ix].Used = true;
		}
	}

	/// <summary>
	/// Theme decorations receive texCoord from GetFloorTextureName: the tens digit is the top-edge
	/// variant and the units digit is the left-edge variant, so "Walls5_21" gives 21. Each listed
	/// code adds a prefab to the cell's Parts at an offset given as a fraction of the cell size. In
	/// this class every theme method is called only for FloorLevel 1 walls.
	/// </summary>
	private void Apply_EngineeringPurple_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Steam
		if (texCoord == 0 
			|| texCoord == 1
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 30
		)
		{
			// Subtracting from yy moves the object up on screen because world y is -yy. With a
			// unit of 1 at row 4, the steam sits at world y -3.7085, above the cell centre at -4.
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .2915f;

			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		// Adding to yy moves the plasma down, below the cell centre. Codes 0, 13 and 22 also got
		// steam above, so they carry both effects.
		if (texCoord == 0
			|| texCoord == 11
			|| texCoord == 13
			|| texCoord == 22
			|| texCoord == 32
			|| texCoord == 33
		)
		{
			float xx = x;
			float yy = y + MapGenerator.MapUnitSize.y * .1795f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.GreenPlasmaPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		// Only code 11 gets cyan plasma, at the same height as the steam.
		if (texCoord == 11) {
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .2915f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.CyanPlasmaPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);

		}

		// Fan positions differ per tile code, nudged right and up by measured fractions of a cell.
		if (texCoord == 20) {
			float xx = x + MapGenerator.MapUnitSize.x * .2995615f;
			float yy = y - MapGenerator.MapUnitSize.y * .2980173f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 23) {
			float xx = x + MapGenerator.MapUnitSize.x * .0024838f;
			float yy = y - MapGenerator.MapUnitSize.y * .306734f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
		if (texCoord == 31) {
			float xx = x + MapGenerator.MapUnitSize.x * .297923f;
			float yy = y - MapGenerator.MapUnitSize.y * .2987133f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
	}

	/// <summary>
	/// Brown variant of the engineering decorations. It excludes code 2 from steam and gives green
	/// plasma to fewer codes. Its code-23 fan has no sideways offset.
	/// </summary>
	private void Apply_EngineeringBrown_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		if (texCoord == 0
			|| texCoord == 1
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 30
		)
		{
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .2915f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 0
			|| texCoord == 11
			|| texCoord == 13
			|| texCoord == 32
		)
		{
			float xx = x;
			float yy = y + MapGenerator.MapUnitSize.y * .1795f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.GreenPlasmaPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 11)
		{
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .2915f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.CyanPlasmaPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);

		}

		if (texCoord == 23) {
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .2987133f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
		if (texCoord == 31) {
			float xx = x + MapGenerator.MapUnitSize.x * .297923f;
			float yy = y - MapGenerator.MapUnitSize.y * .2987133f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
	}

	/// <summary>
	/// HangerBay decorations are steam for the listed codes plus fans for codes 11, 23, 30 and 32,
	/// each at its own offset. Code 30's fan shifts left and code 32's shifts right.
	/// </summary>
	private void Apply_HangerBay_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		if (texCoord == 0
			|| texCoord == 1
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 22
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.2915f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 11)
		{
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .34f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 23)
		{
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y * .3495f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 30)
		{
			float xx = x-MapGenerator.MapUnitSize.x*.3f;
			float yy = y-MapGenerator.MapUnitSize.y*.2957f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 32)
		{
			float xx = x+MapGenerator.MapUnitSize.x*.2605f;
			float yy = y-MapGenerator.MapUnitSize.y*.2994f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}
	}

	private void Apply_TunnelsMagnets_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Both condition lists in this method are the same. Each listed code gets a black overlay
		// at the cell centre plus steam a third of a cell above and below.
		if (texCoord == 0
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 20
			|| texCoord == 31
			|| texCoord == 32
		)
		{
			float xx = x;
			float yy = y;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.BlackOverlay, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if(texCoord == 0
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 20
			|| texCoord == 31
			|| texCoord == 32
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);

			yy = y+MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}
		else if(texCoord == 21 || texCoord == 23 || texCoord == 30 || texCoord == 33)
		{
			// Codes 21, 23, 30 and 33 get a magnet one time in three, split evenly between push
			// and pull, so each kind appears with 1/6 chance.
			if (UnityEngine.Random.Range(0, 3) == 0)
			{
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.MagnetPush, new Vector3(x, -y, 0), Quaternion.identity) as GameObject);
				}
				else
				{
					LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.MagnetPull, new Vector3(x, -y, 0), Quaternion.identity) as GameObject);
				}
			}
		}
	}

	/// <summary>
	/// Tunnels2 adds steam above and below for separate code lists and a brown overlay for most
	/// codes. Codes 0 and 33 also get a second steam pair at both positions, which doubles the
	/// effect. It ends with a wall-plate roll.
	/// </summary>
	private void Apply_Tunnels2_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		if(texCoord == 1
			|| texCoord == 12
			|| texCoord == 23
			|| texCoord == 31
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 11
			|| texCoord == 20
			|| texCoord == 21
			|| texCoord == 30
		)
		{
			float xx = x;
			float yy = y+MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 0
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 20
			|| texCoord == 21
			|| texCoord == 23
			|| texCoord == 30
			|| texCoord == 31
			|| texCoord == 32
			|| texCoord == 33
		)
		{
			float xx = x;
			float yy = y;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.BrownOverlay,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 0
			|| texCoord == 33
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);

			yy = y+MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		// This coin flip is drawn on every call, whatever the tile code, so it always advances the
		// random sequence.
		if(UnityEngine.Random.Range(0,2) == 0)
		{
			if(LevelManager.Instance.CurrentMap.Map[iy,ix].FloorLevel == 2 || LevelManager.Instance.CurrentMap.Map[iy,ix].FloorLevel == 1)
			{
				// Each plate takes the next sorting slot from wallPlateOrder, which steps by 2 per
				// plate.
				GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallPlate,new Vector3(x,-y,0),Quaternion.identity) as GameObject;
				go.GetComponent<SpriteRenderer>().sortingOrder = wallPlateOrder;
				wallPlateOrder = wallPlateOrder + 2;
				LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(go);
			}
		}
	}

	private void Apply_Tunnels_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Tunnels decorations are bridge plasma above, bridge plasma below, a fan at the centre
		// and, for codes 21 and 31, a pair of flashing lights. Each effect has its own list of
		// codes.
		if (texCoord == 0
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 20
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 23
			|| texCoord == 31
			|| texCoord == 32
			|| texCoord == 33
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.BridgePlasmaPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 0
			|| texCoord == 1
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 30
			|| texCoord == 31
			|| texCoord == 32
		)
		{
			float xx = x;
			float yy = y+MapGenerator.MapUnitSize.y*.342f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.BridgePlasmaPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 0
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 12
			|| texCoord == 13
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 31
			|| texCoord == 32
		)
		{
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab,new Vector3(x,-y,0),Quaternion.identity) as GameObject);
		}

		if(texCoord == 21
			|| texCoord == 31
		)
		{
			// The light pair sits near the cell's right side. Both lights share this x and are
			// split vertically by about 0.165 of a cell.
			float xx = x + MapGenerator.MapUnitSize.y*.4033f;
			float yy = y + MapGenerator.MapUnitSize.y*.0786f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FlashingLight,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);

			yy = y - MapGenerator.MapUnitSize.y*.0864f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FlashingLight,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}
	}

	private void Apply_Electrical2_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Makes sure the sprite cache exists, because the overlay lookup below scans it.
		if ( PlayerManager.Instance.all == null ) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		// Steam
		if(texCoord == 10 
			|| texCoord == 21
			|| texCoord == 22
		)
		{
			// Steam goes above codes 10, 21 and 22, and fans are placed at fixed offsets for codes
			// 20, 23 and 31.
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.2915f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 20) {
			float xx = x + MapGenerator.MapUnitSize.x * .2995615f;
			float yy = y - MapGenerator.MapUnitSize.y * .2980173f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 23) {
			float xx = x + MapGenerator.MapUnitSize.x * .0024838f;
			float yy = y - MapGenerator.MapUnitSize.y * .306734f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 31) {
			float xx = x + MapGenerator.MapUnitSize.x * .297923f;
			float yy = y - MapGenerator.MapUnitSize.y * .2987133f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		// The overlay sprite name comes from the wall tile name by inserting "_Lines", so
		// "Walls13_21" looks for "Walls13_Lines_21".
		string tex2 = tex.Replace("Walls13","Walls13_Lines");
		// Codes 10 and 11 get no line overlay.
		if(texCoord != 11 && texCoord != 10)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallCellOverlay, new Vector3(x,-y,0),Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(go);

			// Case-insensitive linear search of the cached sprites. The first match is assigned
			// and the method returns.
			int length = PlayerManager.Instance.all.Length;
			for(int ii = 0; ii < length; ii++)
			{
				if(PlayerManager.Instance.all[ii].name.Equals(tex2, StringComparison.CurrentCultureIgnoreCase))
				{
					sr.sprite = PlayerManager.Instance.all[ii];
					return;
				}
			}

			// If no sprite has that name, the overlay object is destroyed.
			UnityEngine.Object.Destroy(go);

		}
	}

	private void Apply_Electrical3_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Electrical3 places plasma at the centre for code 10, or two plasma objects for code 30.
		// It always tries to add a "Walls14_Lines" overlay, with no excluded codes.
		if ( PlayerManager.Instance.all == null ) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		if(texCoord == 10 
		)
		{
			float xx = x;
			float yy = y;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.ElectricalPlasmaPrefab,new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
		else if(texCoord == 30)
		{
			// For code 30 one plasma goes 0.2 of a cell below the centre and the other 0.3 above.
			float xx = x;
			float yy = y+MapGenerator.MapUnitSize.y*.2f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.ElectricalPlasmaPrefab,new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);

			yy = y-MapGenerator.MapUnitSize.y*.3f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.ElectricalPlasmaPrefab,new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		// Same overlay lookup as Electrical2. If no sprite matches the rewritten name, the overlay
		// is destroyed.
		string tex2 = tex.Replace("Walls14","Walls14_Lines");
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallCellOverlay, new Vector3(x,-y,0),Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(go);

			int length = PlayerManager.Instance.all.Length;
			for(int ii = 0; ii < length; ii++)
			{
				if(PlayerManager.Instance.all[ii].name.Equals(tex2, StringComparison.CurrentCultureIgnoreCase))
				{
					sr.sprite = PlayerManager.Instance.all[ii];
					return;
				}
			}

			UnityEngine.Object.Destroy(go);

		}
	}

	private void Apply_Electrical_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Electrical themes scan the cached sprites for the line overlay, so the cache is loaded
		// first if needed.
		if (PlayerManager.Instance.all == null) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		// Steam
		if (texCoord == 3 
			|| texCoord == 10 
			|| texCoord == 11
			|| texCoord == 20
			|| texCoord == 21
			|| texCoord == 22
		)
		{
			// Steam and lightning use overlapping code lists. Code 21 gets steam only.
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.2915f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		// Lightning
		if (texCoord == 3 
			|| texCoord == 10 
			|| texCoord == 11
			|| texCoord == 20
			|| texCoord == 22
		)
		{
			// The lightning plasma sits slightly below the cell centre, 0.07 of a cell.
			float xx = x;
			float yy = y+MapGenerator.MapUnitSize.y*.07f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.ElectricalPlasmaPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		// Every code tries a "Walls12_Lines" overlay, and the overlay is destroyed when no sprite
		// of that name exists.
		string tex2 = tex.Replace("Walls12","Walls12_Lines");
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallCellOverlay, new Vector3(x,-y,0),Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(go);

			int length = PlayerManager.Instance.all.Length;
			for(int ii = 0; ii < length; ii++)
			{
				if(PlayerManager.Instance.all[ii].name.Equals(tex2, StringComparison.CurrentCultureIgnoreCase))
				{
					sr.sprite = PlayerManager.Instance.all[ii];
					return;
				}
			}

			UnityEngine.Object.Destroy(go);

		}
	}

	/// <summary>
	/// EngineeringRed decorations are steam for ten codes, green plasma above codes 11 and 13, and
	/// fans at fixed offsets for codes 20, 31 and 33. Code 33's fan shifts left.
	/// </summary>
	private void Apply_EngineeringRed_Decoration(string tex, float x, float y, int ix, int iy, int texCoord)
	{
		// Steam
		if(texCoord == 0 
			|| texCoord == 1
			|| texCoord == 2
			|| texCoord == 3
			|| texCoord == 10 
			|| texCoord == 12
			|| texCoord == 21
			|| texCoord == 22
			|| texCoord == 23
			|| texCoord == 30
		)
		{
			float xx = x;
			float yy = y-MapGenerator.MapUnitSize.y*.2915f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.SteamPrefab,new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if(texCoord == 11
			|| texCoord == 13
		)
		{
			float xx = x;
			float yy = y - MapGenerator.MapUnitSize.y *.3015f;
			LevelManager.Instance.CurrentMap.Map[iy,ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.GreenPlasmaPrefab,new Vector3(xx,-yy,0),Quaternion.identity) as GameObject);
		}

		if (texCoord == 20) {
			float xx = x + MapGenerator.MapUnitSize.x * .2995615f;
			float yy = y - MapGenerator.MapUnitSize.y * .2980173f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 31) {
			float xx = x + MapGenerator.MapUnitSize.x * .297923f;
			float yy = y - MapGenerator.MapUnitSize.y * .2987133f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}

		if (texCoord == 33) {
			float xx = x - MapGenerator.MapUnitSize.x * .3047f;
			float yy = y - MapGenerator.MapUnitSize.y *.2996f;
			LevelManager.Instance.CurrentMap.Map[iy, ix].Parts.Add(UnityEngine.Object.Instantiate(creationHelper.FanPrefab, new Vector3(xx, -yy, 0), Quaternion.identity) as GameObject);
		}
	}

	/// <summary>
	/// Gives a door object the sprite for the current theme. Themes without a case, such as
	/// HangerBay, keep the prefab's own sprite.
	/// </summary>
	protected void SetDoorSprite(GameObject go)
	{
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();

		switch (LevelManager.Instance.Theme)
		{
			case LevelTheme.EngineeringBrown:
				sr.sprite = creationHelper.ThemeADoor;
				break;
			case LevelTheme.EngineeringPurple:
				sr.sprite = creationHelper.ThemeBDoor;
				break;
			case LevelTheme.EngineeringRed:
				sr.sprite = creationHelper.ThemeCDoor;
				break;
			case LevelTheme.Electrical:
				sr.sprite = creationHelper.ThemeDDoor;
				break;
			case LevelTheme.Electrical2:
				sr.sprite = creationHelper.ThemeEDoor;
				break;
			case LevelTheme.Electrical3:
				sr.sprite = creationHelper.ThemeFDoor;
				break;
			case LevelTheme.Tunnels:
				sr.sprite = creationHelper.ThemeGDoor;
				break;
			case LevelTheme.Tunnels2:
				sr.sprite = creationHelper.ThemeHDoor;
				break;
			case LevelTheme.TunnelsMagnets:
				sr.sprite = creationHelper.ThemeIDoor;
				break;
		}
	}

	/// <summary>
	/// Maps the theme to the wall sprite family prefix. EngineeringBrown and any unlisted theme
	/// both use "Walls_".
	/// </summary>
	private string GetWallFromTheme()
	{
		switch (LevelManager.Instance.Theme)
		{
			case LevelTheme.EngineeringBrown:
				return "Walls_";

			case LevelTheme.EngineeringPurple:
				return "Walls5_";

			case LevelTheme.EngineeringRed:
				return "Walls15_";

			case LevelTheme.Electrical:
				return "Walls12_";
			
			case LevelTheme.Electrical2:
				return "Walls13_";

			case LevelTheme.Electrical3:
				return "Walls14_";

			case LevelTheme.Tunnels:
				return "Walls16_";

			case LevelTheme.Tunnels2:
				return "Walls20_";
			
			case LevelTheme.TunnelsMagnets:
				return "Walls21_";

			case LevelTheme.HangerBay:
				return "WallsX_";
		}

		return "Walls_";
	}

	/// <summary>
	/// Runs for '.' cells at FloorLevel 1 or 2 before any wall is built. Bridges and door pairs
	/// placed here mark cells Used, which keeps later decorations and placements off them.
	/// </summary>
	private void GenerateWallGameObjects_Floor(int y, int x, float xx2, float yy2)
	{
		// The three tunnel themes add a bridge to unused cells that allow one.
		if (LevelManager.Instance.Theme == LevelTheme.Tunnels || LevelManager.Instance.Theme == LevelTheme.TunnelsMagnets || LevelManager.Instance.Theme == LevelTheme.Tunnels2)
		{
			if (!mapGenerator.Map[y, x].Used)
			{
				Apply_Bridge_Decoration(mapGenerator.Map[y, x].CanHaveBridge, xx2, yy2, x, y, -1);
			}
		}

		// Only EngineeringRed places hallway doors. It looks for a horizontal hallway cell with an
		// open '.' cell directly above or below it.
		if (mapGenerator.Map[y, x].IsHHallway || mapGenerator.Map[y, x].IsVHallway)
		{
			if (LevelManager.Instance.Theme == LevelTheme.EngineeringRed)
			{
				// A door pair covers two stacked cells: WallDoorA always goes in the upper cell
				// and WallDoorB in the lower one. In this branch the partner is the cell above, so
				// A goes one row up.
				if (mapGenerator.Map[y, x].IsHHallway && mapGenerator.Map[y - 1, x].Type == '.')
				{
					mapGenerator.Map[y, x].Used = true;
					mapGenerator.Map[y - 1, x].Used = true;
					float yy3 = yy2 - MapGenerator.MapUnitSize.y * 1f;
					GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallDoorA, new Vector3(xx2, -yy3, 0f), Quaternion.identity) as GameObject;
					GameObject go2 = UnityEngine.Object.Instantiate(creationHelper.WallDoorB, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
					// Door pairs in rooms 1 and 3 get room-tagged names and raise the flag that
					// makes CreateSwitches place a matching wall switch. Doors in other rooms keep
					// their clone names and get no switch.
					if (mapGenerator.Map[y, x].RoomNumber == 1)
					{
						room1NeedsDoorSwitch = true;
						go.name = "WallDoorA1";
						go2.name = "WallDoorB1";
					}
					else if (mapGenerator.Map[y, x].RoomNumber == 3)
					{
						room3NeedsDoorSwitch = true;
						go.name = "WallDoorA3";
						go2.name = "WallDoorB3";
					}
				}
				else if (mapGenerator.Map[y, x].IsHHallway && mapGenerator.Map[y + 1, x].Type == '.')
				{
					// The partner here is the cell below, so A stays on this cell and B goes one
					// row down.
					mapGenerator.Map[y, x].Used = true;
					mapGenerator.Map[y + 1, x].Used = true;
					GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallDoorA, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
					float yy4 = yy2 + MapGenerator.MapUnitSize.y * 1f;
					GameObject go2 = UnityEngine.Object.Instantiate(creationHelper.WallDoorB, new Vector3(xx2, -yy4, 0f), Quaternion.identity) as GameObject;
					if (mapGenerator.Map[y, x].RoomNumber == 1)
					{
						room1NeedsDoorSwitch = true;
						go.name = "WallDoorA1";
						go2.name = "WallDoorB1";
					}
					else if (mapGenerator.Map[y, x].RoomNumber == 3)
					{
						room3NeedsDoorSwitch = true;
						go.name = "WallDoorA3";
						go2.name = "WallDoorB3";
					}
				}
			}
		}
	}
	/// <summary>
	/// Builds one wall tile. It is tinted by FloorLevel: 1 is white with gray gradients, 2 is dark
	/// with black gradients, and 0 or above 2 is red as a visible marker. A negative level keeps
	/// the prefab colour. It then picks a chained texture and, on FloorLevel 1 only, adds the theme
	/// decorations. The sprite cache must already be loaded.
	/// </summary>
	private void GenerateWallGameObjects_Wall(float xx2, float yy2, int y, int x, string wallType)
	{
		Transform tr = UnityEngine.Object.Instantiate(creationHelper.WallCellPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as Transform;
		SpriteRenderer sr = tr.GetComponent<SpriteRenderer>();

		tr.name = "Barrier";
		mapGenerator.Map[y, x].WallGameObject = tr.gameObject;
		tr.GetComponent<WallCellScript>().cell = mapGenerator.Map[y, x];

		if (mapGenerator.Map[y, x].FloorLevel == 1)
		{
			sr.color = Color.white;
			GenerateGradientOverlayGray(y, x, xx2, yy2);
		} 
		else if (mapGenerator.Map[y, x].FloorLevel == 2 ) 
		{
			sr.color = DarkWallColor; // Darken Wall Cell if the cell is an orphan.
			GenerateGradientOverlayBlack(y, x, xx2, yy2);
		}
		else if (mapGenerator.Map[y, x].FloorLevel == 0 || mapGenerator.Map[y, x].FloorLevel > 2)
		{
			sr.color = Color.red;
		}
		
		// Uses the same edge chaining as floors. The up or left neighbour may be a floor tile
		// whose edges were written in the floor pass, so wall variants also follow adjacent floor
		// tiles.
		FloorEdge upEdge = FloorEdge.None;
		FloorEdge leftEdge = FloorEdge.None;

		if (y > 0)
		{
			upEdge = mapGenerator.Map[y-1,x].BottomEdgeColor;
		}

		if(x > 0)
		{
			leftEdge = mapGenerator.Map[y,x-1].RightEdgeColor;
		}

		int texCoord = 0;
		string tex = GetFloorTextureName(wallType,
			upEdge,
			leftEdge,
			out mapGenerator.Map[y,x].BottomEdgeColor,
			out mapGenerator.Map[y, x].RightEdgeColor,
			out texCoord
		);

		// Checking the first character is 'W' and the length before the case-insensitive compare
		// skips most sprites cheaply.
		Sprite sp = null;
		int length = PlayerManager.Instance.all.Length;
		for (int ii = 0; ii < length; ii++)
		{
			Sprite sp2 = PlayerManager.Instance.all[ii];
			if (sp2.name[0] == 'W' && sp2.name.Length == tex.Length && sp2.name.Equals(tex, StringComparison.CurrentCultureIgnoreCase))
			{
				sp = sp2;
				break;
			}
		}

		// If no sprite has the generated name, the wall renderer is left with no sprite.
		sr.sprite = sp;

		if (mapGenerator.Map[y, x].FloorLevel == 1)
		{
			switch (LevelManager.Instance.Theme)
			{
				case LevelTheme.EngineeringPurple:
					Apply_EngineeringPurple_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.EngineeringBrown:
					Apply_EngineeringBrown_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.EngineeringRed:
					Apply_EngineeringRed_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.Electrical:
					Apply_Electrical_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.Electrical2:
					Apply_Electrical2_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;
				
				case LevelTheme.Electrical3:
					Apply_Electrical3_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.Tunnels:
					Apply_Tunnels_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.Tunnels2:
					Apply_Tunnels2_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.TunnelsMagnets:
					Apply_TunnelsMagnets_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;

				case LevelTheme.HangerBay:
					Apply_HangerBay_Decoration(tex, xx2, yy2, x, y, texCoord);
					break;
			}
		}
	}

	/// <summary>
	/// Builds walls in three passes: floor-side doors and bridges first, so their Used marks exist,
	/// then wall tiles column by column, then hangar doors. Running it before
	/// GenerateEdgeGameObjects is what lets the room door flags become wall switches.
	/// </summary>
	protected void GenerateWallGameObjects()
	{
		GenerateWallGameObjectsOnFloors();

		for (int xxx = 0; xxx < mapGenerator.BoardWidth; xxx ++)
		{
			GenerateWallGameObjectsInColumn(xxx);
		}

		GenerateHangarDoors();
	}

	protected void GenerateWallGameObjectsOnFloors()
	{
		// Reloads the cell-size renderer, the sprite cache and the wall prefix, so this pass does
		// not rely on earlier state.
		wallCellRender = creationHelper.WallCellPrefab.gameObject.GetComponent<Renderer>();
		if( PlayerManager.Instance.all == null ) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		mapGenerator.settings.WallPrefix = GetWallFromTheme();

		for (int xxx = 0; xxx < mapGenerator.BoardWidth; xxx ++)
		{
			float xx2 = MapGenerator.MapUnitSize.x * xxx;
			for (int yyy = 0; yyy < mapGenerator.BoardHeight; yyy++)
			{
				float yy2 = MapGenerator.MapUnitSize.y * yyy;
				if (mapGenerator.Map[yyy, xxx].FloorLevel == 1 || mapGenerator.Map[yyy, xxx].FloorLevel == 2)
				{
					if (mapGenerator.Map[yyy, xxx].Type == '.')
					{
						GenerateWallGameObjects_Floor(yyy,xxx,xx2,yy2);
					}
				}
			}
		}
	}

    // Returns TRUE if got to the end of the map on x axis
	protected bool GenerateWallGameObjectsInColumn(int x)
	{
		// Column x at BoardWidth is treated as past the end and builds nothing. Any other x builds
		// the wall tiles of that one column and returns false.
		if (x == mapGenerator.BoardWidth)
		{
			return true;
		}

		wallCellRender = creationHelper.WallCellPrefab.gameObject.GetComponent<Renderer>();
		if( PlayerManager.Instance.all == null ) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		mapGenerator.settings.WallPrefix = GetWallFromTheme();
		// Every wall tile in the column uses the theme prefix just computed.
		string wallType = mapGenerator.settings.WallPrefix;
		float xx2 = MapGenerator.MapUnitSize.x * x;

		for (int yyy = 0; yyy < mapGenerator.BoardHeight; yyy++)
		{
			float yy2 = MapGenerator.MapUnitSize.y * yyy;
			if (mapGenerator.Map[yyy, x].FloorLevel == 1 || mapGenerator.Map[yyy, x].FloorLevel == 2)
			{
				if (mapGenerator.Map[yyy, x].Type == '#')
				{
					GenerateWallGameObjects_Wall(xx2,yy2,yyy,x,wallType);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Places hangar doors on 'D' cells. On FloorLevel 1 they get a normal door and gray gradients.
	/// On FloorLevel 2 they get the second door prefab, darkened, with black gradients.
	/// </summary>
	protected void GenerateHangarDoors()
	{
		wallCellRender = creationHelper.WallCellPrefab.gameObject.GetComponent<Renderer>();
		if( PlayerManager.Instance.all == null ) {
			PlayerManager.Instance.all = Resources.FindObjectsOfTypeAll<Sprite>();
		}

		mapGenerator.settings.WallPrefix = GetWallFromTheme();

		for (int xxx = 0; xxx < mapGenerator.BoardWidth; xxx ++)
		{
			float xx2 = MapGenerator.MapUnitSize.x * xxx;
			for (int yyy = 0; yyy < mapGenerator.BoardHeight; yyy++)
			{
				float yy2 = MapGenerator.MapUnitSize.y * yyy;
				if (mapGenerator.Map[yyy, xxx].FloorLevel == 1 || mapGenerator.Map[yyy, xxx].FloorLevel == 2)
				{
					if (mapGenerator.Map[yyy, xxx].Type == 'D')
					{
						if (mapGenerator.Map[yyy, xxx].FloorLevel == 1)
						{
							GameObject go = UnityEngine.Object.Instantiate(creationHelper.HangerDoor, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
							go.name = "Barrier(Clone)";
							GenerateGradientOverlayGray(yyy, xxx, xx2, yy2);
						}

						if (mapGenerator.Map[yyy, xxx].FloorLevel == 2)
						{
							GameObject go = UnityEngine.Object.Instantiate(creationHelper.HangerDoor2, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
							go.name = "Barrier(Clone)";
							go.GetComponent<SpriteRenderer>().color = DarkWallColor;  // Darken Orphan walls
							GenerateGradientOverlayBlack(yyy, xxx, xx2, yy2);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the enemy at the origin first so its script can be read for placement rules, then
	/// tries random map cells until one passes. A null prefab does nothing.
	/// </summary>
	protected void AddEnemyOfType(GameObject enemy, int room = 0)
	{
		if (enemy == null)
		{
			return;
		}

		int tries = 1000;
		bool cantBlock = false;

		GameObject spawned = UnityEngine.Object.Instantiate(enemy, Vector3.zero, Quaternion.identity);
		EnemyBaseScript script = EnemyBaseScript.GetBaseScript(spawned);

		// BobAndWeave enemies that are not blockers reject cells with a FloorCount of 2 or less.
		if (script.Personality == EnemyPersonality.BobAndWeave)
		{
			cantBlock = true;
		}

		// The pre-decrement gives 999 attempts from a start of 1000.
		while (--tries > 0)
		{
			MapCell cell = mapGenerator.AllMapCellsList[UnityEngine.Random.Range(0, mapGenerator.AllMapCellsList.Count)];
			int x = cell.X;
			int y = cell.Y;
			bool isOk = true;

			// Each check can only clear isOk, so a cell is accepted only when every rule passes:
			// the FloorCount rule above, blockers need an IsBlockable cell, and the cell must be
			// unused and not in a hallway.
			if (cantBlock && !script.IsBlocker && mapGenerator.Map[y,x].FloorCount <= 2)
			{
				isOk = false;
			}

			if (script.IsBlocker && !mapGenerator.Map[y, x].IsBlockable)
			{
				isOk = false;
			}

			if (mapGenerator.Map[y, x].Used)
			{
				isOk = false;
			}

			if (mapGenerator.Map[y, x].IsHHallway || mapGenerator.Map[y, x].IsVHallway)
			{
				isOk = false;
			}

			if (isOk)
			{
				// Claims the cell, moves the enemy there, and counts and registers it with
				// LevelManager.
				mapGenerator.Map[y, x].Used = true;
				Vector3 vec = Vector3.zero;
				vec.x = MapGenerator.MapUnitSize.x * x;
				vec.y = -MapGenerator.MapUnitSize.x * y;

				spawned.transform.position = vec;

				LevelManager.Instance.CurrentStats.EnemiesCreated++;
				LevelManager.Instance.LevelEnemies.Add(spawned);
				return;
			}
		}

		UnityEngine.Object.Destroy(spawned);   // Failed to place enemy - destroy the object to prevent memory leaks
	}

	/// <summary>
	/// Passes the current GreenIdx and then increments it, so each call fills the next slot of
	/// GreenBarrels even when placement fails. The cluster size is 1 to 3, since the integer Range
	/// excludes its maximum.
	/// </summary>
	protected void AddGreenBarrel()
	{
		AddBarrel(creationHelper.GreenBarrelPrefab, LevelManager.Instance.GreenBarrels, LevelManager.Instance.GreenIdx++, true, UnityEngine.Random.Range(1, 4));
	}

	protected void AddYellowBarrel()
	{
		AddBarrel(creationHelper.YellowBarrelPrefab, LevelManager.Instance.YellowBarrels, LevelManager.Instance.YellowIdx++, true, UnityEngine.Random.Range(1, 4));
	}

	protected void AddRedBarrel()
	{
		AddBarrel(creationHelper.RedBarrelPrefab, LevelManager.Instance.RedBarrels, LevelManager.Instance.RedIdx++, true, UnityEngine.Random.Range(1, 4));
	}

	/// <summary>
	/// Places up to clusterCount copies of a prefab on one random open cell: a '.' cell that is
	/// unused and reachable. It stays at least EdgeSize from the left and top, and the right and
	/// bottom limits exclude the last EdgeSize cells. It gives up quietly after 499 failed picks.
	/// </summary>
	protected void AddBarrel(GameObject prefab, GameObject[] list = null, int idx = 0, bool rotate = true, int clusterCount = 1, string name = null)
	{
		int tries = 500;

		while (--tries > 0)
		{
			int xCell = UnityEngine.Random.Range(mapGenerator.EdgeSize, mapGenerator.BoardWidth - mapGenerator.EdgeSize);
			int yCell = UnityEngine.Random.Range(mapGenerator.EdgeSize, mapGenerator.BoardHeight - mapGenerator.EdgeSize);

			if (xCell <= 0 || yCell <= 0) {  // Safer to test for this because of EdgeSize !
				continue;
			}

			if (mapGenerator.Map[yCell, xCell].Type == '.' && !mapGenerator.Map[yCell, xCell].Used && mapGenerator.Map[yCell, xCell].Reachable)
			{
				mapGenerator.Map[yCell, xCell].Used = true;
				Vector3 vec = Vector3.zero;

				// A small jitter of up to 0.05 each way keeps props from lining up exactly on the
				// grid.
				vec.x = (MapGenerator.MapUnitSize.x * xCell) + UnityEngine.Random.Range(-.05f, .05f);
				vec.y = (-MapGenerator.MapUnitSize.x * yCell) + UnityEngine.Random.Range(-.05f, .05f);

				// Copies in a cluster share the same position and differ only in rotation, a whole
				// angle from -90 to 89 degrees.
				for (int ii = 0; ii < clusterCount; ii++)
				{
					Quaternion qu = Quaternion.identity;
					if (rotate)
					{
						qu = Quaternion.Euler(0f, 0f, (float)UnityEngine.Random.Range(-90, 90));
					}

					GameObject go = UnityEngine.Object.Instantiate(prefab, vec, qu);
					// Every copy writes the same slot, so the slot ends up holding the last copy
					// spawned. An index past the end of the array is ignored.
					if (list != null && idx < list.Length)
					{
						list[idx] = go;
					}

					if (!string.IsNullOrEmpty(name))
					{
						go.name = name;
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// Like AddBarrel, but it only accepts cells whose FloorCount is below 6. It makes at most 49
	/// picks and places copies unrotated, with no jitter.
	/// </summary>
	protected void AddBarrelAgainstWall(GameObject prefab, int clusterCount = 1)
	{
		int tries = 50;

		while (--tries > 0)
		{
			int xCell = UnityEngine.Random.Range(mapGenerator.EdgeSize, mapGenerator.BoardWidth - mapGenerator.EdgeSize);
			int yCell = UnityEngine.Random.Range(mapGenerator.EdgeSize, mapGenerator.BoardHeight - mapGenerator.EdgeSize);


			if (mapGenerator.Map[yCell, xCell].Type == '.' && !mapGenerator.Map[yCell, xCell].Used && mapGenerator.Map[yCell, xCell].Reachable && mapGenerator.Map[yCell, xCell].FloorCount < 6)
			{
				mapGenerator.Map[yCell, xCell].Used = true;
				Vector3 vec = Vector3.zero;

				vec.x = (MapGenerator.MapUnitSize.x * xCell);
				vec.y = (-MapGenerator.MapUnitSize.y * yCell);

				for (int ii = 0; ii < clusterCount; ii++)
				{
					Quaternion qu = Quaternion.identity;

					UnityEngine.Object.Instantiate(prefab, vec, qu);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Chooses the barrel colour by level: red up to 3, green from 4 to 6, yellow from 7 to 9, and
	/// all three at level 10. Levels above 10 get no barrels.
	/// </summary>
	protected void PopulateBarrels()
	{
		if (PlayerManager.Instance.CurrentLevel <= 3)
		{
			PopulateRedBarrels();
		}
		else if (PlayerManager.Instance.CurrentLevel <= 6)
		{
			PopulateGreenBarrels();
		}
		else if (PlayerManager.Instance.CurrentLevel <= 9)
		{
			PopulateYellowBarrels();
		}
		else if (PlayerManager.Instance.CurrentLevel == 10)
		{
			PopulateRedBarrels();
			PopulateGreenBarrels();
			PopulateYellowBarrels();
		}
	}

	protected void PopulateRedBarrels()
	{
		// The integer Range gives 4 to 6 here. Scaling truncates toward zero, so with a factor of
		// 1.5 a roll of 5 gives 7, and level 10 halves that to 3.
		int numBarrels = UnityEngine.Random.Range(4, 7);
		numBarrels = (int)(numBarrels * PlayerManager.Instance.PropCountScaleFactor);
		if (PlayerManager.Instance.CurrentLevel == 10)
		{
			numBarrels /= 2;
		}

		for (int ii = 0; ii < numBarrels; ii++)
		{
			AddRedBarrel();
		}
	}

	protected void PopulateGreenBarrels()
	{
		// Green barrels roll 10 to 14 before scaling.
		int numBarrels = UnityEngine.Random.Range(10, 15);
		numBarrels = (int)(numBarrels * PlayerManager.Instance.PropCountScaleFactor);
		if (PlayerManager.Instance.CurrentLevel == 10)
		{
			numBarrels /= 2;
		}
		for (int ii = 0; ii < numBarrels; ii++)
		{
			AddGreenBarrel();
		}
	}

	protected void PopulateYellowBarrels()
	{
		// Yellow barrels roll 18 to 23 before scaling.
		int numBarrels = UnityEngine.Random.Range(18, 24);
		numBarrels = (int)(numBarrels * PlayerManager.Instance.PropCountScaleFactor);
		if (PlayerManager.Instance.CurrentLevel == 10)
		{
			numBarrels /= 2;
		}
		for (int ii = 0; ii < numBarrels; ii++)
		{
			AddYellowBarrel();
		}
	}

	/// <summary>
	/// Every crate goes through AddBarrel with rotation and the name "Crate(Clone)". There is one
	/// hackable crate, then at least one each of the heavy, Crate7 and Crate4 kinds, whose counts
	/// come from the settings' fire-rate, fire-type and fire-strength ranges.
	/// </summary>
	protected void PopulateCrates()
	{
		int numCrates = 0;
		GameObject crate = null;

		// One guaranteed Hackable
		for (int ii = 0; ii < 1; ii++)
		{
			this.AddBarrel(creationHelper.HackableCratePrefab, null, 0, true, 1, "Crate(Clone)");
		}

		// The integer Range excludes its maximum, so Min 2 and Max 4 give 2 or 3. The clamp keeps
		// the count at 1 even when the scale factor truncates it to 0.
		numCrates = UnityEngine.Random.Range(mapGenerator.settings.MinFireRateDrop, mapGenerator.settings.MaxFireRateDrop);
		numCrates = (int)(numCrates * PlayerManager.Instance.PropCountScaleFactor);
		if (numCrates < 1)
		{
			numCrates = 1;
		}
		for (int ii = 0; ii < numCrates; ii++)
		{
			this.AddBarrel(creationHelper.HeavyCratePrefab, null, 0, true, 1, "Crate(Clone)");
		}

		numCrates = UnityEngine.Random.Range(mapGenerator.settings.MinFireTypeDrop, mapGenerator.settings.MaxFireTypeDrop);
		numCrates = (int)(numCrates * PlayerManager.Instance.PropCountScaleFactor);
		if (numCrates < 1)
		{
			numCrates = 1;
		}

		for (int ii = 0; ii < numCrates; ii++)
		{
			this.AddBarrel(creationHelper.Crate7Prefab, null, 0, true, 1, "Crate(Clone)");
		}

		numCrates = UnityEngine.Random.Range(mapGenerator.settings.MinFireStrengthDrop, mapGenerator.settings.MaxFireStrengthDrop);
		numCrates = (int)(numCrates * PlayerManager.Instance.PropCountScaleFactor);
		if (numCrates < 1)
		{
			numCrates = 1;
		}

		for (int ii = 0; ii < numCrates; ii++)
		{
			this.AddBarrel(creationHelper.Crate4Prefab, null, 0, true, 1, "Crate(Clone)");
		}

		// General crates have no minimum, so a small scale factor can leave none.
		numCrates = UnityEngine.Random.Range(mapGenerator.settings.MinCrates, mapGenerator.settings.MaxCrates);
		numCrates = (int)(numCrates * PlayerManager.Instance.PropCountScaleFactor);
		for (int ii = 0; ii < numCrates; ii++)
		{
			// Each roll from 0 to 3 picks one of four crate prefabs, and each crate spawns in a
			// cluster of 1 or 2.
			switch (UnityEngine.Random.Range(0, 4))
			{
				case 0:
					crate = creationHelper.CratePrefab;
					break;

				case 1:
					crate = creationHelper.Crate2Prefab;
					break;

				case 2:
					crate = creationHelper.HardenedCratePrefab;
					break;

				case 3:
					crate = creationHelper.Crate3Prefab;
					break;
			}

			this.AddBarrel(crate, null, 0, true, UnityEngine.Random.Range(1, 3), "Crate(Clone)");
		}
	}

	/// <summary>
	/// Floor tests: '.' cells that are not secret exits, plus 'E', 'S' and 'D' cells.
	/// </summary>
	public bool IsFloor(MapCell mp)
	{
		return ((mp.Type == '.' && !mp.IsSecretExit) || mp.Type == 'E' || mp.Type == 'S' || mp.Type == 'D');
	}

	/// <summary>
	/// Secret exits count as walls, so edges are drawn around them like any other wall.
	/// </summary>
	protected bool IsWall(MapCell mp)
	{
		return (mp.Type == '#' || mp.IsSecretExit);
	}

	/// <summary>
	/// Picks the edge prefab for one side of a floor cell. Doors get the door wall. Lightning and
	/// console cells always get the first edge prefab. HangerBay otherwise uses an electric wall
	/// one time in three, and the rest pick a random edge prefab.
	/// </summary>
	private GameObject GetWallEdge(SpecialEdgeType set)
	{
		if (set == SpecialEdgeType.HasDoor)
		{
			return creationHelper.DoorWallPrefab;
		}
		else if (set == SpecialEdgeType.HasLightning || set == SpecialEdgeType.HasConsole)
		{
			return creationHelper.WallEdgePrefabs[0];
		}
		else
		{
			if (LevelManager.Instance.Theme == LevelTheme.HangerBay && UnityEngine.Random.Range(0, 3) == 0)
			{
				return creationHelper.ElectricWallPrefab;
			}

			return creationHelper.WallEdgePrefabs[UnityEngine.Random.Range(0, creationHelper.WallEdgePrefabs.Count)];
		}
	}

	/// <summary>
	/// Called just before each wall edge is drawn. The first eligible room-1 cell on a level from 1
	/// to 9 in Normal mode gets the single ship console, but only where allowConsole is true, which
	/// is the wall above the cell. Otherwise a pending door switch for room 1 or 3 is placed with
	/// the edge's rotation.
	/// </summary>
	private void CreateSwitches(int y, int x, float xx, float yy, Quaternion q, bool allowConsole)
	{
		if (PlayerManager.Instance.CurrentLevel < 10 && PlayerManager.Instance.CurrentLevel != 0 && allowConsole && PlayerManager.Instance.Mode == GameMode.Normal && !mapGenerator.Map[y, x].IsSwitch && !mapGenerator.Map[y, x].Used && !mapGenerator.Map[y, x].IsSecretExit && !hasShipConsoleSwitch && mapGenerator.Map[y, x].RoomNumber == 1)
		{
			hasShipConsoleSwitch = true;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.ShipUnlockConsole, new Vector3(xx, -yy, 0f), Quaternion.identity) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].UsedSwitch = true;
			mapGenerator.Map[y, x].Used = true;
			// Setting HasConsole here makes the GetWallEdge call that follows use the first edge
			// prefab for this edge and for the cell's later edges.
			mapGenerator.Map[y, x].SpecialEdgeType = SpecialEdgeType.HasConsole;
		}
		else if (mapGenerator.Map[y, x].RoomNumber == 1 && room1NeedsDoorSwitch)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallDoorSwitch, new Vector3(xx, -yy, 0f), q) as GameObject;
			go.GetComponent<WallDoorSwitch>().ForRoom = 1;
			room1NeedsDoorSwitch = false;
		}
		else if (mapGenerator.Map[y, x].RoomNumber == 3 && room3NeedsDoorSwitch)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallDoorSwitch, new Vector3(xx, -yy, 0f), q) as GameObject;
			go.GetComponent<WallDoorSwitch>().ForRoom = 3;
			room3NeedsDoorSwitch = false;
		}
	}

	/// <summary>
	/// Surrounds one floor cell with wall edges, inner corners and outer corners, each half a cell
	/// out from the centre. Cells with a FloorCount of 0 are skipped. All eight neighbours are read
	/// without bounds checks, so the cell must not lie on the map border.
	/// </summary>
	public void GenerateEdgesForCell(int x, int y)
	{
		float xx = MapGenerator.MapUnitSize.x * x;
		float yy = MapGenerator.MapUnitSize.y * y;

		if (mapGenerator.Map[y, x].FloorCount == 0)
		{
			return;
		}

		// Row y+1 is the neighbour below on screen, so this edge sits half a cell under the
		// centre.
		if (IsWall(mapGenerator.Map[y + 1, x]))
		{
			float yy2 = yy + MapGenerator.MapUnitSize.y * 0.5f;
			CreateSwitches(y, x, xx, yy2, Quaternion.Euler(0f, 0f, 90f), false);
			GameObject go = UnityEngine.Object.Instantiate(GetWallEdge(mapGenerator.Map[y, x].SpecialEdgeType), new Vector3(xx, -yy2, 0f), Quaternion.identity) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		// The wall above is the only side that allows the ship console. The edge is rotated 180
		// degrees to face down into the cell.
		if (IsWall(mapGenerator.Map[y - 1, x]))
		{
			float yy2 = yy - MapGenerator.MapUnitSize.y * 0.5f;
			CreateSwitches(y, x, xx, yy2, Quaternion.Euler(0f, 0f, 90f), true);
			GameObject go = UnityEngine.Object.Instantiate(GetWallEdge(mapGenerator.Map[y, x].SpecialEdgeType), new Vector3(xx, -yy2, 0f), Quaternion.Euler(0f, 0f, 180f)) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		// Side edges are rotated -90 degrees on the left and 90 degrees on the right.
		if (IsWall(mapGenerator.Map[y, x - 1]))
		{
			float xx2 = xx - MapGenerator.MapUnitSize.x * 0.5f;
			CreateSwitches(y, x, xx2, yy, Quaternion.identity, false);
			GameObject go = UnityEngine.Object.Instantiate(GetWallEdge(mapGenerator.Map[y, x].SpecialEdgeType), new Vector3(xx2, -yy, 0f), Quaternion.Euler(0f, 0f, -90f)) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y, x + 1]))
		{
			float xx2 = xx + MapGenerator.MapUnitSize.x * 0.5f;
			CreateSwitches(y, x, xx2, yy, Quaternion.identity, false);
			GameObject go = UnityEngine.Object.Instantiate(GetWallEdge(mapGenerator.Map[y, x].SpecialEdgeType), new Vector3(xx2, -yy, 0f), Quaternion.Euler(0f, 0f, 90f)) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}

		// inner corners
		if (IsWall(mapGenerator.Map[y + 1, x]) && IsWall(mapGenerator.Map[y, x - 1]))
		{
			// An inner corner goes where two adjacent sides are both walls. Sprite flips orient
			// the single corner prefab for each of the four cases.
			float yy2 = yy + MapGenerator.MapUnitSize.y * 0.5f;
			float xx2 = xx - MapGenerator.MapUnitSize.x * 0.5f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallInnerCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y + 1, x]) && IsWall(mapGenerator.Map[y, x + 1]))
		{
			float yy2 = yy + MapGenerator.MapUnitSize.y * 0.5f;
			float xx2 = xx + MapGenerator.MapUnitSize.x * 0.5f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallInnerCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipX = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y - 1, x]) && IsWall(mapGenerator.Map[y, x - 1]))
		{
			float yy2 = yy - MapGenerator.MapUnitSize.y * 0.5f;
			float xx2 = xx - MapGenerator.MapUnitSize.x * 0.5f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallInnerCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipY = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y - 1, x]) && IsWall(mapGenerator.Map[y, x + 1]))
		{
			float yy2 = yy - MapGenerator.MapUnitSize.y * 0.5f;
			float xx2 = xx + MapGenerator.MapUnitSize.x * 0.5f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallInnerCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipX = true;
			go.GetComponent<SpriteRenderer>().flipY = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}

		// outer corners
		if (IsWall(mapGenerator.Map[y + 1, x - 1]) && IsFloor(mapGenerator.Map[y, x - 1]) && IsFloor(mapGenerator.Map[y + 1, x]))
		{
			// An outer corner goes where only the diagonal cell is a wall and both cells beside it
			// are floor. The 0.505 offset puts it just beyond the half-cell edge line.
			float yy2 = yy + MapGenerator.MapUnitSize.y * 0.505f;
			float xx2 = xx - MapGenerator.MapUnitSize.x * 0.505f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallOuterCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y + 1, x + 1]) && IsFloor(mapGenerator.Map[y, x + 1]) && IsFloor(mapGenerator.Map[y + 1, x]))
		{
			float yy2 = yy + MapGenerator.MapUnitSize.y * 0.505f;
			float xx2 = xx + MapGenerator.MapUnitSize.x * 0.505f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallOuterCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipX = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y - 1, x - 1]) && IsFloor(mapGenerator.Map[y, x - 1]) && IsFloor(mapGenerator.Map[y - 1, x]))
		{
			float yy2 = yy - MapGenerator.MapUnitSize.y * 0.505f;
			float xx2 = xx - MapGenerator.MapUnitSize.x * 0.505f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallOuterCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipY = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
		if (IsWall(mapGenerator.Map[y - 1, x + 1]) && IsFloor(mapGenerator.Map[y, x + 1]) && IsFloor(mapGenerator.Map[y - 1, x]))
		{
			float yy2 = yy - MapGenerator.MapUnitSize.y * 0.505f;
			float xx2 = xx + MapGenerator.MapUnitSize.x * 0.505f;
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallOuterCornerPrefab, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			go.GetComponent<SpriteRenderer>().flipX = true;
			go.GetComponent<SpriteRenderer>().flipY = true;
			go.name = "Barrier";
			mapGenerator.Map[y, x].Edges.Add(go);
		}
	}

	/// <summary>
	/// Runs GenerateEdgesForCell for every cell that IsFloor accepts, in column-major order.
	/// </summary>
	protected void GenerateEdgeGameObjects()
	{
		wallCellRender = creationHelper.WallCellPrefab.gameObject.GetComponent<Renderer>();

		for (int xxx = 0; xxx < mapGenerator.BoardWidth; xxx++)
		{
			for (int yyy = 0; yyy < mapGenerator.BoardHeight; yyy++)
			{
				if (IsFloor(mapGenerator.Map[yyy, xxx]))
				{
					GenerateEdgesForCell(xxx, yyy);
				}
			}
		}
	}

	/// <summary>
	/// Builds prefix plus two digits: the first digit comes from the top constraint and the second
	/// from the left one. texCoord equals first*10 + second. Each call draws exactly two random
	/// numbers. Digits 0 and 3 follow a Black top edge and 1 and 2 a Red one. On the left, 0 and 1
	/// follow Black and 2 and 3 follow Red.
	/// </summary>
	protected string GetFloorTextureName(string prefix, FloorEdge up, FloorEdge left, out FloorEdge botttom, out FloorEdge right, out int texCoord)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append(prefix);
		botttom = FloorEdge.None;
		right = FloorEdge.None;
		texCoord = 0;

		// Example: up Red rolls "2", so texCoord is 20 and the bottom is Black. Then left Black
		// rolls "1", adding 1 and making the right edge Red. The result is prefix + "21" with
		// texCoord 21.
		switch (up)
		{
			case FloorEdge.None:
				// With no cell above, any of the four variants is allowed. Variants 2 and 3 leave
				// a Black bottom edge and 0 and 1 a Red one.
				int rand = UnityEngine.Random.Range(0, 4);
				sb.Append(rand.ToString());
				if (rand == 2 || rand == 3)
				{
					botttom = FloorEdge.Black;
				} else
				{
					botttom = FloorEdge.Red;
				}

				texCoord = rand * 10;

				break;

			case FloorEdge.Black:
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					sb.Append("0");
					botttom = FloorEdge.Red;
				}
				else
				{ 
					sb.Append("3");
					texCoord = 30;
					botttom = FloorEdge.Black;
				}
				break;

			case FloorEdge.Red:
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					sb.Append("1");
					texCoord = 10;
					botttom = FloorEdge.Red;
				}
				else
				{ 
					sb.Append("2");
					texCoord = 20;
					botttom = FloorEdge.Black;
				}
				break;
		}

		switch (left)
		{
			// With no cell to the left, any variant is allowed. Variants 0 and 3 leave a Black
			// right edge and 1 and 2 a Red one.
			case FloorEdge.None:
				int rand = UnityEngine.Random.Range(0, 4);
				sb.Append(rand.ToString());
				if (rand == 0 || rand == 3)
				{
					right = FloorEdge.Black;
				} else
				{
					right = FloorEdge.Red;
				}
				texCoord += rand;
				break;

			case FloorEdge.Black:
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					sb.Append("0");
					right = FloorEdge.Black;
				}
				else
				{
					sb.Append("1");
					texCoord += 1;
					right = FloorEdge.Red;
				}
				break;

			case FloorEdge.Red:
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					sb.Append("2");
					texCoord += (2);
					right = FloorEdge.Red;
				}
				else
				{
					sb.Append("3");
					texCoord += 3;
					right = FloorEdge.Black;
				}
				break;
		}

		return sb.ToString();
	}

	/// <summary>
	/// Spawns the player ship and positions it in cell units scaled by the floor prefab's bounds,
	/// with y negated like the grid. It also attaches an exit pointer when radar is enabled outside
	/// Arena mode.
	/// </summary>
	protected void ConfigurePlayer()
	{
		Renderer r = creationHelper.FloorCellPrefab.gameObject.GetComponent<Renderer>();

		GameObject go = UnityEngine.Object.Instantiate(PlayerManager.Instance.ShipPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		PlayerManager.Instance.PlayerInstance = go;
		Vector3 vec = Vector3.zero;

		// Vector2.zero means "no return position", so a stored return to cell (0, 0) falls back to
		// the start cell.
		if (PlayerManager.Instance.PlayerReturnPostion != Vector2.zero)
		{
			vec.x = PlayerManager.Instance.PlayerReturnPostion.x * r.bounds.size.x;
			vec.y = -(PlayerManager.Instance.PlayerReturnPostion.y * r.bounds.size.y);
		}
		else
		{
			vec.x = mapGenerator.startCell.x * r.bounds.size.x;
			vec.y = -(mapGenerator.startCell.y * r.bounds.size.y);
		}

		PlayerManager.Instance.PlayerStartPostion = vec;
		go.transform.position = vec;

		if (PlayerManager.Instance.EnableRadar && PlayerManager.Instance.Mode != GameMode.Arena)
		{
			Transform playerTrans = PlayerManager.Instance.PlayerInstance.transform;
			GameObject exitPointer = UnityEngine.Object.Instantiate(creationHelper.ExitPointerPrefab, playerTrans.position, Quaternion.identity) as GameObject;
			// Parenting the pointer to the player makes it move with the ship.
			exitPointer.transform.parent = playerTrans;
		}
	}
	
	/// <summary>
	/// Shades a FloorLevel 2 wall facing cells whose FloorLevel is 0 or above 2. It places a
	/// straight gradient on each such side, rotated -90 for up, 90 for down, 0 for left and 180 for
	/// right.
	/// </summary>
	private void GenerateGradientOverlayBlack(int y, int x, float xx2, float yy2)
	{
		// Put a light on top of all floors that is on <= other floor levels
		bool hasLeft = false;
		bool hasRight = false;
		bool hasUp = false;
		bool hasDown = false;
		
		if (mapGenerator.Map[y - 1, x].FloorLevel == 0 || mapGenerator.Map[y - 1, x].FloorLevel > 2)
		{
			UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -90f));
			hasUp = true;
		}

		if (mapGenerator.Map[y + 1, x].FloorLevel == 0 || mapGenerator.Map[y + 1, x].FloorLevel > 2)
		{
			UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 90f));
			hasDown = true;
		}

		if (mapGenerator.Map[y, x - 1].FloorLevel == 0 || mapGenerator.Map[y, x - 1].FloorLevel > 2)
		{
			UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.identity);
			hasLeft = true;
		}

		if (mapGenerator.Map[y, x + 1].FloorLevel == 0 || mapGenerator.Map[y, x + 1].FloorLevel > 2)
		{
			UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 180f));
			hasRight = true;
		}

		// A diagonal corner gradient is added only when neither side next to that corner already
		// has a straight gradient, so the pieces do not overlap.
		if (mapGenerator.Map[y - 1, x - 1].FloorLevel == 0 || mapGenerator.Map[y - 1, x - 1].FloorLevel > 2)
		{
			if (!hasLeft && !hasUp)
			{
				UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.identity);
			}
		}

		if (mapGenerator.Map[y - 1, x + 1].FloorLevel == 0 || mapGenerator.Map[y - 1, x + 1].FloorLevel > 2)
		{
			if (!hasRight && !hasUp)
			{
				UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -90f));
			}
		}
		
		if (mapGenerator.Map[y + 1, x - 1].FloorLevel == 0 || mapGenerator.Map[y + 1, x - 1].FloorLevel > 2)
		{
			if (!hasLeft && !hasDown)
			{
				UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 90f));
			}
		}

		if (mapGenerator.Map[y + 1, x + 1].FloorLevel == 0 || mapGenerator.Map[y + 1, x + 1].FloorLevel > 2)
		{
			if (!hasRight && !hasDown)
			{
				UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 180f));
			}
		}
	}

	/// <summary>
	/// Shades a FloorLevel 1 wall or door toward FloorLevel 2 neighbours. It places L-shaped pieces
	/// first, then straight gradients for sides the L pieces did not cover, then corner pieces
	/// where both adjacent sides are free. Every piece uses alpha 0.95.
	/// </summary>
	private void GenerateGradientOverlayGray(int y, int x, float xx2, float yy2)
	{
		// Put a light on top of all floors that is on <= other floor levels
		bool hasLeft = false;
		bool hasRight = false;
		bool hasUp = false;
		bool hasDown = false;

		// Check for L shape
		float opacity = 0.95f;
		// Example: if the cells above and to the left are both level 2, one L at -90 covers both
		// sides. The separate up and left strips and the top-left corner are then skipped. Three
		// level-2 sides produce two L pieces that share a side.
		if (mapGenerator.Map[y-1, x].FloorLevel == 2 && mapGenerator.Map[y, x - 1].FloorLevel == 2)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientLShape, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasUp = true;
			hasLeft = true;
		}

		if (mapGenerator.Map[y - 1, x].FloorLevel == 2 && mapGenerator.Map[y, x + 1].FloorLevel == 2)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientLShape, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -180f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasUp = true;
			hasRight = true;
		}

		if (mapGenerator.Map[y + 1, x].FloorLevel == 2 && mapGenerator.Map[y, x - 1].FloorLevel == 2)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientLShape, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasDown = true;
			hasLeft = true;
		}

		if (mapGenerator.Map[y + 1, x].FloorLevel == 2 && mapGenerator.Map[y, x + 1].FloorLevel == 2)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientLShape, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasDown = true;
			hasRight = true;
		}

		// Up
		if (mapGenerator.Map[y - 1, x].FloorLevel == 2 && !hasUp)
		{
			// A straight gradient is placed only for a side that no L-shape already covered.
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasUp = true;
		}

		// Down
		if (mapGenerator.Map[y + 1, x].FloorLevel == 2 && !hasDown)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasDown = true;
		}
		
		// Left
		if (mapGenerator.Map[y, x - 1].FloorLevel == 2  && !hasLeft)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasLeft = true;
		}
		
		// Right
		if (mapGenerator.Map[y, x + 1].FloorLevel == 2  && !hasRight)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradient, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 180f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
			hasRight = true;
		}

		// Corner pieces only fill diagonals where neither adjacent side has a gradient.
		if (mapGenerator.Map[y - 1, x - 1].FloorLevel == 2 && !hasLeft && !hasUp)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.identity) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;

		}

		if (mapGenerator.Map[y - 1, x + 1].FloorLevel == 2 && !hasRight && !hasUp)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, -90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
		}

		if (mapGenerator.Map[y + 1, x - 1].FloorLevel == 2 && !hasLeft && !hasDown)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 90f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
		}

		if (mapGenerator.Map[y + 1, x + 1].FloorLevel == 2 && !hasRight && !hasDown)
		{
			GameObject go = UnityEngine.Object.Instantiate(creationHelper.WallGradientCorner, new Vector3(xx2, -yy2, 0f), Quaternion.Euler(0f, 0f, 180f)) as GameObject;
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			Color c = sr.color;
			c.a = opacity;
			sr.color = c;
		}
	}
	
	/// <summary>
	/// Sets a floor cell's sprite by name and sets its brightness. A negative brightness, the
	/// default, picks a random value from 0.75 to 0.85. The cell needs a FloorGameObject and tex
	/// must be non-empty.
	/// </summary>
	protected void SetFloorTexture(MapCell cell, string tex, float brightness = -1)
	{
		if (brightness < 0)
		{
			brightness = UnityEngine.Random.Range(0.75f, 0.85f);
		}

		int length = PlayerManager.Instance.all.Length;
		Sprite sp = null;
		char tex0 = tex[0];
		int texLength = tex.Length;

		for (int ii = 0; ii < length; ii++)
		{
			Sprite sp2 = PlayerManager.Instance.all[ii];
			// Matching the first character and length first avoids most case-insensitive
			// comparisons. If no sprite has the name, the floor is left without a sprite.
			if (sp2.name[0] == tex0 && sp2.name.Length == texLength && sp2.name.Equals(tex, StringComparison.CurrentCultureIgnoreCase))
			{
				sp = sp2;
				break;
			}
		}

		SpriteRenderer sr = cell.FloorGameObject.GetComponent<SpriteRenderer>();
		sr.sprite = sp;
		cell.FloorGameObject.GetComponent<_2dxFX_ColorChange>()._ValueBrightness = brightness;
	}
}
