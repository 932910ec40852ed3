/*
 * Builds the current level's map and everything placed on it, then keeps a radar minimap and two
 * per-frame managers running. Update calls CreateMapFactory once per frame until the inherited
 * mapGenerated or mapFailed flag is set. The factory picks a builder from
 * PlayerManager.Instance.CurrentLevel: a hub layout for level 0, a random builder spread over many
 * frames for levels 1–9, a fixed arena for level 10, and a file-driven builder for levels 11–799.
 * All builders share the inherited mapGenerator grid and mark MapCell.Used as they place doors,
 * props, pickups and enemies, so each later step skips cells an earlier one took and the order of
 * steps decides who gets a cell. Enemies come from LevelManager's per-run lists, and drops are
 * then handed out to enemies and barrels that already exist.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


/// <summary>
/// Leans on LevelBase for mapGenerator, creationHelper, the mapGenerated/mapFailed flags and the
/// floor, wall and edge builders. GetLevelBase finds this component only when it sits on the object
/// named "CreationObject".
/// </summary>
public class LevelInstantiateScript : LevelBase
{

    public List<Sprite> Floors;
    public List<Sprite> Walls;
    /// <summary>
    /// PopulateEnemies hands this component to LevelManager.SelectEnemiesForRun, and the squad
    /// builders then read LevelManager's ...EnemyForRun lists rather than these per-type lists.
    /// </summary>
    public List<GameObject> RammerEnemy;
    public List<GameObject> RunnerEnemy;
    public List<GameObject> BlockerEnemy;
    public List<GameObject> ShieldEnemy;
    public List<GameObject> HealerEnemy;
    public List<GameObject> ShooterEnemy;
    public List<GameObject> PulserEnemy;
    public List<GameObject> BomberEnemy;
    public List<GameObject> DroneEnemy;
    /// <summary>
    /// BuildBossSquad reads entries 0, 1 and 2 for levels 3, 6 and 9, so the list needs at least
    /// three prefabs.
    /// </summary>
    public List<GameObject> BossEnemy;
    /// <summary>
    /// Only entry 0 of Stage1BossEnemy, Stage2BossEnemy and BossTurretsEnemy is read, all by
    /// PopulateLevel10Enemies.
    /// </summary>
    public List<GameObject> Stage1BossEnemy;
    public List<GameObject> Stage2BossEnemy;
    public List<GameObject> Stage3BossEnemy;
    public List<GameObject> BossRammersEnemy;
    public List<GameObject> BossMinionsEnemy;
    public List<GameObject> BossTurretsEnemy;
    /// <summary>
    /// Indexed by CurrentLevel - 1 at the end of PopulateEnemies, two instances per level. File
    /// levels reach that code too, so level 12 reads entry 11 and the list must be that long.
    /// </summary>
    public List<GameObject> LevelSpecificEnemy;

    public GameObject WallTurretEnemy;
    public GameObject MissileLauncherEnemy;
    /// <summary>
    /// Spawned by CreateMapFromFile on cells whose Obsticle2 is set and Obsticle1 is not, unless
    /// the cell is the main exit.
    /// </summary>
    public GameObject SnakeEnemy;

    /// <summary>
    /// Radar image. Start hides it and Update hides it again whenever its texture is null, which
    /// happens in Arena mode or before the first draw.
    /// </summary>
    public RawImage hudMap;

    /// <summary>
    /// Created on the first CreateHUDMap call at four pixels per map cell. It is then reused for
    /// every redraw, so its size comes from the board at that first call.
    /// </summary>
    private Texture2D hudMapTexture;

    //----- pre-generate -----
    private int createMapStage = 0;

    /// <summary>
    /// The column handed to GenerateWallGameObjectsInColumn during stage 3 of CreateMap. It grows
    /// by one per frame until that call reports it has finished.
    /// </summary>
    private int wallx = 0;

    /// <summary>
    /// Frame counter that runs from 0 to 9 in Update. The radar texture is rebuilt only on frames
    /// where it is 0.
    /// </summary>
    private int drawMap = 0;

    /// <summary>
    /// Runs before Start and the first Update. It flags generation in progress, clears the level
    /// stats, and points LevelManager.Instance.CurrentMap at the same grid that the builders here
    /// write through mapGenerator.
    /// </summary>
    public void Awake()
    {
        GameSettings.GeneratingMap = true;
        LevelManager.Instance.CurrentStats.Reset();
        LevelManager.Instance.CurrentMap = mapGenerator;
    }

    // Use this for initialization
    public void Start()
    {
        // The aiming reticle is shown only for controller input. Its sprite index and RGB colour
        // come from the persistent player settings.
        if (PlayerManager.Instance.persistent.inputType != InputType.Controller)
        {
            Reticle.gameObject.SetActive(false);
        }
        else
        {
            Reticle.gameObject.SetActive(true);
            Reticle.sprite = ReticleImages[PlayerManager.Instance.persistent.CurrentReticle];
            Reticle.color = new Color(PlayerManager.Instance.persistent.ReticleColorR, PlayerManager.Instance.persistent.ReticleColorG, PlayerManager.Instance.persistent.ReticleColorB);
        }

        // The shell prefab is handed to the particle manager before any level content exists.
        // CreateMapFromFile and stage 10 of CreateMap later call ResetShells on the same manager.
        ParticleManager.Instance().ShellPrefab = creationHelper.ShellPrefab;
        
        AudioManager.Instance.Initialize(audioClips);
        AudioManager.Instance.PlayMusic(Music.RandomLevel);

        // Stays hidden until CreateHUDMap turns it on after generation, and only when radar is
        // enabled.
        hudMap.gameObject.SetActive(false);

        // The bounds are strict, so levels 701 to 799 advance the tutorial stage here and level
        // 700 does not.
        if (PlayerManager.Instance.CurrentLevel > 700 && PlayerManager.Instance.CurrentLevel < 800 )
        {
            TutorialManager.Instance.NextStage();
        }
    }

    /// <summary>
    /// Repaints every map cell into hudMapTexture, then overlays the player's last recorded
    /// location and every active enemy, and assigns the texture to the radar image. Update calls it
    /// once every ten frames while radar is on.
    /// </summary>
    private void CreateHUDMap()
    {
        // The Arena gets no radar. Nulling the texture makes Update keep the image hidden on every
        // later frame.
        if (PlayerManager.Instance.Mode == GameMode.Arena)
        {
            hudMap.gameObject.SetActive(false);
            hudMap.texture = null;
            return;
        }

        hudMap.gameObject.SetActive(true);
        // A 30 by 20 board gives a 120 by 80 texture. Each map cell becomes a 4 by 4 block, drawn
        // by the private SetPixel.
        if (!hudMapTexture)
        {
            hudMapTexture = new Texture2D(mapGenerator.BoardWidth * 4, mapGenerator.BoardHeight * 4);
        }

        // Checks run in order and the first match wins. A wall bordering floor, or a single-wall
        // cell, is drawn translucent red. Any other wall is transparent, 'E' is green, a switch is
        // blue-cyan, floor '.' is opaque dark grey, and anything else is transparent.
        for (int x = 0; x < mapGenerator.BoardWidth; x++)
            for (int y = 0; y < mapGenerator.BoardHeight; y++)
            {
                if (mapGenerator.Map[y, x].Type == '#' && mapGenerator.Map[y, x].TouchedFloor)
                {
                    // The grid's row 0 is the top of the map, but texture pixel row 0 is at the
                    // bottom. The row is therefore flipped: on a 20-row board, map row 0 becomes
                    // block row 19, which is pixel rows 76 to 79.
                    SetPixel(x, mapGenerator.BoardHeight - 1 - y, new Color(0.8f,0,0, 0.3f));
                    continue;
                }
                if (mapGenerator.Map[y, x].IsSingleWallCell)
                {
                    SetPixel(x, mapGenerator.BoardHeight - 1 - y, new Color(0.8f, 0, 0, 0.3f));
                    continue;
                }
                // Walls that touch no floor stay invisible, so the radar shows only the outline of
                // the playable area.
                if (mapGenerator.Map[y, x].Type == '#')
                {
                    SetPixel(x, mapGenerator.BoardHeight -1 - y, new Color(0,0,0,0));
                    continue;
                }
                // Cells of type 'E' are painted green. This test comes after the wall tests and
                // before the switch and floor tests.
                if (mapGenerator.Map[y, x].Type == 'E')
                {
                    SetPixel(x,mapGenerator.BoardHeight - 1 - y, new Color(0, 0.7f, 0));
                    continue;
                }
                if (mapGenerator.Map[y, x].IsSwitch)
                {
                    SetPixel(x, mapGenerator.BoardHeight - 1 - y, new Color(0, 0.6f, 0.8f));
                    continue;
                }
                // Floor is the only opaque colour in the base layer, so open space stands out
                // against the transparent background.
                if (mapGenerator.Map[y, x].Type == '.')
                {
                    SetPixel(x, mapGenerator.BoardHeight - 1 - y, new Color(0.1f, 0.1f, 0.1f, 1));
                    continue;
                }
                // Every cell is written on every redraw. Because the texture is reused, this also
                // wipes the player and enemy marks left by the previous redraw.
                SetPixel(x, mapGenerator.BoardHeight - 1 - y, new Color(0, 0, 0, 0));
            }

        // Only the newest entry of pastLocations is drawn, in white. It is painted after the cells
        // so it sits on top of them.
        if (PlayerManager.Instance.pastLocations.Count > 0 )
        {
            Vector2 pastLocation = PlayerManager.Instance.pastLocations[PlayerManager.Instance.pastLocations.Count - 1];
            SetPixel((int)pastLocation.x, (int)(mapGenerator.BoardHeight - 1 - pastLocation.y), Color.white);
        }

        // Enemies are painted last, in orange, so they cover the player mark when they share a
        // cell. Destroyed entries, which Unity treats as false, and inactive objects are skipped.
        // Positions go through MapGenerator.WorldSpaceToMapSpace and get the same row flip.
        int enemyCount = LevelManager.Instance.LevelEnemies.Count;
        for (int k = 0; k < enemyCount; k++)
        {
            GameObject e = LevelManager.Instance.LevelEnemies[k];
            if (e && e.activeSelf)
            { 
                Vector2 pEnemy = MapGenerator.WorldSpaceToMapSpace(LevelManager.Instance.LevelEnemies[k].transform.position);
                SetPixel((int)pEnemy.x, (int)(mapGenerator.BoardHeight - 1 - pEnemy.y), new Color(1,0.5f,0, 1));
            }
        }

        // SetPixel changes only the CPU copy. Apply uploads the pixels so the radar image shows
        // them.
        hudMapTexture.Apply();
        hudMap.texture = hudMapTexture;
    }

    /// <summary>
    /// Returns false to make Update stop early for this frame. Returns true otherwise, including
    /// when the level is outside every handled range, in which case nothing is built and
    /// mapGenerated stays false.
    /// </summary>
    private bool CreateMapFactory()
    {
        if (createMapStage == 0)   // CreateMap builds over several frames: keep the barrels its stage 10 registered
            LevelManager.Instance.ClearBarrels();
        // These flags are cleared on every call. For staged levels that includes each frame, so a
        // stage reads only what was set during its own call.
        hasShipConsoleSwitch = false;
        hasSecretDoor = false;

        

        // Levels are dispatched by range: 0 is the hub, 1–9 are random, 10 is the fixed arena, and
        // 11–699 and 700–799 both load from a file. Negative levels and levels from 800 up match
        // no branch.
        if (PlayerManager.Instance.CurrentLevel == 0)
        {
            if (!CreateMap0())
                return false;
        }
        if (PlayerManager.Instance.CurrentLevel > 0 && PlayerManager.Instance.CurrentLevel < 10)
        {
            if (!CreateMap())
                return false;
        }
        if (PlayerManager.Instance.CurrentLevel == 10)
        {
            if (!CreateMap10())
            {
                return false;
            }
        }
        // Levels 11 to 699 and 700 to 799 both load from a file; the second range also gets a
        // tutorial stage bump in Start.
        if (PlayerManager.Instance.CurrentLevel > 10 && PlayerManager.Instance.CurrentLevel < 700)
        {
            if (!CreateMapFromFile())
                return false;
        } 
        if (PlayerManager.Instance.CurrentLevel >= 700 && PlayerManager.Instance.CurrentLevel < 800)
        {
            if (!CreateMapFromFile())
                return false;
        }
        return true;
    }

    // Update is called once per frame
    public void Update()
    {
        // The factory runs once per frame until a builder sets mapGenerated, or until CreateMap
        // gives up and sets mapFailed. Staged levels therefore take many frames to appear.
        if (!mapGenerated && !mapFailed)
        {
            // A false return skips the radar and manager updates for this frame only. CreateMap
            // has usually already advanced its stage, so the next frame carries on from there.
            if (!CreateMapFactory())
            {
                return;
            }
            // A staged level that is still building returns here. Radar drawing and the particle
            // and tutorial managers do not run until the map is complete.
            if (!mapGenerated)
            {
                return;
            }

            // Set only on the frame generation finishes, because later frames no longer enter this
            // block.
            LevelManager.Instance.CurrentStats.StartTime = Time.time;

        }

        // No radar is drawn for the hub (level 0). The 0-to-9 counter below limits redraws to
        // every tenth frame.
        if (PlayerManager.Instance.EnableRadar && PlayerManager.Instance.CurrentLevel>0)
        {
            if (drawMap == 0)
            {
                
                CreateHUDMap();
            }
        }
        // drawMap goes 0, 1, …, 9 and back to 0. Combined with the check above, the radar is
        // redrawn on frames 0, 10, 20 and so on after generation.
        drawMap++;
        if (drawMap == 10)
        {
            drawMap = 0;
        }

        // Covers the Arena case, where CreateHUDMap nulls the texture, and the case where radar is
        // off and the texture was never set.
        if (hudMap.texture == null)
        {
            hudMap.gameObject.SetActive(false);
        }

        // The particle and tutorial managers are updated from here each frame, once the map
        // exists.
        ParticleManager.Instance().Update();




        TutorialManager.Instance.Update();
    }

    /// <summary>
    /// Returns true when there is nothing to do: the shortcut is not unlocked, or this is not its
    /// level. Otherwise it turns the first suitable wall cell into a secret exit and returns true,
    /// and returns false only when no cell qualifies.
    /// </summary>
    private bool CreateShortcut(int level, bool allowed, GameObject prefab)
    {
        if (!allowed)
            return true;
        if (PlayerManager.Instance.CurrentLevel != level)
            return true;
        // Triple-wall cells are tried first, in list order. A cell qualifies if no other feature
        // has claimed it (Used) and it is not a switch cell (UsedSwitch).
        foreach(MapCell c in mapGenerator.TripleWallMapCellList)
        {
            if (!c.Used && !c.UsedSwitch)
            {
                c.Used = true;
                c.IsSecretExit = true;
                Vector3 location = Vector3.zero;
                // Map rows grow downward while world y grows upward, so the row is negated. Column
                // 5, row 8 becomes (5 × unit.x, −8 × unit.y).
                location.x = c.X * MapGenerator.MapUnitSize.x;
                location.y = -c.Y * MapGenerator.MapUnitSize.y;
                // The 3 by 3 block around the cell is indexed without bounds checks, so the chosen
                // cell must not be on the board's outer edge. The block's existing edge objects
                // are destroyed and their lists emptied.
                for(int x=-1;x<2;x++)
                    for (int y = -1; y < 2; y++)
                {
                        foreach (GameObject go in mapGenerator.Map[c.Y + y, c.X + x].Edges)
                        {
                            Destroy(go);
                        }
                        mapGenerator.Map[c.Y + y, c.X + x].Edges.Clear();
                }
                // Edges are rebuilt only for the floor cells in the block, after the centre cell
                // has been marked Used and IsSecretExit.
                for (int x = -1; x < 2; x++)
                    for (int y = -1; y < 2; y++)
                    {
                        if (IsFloor(mapGenerator.Map[c.Y + y, c.X + x]))
                        {
                            GenerateEdgesForCell(c.X + x, c.Y + y);
                        }
                    }
                // Both the shortcut door prefab and a special wall piece are spawned at the same
                // spot. The wall piece is kept on the cell and given a door sprite.
                Instantiate(prefab, location, Quaternion.identity);
                c.WallGameObject = Instantiate(creationHelper.WallSpecialPrefab, location, Quaternion.identity) as GameObject;
                SetDoorSprite(c.WallGameObject);
                return true;
            }
        }
        // The same conversion as above, falling back to double-wall cells with more than two
        // neighbouring floor cells.
        foreach (MapCell c in mapGenerator.DoubleWallMapCellList)
        {
            if (!c.Used && (c.FloorCount > 2) && !c.UsedSwitch )
            {
                c.Used = true;
                c.IsSecretExit = true;
                Vector3 location = Vector3.zero;
                location.x = c.X * MapGenerator.MapUnitSize.x;
                location.y = -c.Y * MapGenerator.MapUnitSize.y;
                for (int x = -1; x < 2; x++)
                    for (int y = -1; y < 2; y++)
                    {
                        foreach (GameObject go in mapGenerator.Map[c.Y + y, c.X + x].Edges)
                        {
                            Destroy(go);
                        }
                        mapGenerator.Map[c.Y + y, c.X + x].Edges.Clear();
                    }
                for (int x = -1; x < 2; x++)
                    for (int y = -1; y < 2; y++)
                    {
                        if (IsFloor(mapGenerator.Map[c.Y + y, c.X + x]))
                        {
                            GenerateEdgesForCell(c.X + x, c.Y + y);
                        }
                    }
                Instantiate(prefab, location, Quaternion.identity);
                c.WallGameObject = Instantiate(creationHelper.WallSpecialPrefab, location, Quaternion.identity) as GameObject;
                SetDoorSprite(c.WallGameObject);
                return true;
            }
        }
        // Stage 9 of CreateMap returns before advancing its stage when this happens, so the stage
        // is tried again on the next frame.
        return false;
    }

    /// <summary>
    /// Makes up to 21 attempts: the first pass plus twenty more while count-- stays above zero.
    /// Each attempt picks a random interior cell and spawns one health pickup on the first unused
    /// one. If every attempt lands on a used cell, nothing is spawned.
    /// </summary>
    private void GenerateLevel10Health()
    {
        int count = 20;
        int x;
        int y;
        float fx;
        float fy;

        do
        {
            // Unity's integer Random.Range excludes its upper bound, so x falls in 4..17 and y in
            // 4..11. The cell type is not checked, only Used.
            x = UnityEngine.Random.Range(4, 18);
            y = UnityEngine.Random.Range(4, 12);
            if (!mapGenerator.Map[y, x].Used)
            {
                mapGenerator.Map[y, x].Used = true;
                // The ±0.05 jitter is added to the unit size and then multiplied by the index. At
                // column 10 the offset can reach ±0.5 world units.
                fx = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * x;
                fy = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * y;
                Instantiate(creationHelper.HealthPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
                return;
            }
        } while (count-- > 0);
    }

    /// <summary>
    /// Same placement rule as GenerateLevel10Health, spawning an ammo chest instead.
    /// </summary>
    private void GenerateLevel10AmmoChest()
    {
        int count = 20;
        int x;
        int y;
        float fx;
        float fy;

        do
        {
            x = UnityEngine.Random.Range(4, 18);
            y = UnityEngine.Random.Range(4, 12);
            if (!mapGenerator.Map[y, x].Used)
            {
                mapGenerator.Map[y, x].Used = true;
                fx = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * x;
                fy = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * y;
                Instantiate(creationHelper.AmmoChestPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
                return;
            }
        } while (count-- > 0);
    }

    /// <summary>
    /// This and the two wrappers after it place one pickup through GenerateGeneric.
    /// </summary>
    private void GenerateAmmoChest()
    {
        GenerateGeneric(creationHelper.AmmoChestPrefab);
    }

    private void GenerateBomb()
    {
        GenerateGeneric(creationHelper.BombPrefab);
    }

    private void GenerateHealth()
    {
        GenerateGeneric(creationHelper.HealthPrefab);
    }

    /// <summary>
    /// Places a prefab on the first cell in sortedMapCellList that is unused, is floor, and is not
    /// in room 1, then marks that cell Used. Which cell that is depends entirely on the list's
    /// order.
    /// </summary>
    private void GenerateGeneric(GameObject prefab)
    {
        int idx = 0;

        // The scan has no upper bound, so the list must hold at least one matching cell.
        while (mapGenerator.sortedMapCellList[idx].Used || mapGenerator.sortedMapCellList[idx].Type != '.' || mapGenerator.sortedMapCellList[idx].RoomNumber == 1)
        {
            idx++;
        }

        MapCell mc = mapGenerator.sortedMapCellList[idx];

        mc.Used = true;

        // Uses the same index-scaled jitter as the level 10 pickups.
        float fx = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * mc.X;
        float fy = (MapGenerator.MapUnitSize.x + UnityEngine.Random.Range(-0.05f, 0.05f)) * mc.Y;

        Instantiate(prefab, new Vector3(fx, -fy, 0), Quaternion.identity);
    }

    /// <summary>
    /// Places the unlocked exit door at mapGenerator.exitCell and records that the current door is
    /// not locked. Both axes are scaled by MapUnitSize.x.
    /// </summary>
    private void GenerateMainDoor()
    {
        Vector3 v = Vector3.zero;
        v.x = MapGenerator.MapUnitSize.x * mapGenerator.exitCell.x;
        v.y = -MapGenerator.MapUnitSize.x * mapGenerator.exitCell.y;
        Instantiate(creationHelper.DoorUnlockedPrefab, v, Quaternion.identity);
        PlayerManager.Instance.CurrentDoorLocked = false;
    }

    /// <summary>
    /// Builds a whole file-defined level in one call: load the grid, set up the player and lights,
    /// create floor, walls and props, then scan every cell for switches, exits, snakes and
    /// scrubbers. After that come the edges and, outside tutorial mode, enemies, barrels, crates
    /// and pickups.
    /// </summary>
    private bool CreateMapFromFile()
    {
        // The level number itself is the file key, so level 12 loads "12".
        mapGenerator.GenerateLevelFromFile(PlayerManager.Instance.CurrentLevel.ToString());
        ConfigurePlayer();
        LevelManager.Instance.TurnOnLights();
        GenerateFloorGameObjects();
        GenerateWallGameObjects();
        // Props are placed before the cell scan. Door, snake and scrubber objects below are
        // spawned from cell flags alone and do not check Used.
        GenerateLevelProps();

        // Generate Doors
        for (int x = 0; x < mapGenerator.BoardWidth; x++)
            for (int y = 0; y < mapGenerator.BoardHeight; y++)
            {
                // A switch prefab is spawned on every cell flagged IsSwitch.
                if (mapGenerator.Map[y, x].IsSwitch)
                {
                    float fx = MapGenerator.MapUnitSize.x * x;
                    float fy = MapGenerator.MapUnitSize.x * y;
                    Instantiate(creationHelper.DoorSwitchPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
                }

                // In tutorial mode the main exit starts locked; in every other mode it is open.
                if (mapGenerator.Map[y, x].IsMainExit)
                {
                    float fx = MapGenerator.MapUnitSize.x * x;
                    float fy = MapGenerator.MapUnitSize.x * y;

                    if (PlayerManager.Instance.Mode == GameMode.Tutorial)
                    {
                        Instantiate(creationHelper.DoorLockedPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(creationHelper.DoorUnlockedPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
                    }
                }
                else if (!mapGenerator.Map[y, x].Obsticle1 && mapGenerator.Map[y, x].Obsticle2)
                {
                    // This branch is the else of the main-exit test, so a main-exit cell never
                    // gets a snake even if its obstacle flags would allow one.
                    float fx = MapGenerator.MapUnitSize.x * x;
                    float fy = MapGenerator.MapUnitSize.x * y;
                    Instantiate(SnakeEnemy, new Vector3(fx, -fy, 0), Quaternion.identity);
                }

                // Scrubber cells get the same FloorHole1D prefab that AddScrubberProp uses on
                // random levels.
                if (mapGenerator.Map[y, x].Scrubber)
                {
                    float fx = MapGenerator.MapUnitSize.x * x;
                    float fy = MapGenerator.MapUnitSize.x * y;
                    Instantiate(creationHelper.FloorHole1D, new Vector3(fx, -fy, 0), Quaternion.identity);
                }
            }

        // Edges are generated after the cell scan, and enemies and pickups are added only after
        // that.
        GenerateEdgeGameObjects();

        // Tutorial levels get no enemies, barrels, crates or pickups. Because PopulatePickups runs
        // after PopulateEnemies and PopulateBarrels, drops are handed out to objects that already
        // exist.
        if (PlayerManager.Instance.Mode != GameMode.Tutorial)
        {
            PopulateEnemies();
            PopulateBarrels();
            PopulateCrates();
            PopulatePickups();
        }



        ParticleManager.Instance().ResetShells();
        // A forced collection runs before gameplay starts, so the garbage from building does not
        // trigger a collection mid-level.
        System.GC.Collect();
        

        // Setting mapGenerated stops Update from calling the factory again. GeneratingMap is
        // cleared to mark generation as finished.
        mapGenerated = true;
        GameSettings.GeneratingMap = false;
        return true;
    }
    
    /// <summary>
    /// Builds the hub in a single call. Which consoles and doors appear depends on the player's
    /// attempt count, upgrades and core state.
    /// </summary>
    private bool CreateMap0()
    {
        // Features unlock by attempt count: the arena after more than 1 attempt, daily after more
        // than 2, and the ship selector after more than 4. With Attempts = 3 the arena and daily
        // entries appear, but not the ship selector unless the player has upgrades.
        bool arena = PlayerManager.Instance.persistent.Attempts > 1;
        bool daily = PlayerManager.Instance.persistent.Attempts > 2;
        bool shipup = PlayerManager.Instance.persistent.Attempts > 4 || PlayerManager.Instance.persistent.HasUpgrades;
        // Owning upgrades forces both the arena and the ship selector on, whatever the attempt
        // count.
        if (PlayerManager.Instance.persistent.HasUpgrades)
        {
            arena = true;
            shipup = true;
        }
        mapGenerator.GenerateLevel0Map(arena, daily, shipup);
        ConfigurePlayer();
        LevelManager.Instance.TurnOnLights();
        GenerateFloorGameObjects();
        GenerateWallGameObjects();

        float fx;
        float fy;

        GameObject go = null;

        // The transfer pad at cell (8, 6) has three looks. It is inactive once the powerup has
        // been grabbed; otherwise it is the broken active pad if the powerup was destroyed, or the
        // normal active pad.
        fx = MapGenerator.MapUnitSize.x * 8;
        fy = MapGenerator.MapUnitSize.y * 6;
        if (!PlayerManager.Instance.grabbedPowerup)
        {
            if (PlayerManager.Instance.destroyedPowerup)
            {
                go = Instantiate(creationHelper.BrokenTransferPadOn, new Vector3(fx, -fy, 0), Quaternion.identity);
            }
            else
            {
                    go = Instantiate(creationHelper.TransferPadOn, new Vector3(fx, -fy, 0), Quaternion.identity);
                }
        }
        else
        {
            go = Instantiate(creationHelper.TransferPad, new Vector3(fx, -fy, 0), Quaternion.identity);
        }


        // Ship-selector menu cell at (5, 6). Its door type is set on the spawned MenuCellScript.
        if (shipup)
        {
            fx = MapGenerator.MapUnitSize.x * 5;
            fy = MapGenerator.MapUnitSize.y * 6;
            go = Instantiate(creationHelper.MenuCell, new Vector3(fx, -fy, 0), Quaternion.identity);
            go.GetComponent<MenuCellScript>().doorType = MenuCellScript.DoorType.ShipSelector;
        }

        // Only fx is changed, so fy still holds the row-6 value set above and the daily menu cell
        // lands at (11, 6).
        if (daily)
        {
            fx = MapGenerator.MapUnitSize.x * 11;
            go = Instantiate(creationHelper.MenuCell, new Vector3(fx, -fy, 0), Quaternion.identity);
            go.GetComponent<MenuCellScript>().doorType = MenuCellScript.DoorType.Daily;
        }
        // Exit door at (8, 10), unlocked only while the player carries the core.
        fx = MapGenerator.MapUnitSize.x * 8;
        fy = MapGenerator.MapUnitSize.y * 10;
        if (PlayerManager.Instance.PlayerHasCore)
        {
            Instantiate(creationHelper.DoorUnlockedPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
        }
        else
        {
            Instantiate(creationHelper.DoorLockedPrefab, new Vector3(fx, -fy, 0), Quaternion.identity);
        }

        // The "Barrier" name is given to the ship-unlock console at (7, 5.5), half a cell above
        // row 6.
        if (arena)
        {
            fx = MapGenerator.MapUnitSize.x * 7;
            fy = MapGenerator.MapUnitSize.y * 5.5f;
            go = Instantiate(creationHelper.ShipUnlockConsole, new Vector3(fx, -fy, 0), Quaternion.identity);
            go.name = "Barrier";
            // the Arena's door (PlayerScript.GotoNextLevel: 999), which nothing else made
            go = Instantiate(creationHelper.GreenDoorPrefab, new Vector3(MapGenerator.MapUnitSize.x * 9, -MapGenerator.MapUnitSize.y * 5, 0), Quaternion.identity);
            go.GetComponent<DoorUnlockedScript>().NextLevel = 999;
        }

        // If the core was never dropped, it sits in its holder near (8, 4), rotated 90 degrees.
        if (!PlayerManager.Instance.droppedCore)
        {
            fx = MapGenerator.MapUnitSize.x * 8;
            fy = MapGenerator.MapUnitSize.y * 4.25f;
            Instantiate(creationHelper.Atom1c, new Vector3(fx, -fy, 0), Quaternion.Euler(0,0,90));
            fx = MapGenerator.MapUnitSize.x * 8;
            fy = MapGenerator.MapUnitSize.y * 4f;
            Instantiate(creationHelper.Atom1cHolder, new Vector3(fx, -fy, 0), Quaternion.identity);
        }
        else
        {
            // If the core was dropped and not picked up again, it is recreated at its saved
            // position and rotation and shrunk.
            if (!PlayerManager.Instance.PlayerHasCore)
            {
                go = Instantiate(creationHelper.Atom1c, PlayerManager.Instance.corePosition, PlayerManager.Instance.coreRotation) as GameObject;
                go.GetComponent<Atom1cScript>().Shrink();
            }
        }


        // No props, enemies or pickups are generated for the hub. Edges are built last, after
        // every placed object.
        GenerateEdgeGameObjects();
        
        System.GC.Collect();

        mapGenerated = true;
        GameSettings.GeneratingMap = false;
        return true;
    }

    /// <summary>
    /// Builds the fixed level 10 arena in one call, then fills it with bosses, turrets, platoons,
    /// barrels, crates and 6 rounds of ammo chests and health.
    /// </summary>
    private bool CreateMap10()
    {
        mapGenerator.GenerateLevel10Map();
        LevelManager.Instance.TurnOnLights();
        GenerateFloorGameObjects();
        GenerateWallGameObjects();
        GenerateEdgeGameObjects();
        // The enemy list and the three 16-slot barrel arrays and their indices are reset before
        // anything is populated, so nothing from a previous level is counted or indexed.
        LevelManager.Instance.LevelEnemies.Clear();

        LevelManager.Instance.RedBarrels = new GameObject[16];
        LevelManager.Instance.YellowBarrels = new GameObject[16];
        LevelManager.Instance.GreenBarrels = new GameObject[16];

        LevelManager.Instance.GreenIdx = 0;
        LevelManager.Instance.RedIdx = 0;
        LevelManager.Instance.YellowIdx = 0;

        // Unlike the file and staged builders, the player is set up only after floor, walls and
        // edges exist.
        ConfigurePlayer();

        PopulateLevel10Enemies();
        PopulateBarrels();
        PopulateCrates();

        // Each round makes one ammo-chest attempt and one health attempt. Up to 6 of each appear,
        // fewer if their 21 random tries all hit used cells.
        for (int i = 0; i < 6; i++)
        {
            GenerateLevel10AmmoChest();
            GenerateLevel10Health();
        }

        System.GC.Collect();

        mapGenerated = true;
        GameSettings.GeneratingMap = false;
        return true;
    }

    private bool CreateMapTest()
    {
        mapGenerator.GenerateTestMap();
        LevelManager.Instance.TurnOnLights();
        GenerateFloorGameObjects();
        GenerateWallGameObjects();
        GenerateEdgeGameObjects();
        ConfigurePlayer();
        System.GC.Collect();

        mapGenerated = true;
        GameSettings.GeneratingMap = false;
        return true;
    }


    /// <summary>
    /// Builds levels 1–9 over many frames. createMapStage selects one step per call and is advanced
    /// after it, so each frame does a small share of the work. Stage 14 sets mapGenerated, and the
    /// counter then sits at 15.
    /// </summary>
    private bool CreateMap()
    {

        // Stage 0 resets the per-room switch flags, seeds the random generator, and retries the
        // four-room layout until it succeeds.
        if (createMapStage == 0)
        {

            room1NeedsDoorSwitch = false;
            room3NeedsDoorSwitch = false;
            int counter = 1;

            // The seed is set before the layout attempts, so every random choice made during
            // generation follows from it.
            SetSeed();

            do
            {

                // counter starts at 1 and is bumped before each try, which allows 1999 calls to
                // GenerateMapWith4Rooms. On the next pass it exceeds 2000, mapFailed is set, and
                // Update stops calling the factory.
                if (++counter > 2000)
                {
                    mapFailed = true;
                    return false;
                }
            } while (!mapGenerator.GenerateMapWith4Rooms());

            createMapStage++;
            return true;
        
        }
        else if (createMapStage == 1)
        {

            // Floor objects get a frame of their own, before any wall objects.
            GenerateFloorGameObjects();
            createMapStage++;
            return true;
        
        }
        else if (createMapStage == 2)
        {

            GenerateWallGameObjectsOnFloors();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 3)
        {
            // One wall column is built per frame. When the call reports the walls are finished,
            // the stage advances. Otherwise wallx moves on and the method drops to its final
            // return true.
            if (GenerateWallGameObjectsInColumn(wallx))
            {
                createMapStage++;
                return true;
            }
            else
            {
                wallx++;
            }
        }
        else if (createMapStage == 4)
        {

            // Each of stages 4 to 7 does one job per frame: hangar doors, then one ammo chest via
            // GenerateGeneric, then the main exit door, then level props.
            GenerateHangarDoors();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 5)
        {
            GenerateAmmoChest();

            createMapStage++;
            return true;
        }
        else if (createMapStage == 6)
        {
            GenerateMainDoor();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 7)
        {
            GenerateLevelProps();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 8)
        {

            

            // The stage is advanced before the checks, so a false return below only ends this
            // frame's Update early and the next frame continues with stage 9.
            GenerateEdgeGameObjects();
            createMapStage++;
            // hasShipConsoleSwitch was cleared by CreateMapFactory at the start of this call, so
            // only code run during this call can set it.
            if (!hasShipConsoleSwitch)
                return false;
            // On level 3 the check also depends on the room 1 and room 3 switch flags.
            if (PlayerManager.Instance.CurrentLevel == 3)
            {
                if (room1NeedsDoorSwitch || room3NeedsDoorSwitch)
                    return false;
            }
            return true;
        }
        else if (createMapStage == 9)
        {
            // An extra health pickup is placed when the player starts the level with Health /
            // MaxHealth below 0.1.
            if (PlayerManager.Instance.Health / PlayerManager.Instance.MaxHealth < 0.1)
            {
                GenerateHealth();
            }
            // Each unlocked shortcut is offered only on its own level: green on 1, yellow on 4,
            // purple on 7. A false return comes before createMapStage++, so this whole stage runs
            // again next frame.
            if (!CreateShortcut(1, PlayerManager.Instance.persistent.Has1To4Door || false, creationHelper.GreenDoorPrefab))
            {
                return false;
            }
            if (!CreateShortcut(4, PlayerManager.Instance.persistent.Has4To7Door || false, creationHelper.YellowDoorPrefab))
            {
                return false;
            }
            if (!CreateShortcut(7, PlayerManager.Instance.persistent.Has7to10Door || false, creationHelper.PurpleDoorPrefab))
            {
                return false;
            }

            // From level 2 on, the lights go out with a 1-in-7 chance (Range(0,7) == 0), or always
            // when AlwaysLightsOut is set.
            if (PlayerManager.Instance.CurrentLevel != 1)
            {
                if (UnityEngine.Random.Range(0, 7) == 0 || PlayerManager.Instance.AlwaysLightsOut)
                {
                    LevelManager.Instance.TurnOffLights();
                }

            }
            // Separately, from level 2 on, scrubbers are switched off for the level with a 1-in-4
            // chance.
            if (PlayerManager.Instance.CurrentLevel != 1 && UnityEngine.Random.Range(0, 4) == 0)
            {
                LevelManager.Instance.CurrentStats.ScrubbersOn = false;
            }

            // The player is set up only after every map object from the earlier stages exists.
            ConfigurePlayer();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 10)
        {
            // The enemy list and the three 16-slot barrel arrays are reset right before
            // population, so counts and barrel indices start at zero for this level.
            LevelManager.Instance.LevelEnemies.Clear();
        
            LevelManager.Instance.RedBarrels = new GameObject[16];
            LevelManager.Instance.YellowBarrels = new GameObject[16];
            LevelManager.Instance.GreenBarrels = new GameObject[16];

            LevelManager.Instance.GreenIdx = 0;
            LevelManager.Instance.RedIdx = 0;
            LevelManager.Instance.YellowIdx = 0;

            PopulateEnemies();
            PopulateBarrels();
            PopulateCrates();
            PopulatePickups();
            ParticleManager.Instance().ResetShells();
            createMapStage++;
            return true;
        
        }
        else if (createMapStage == 11)
        {
            // Stages 11 to 14 each pre-populate one ammo pool per frame: light, medium, heavy,
            // then pellets.
            AmmoManager.Instance.PrePopulateLight();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 12)
        {
            AmmoManager.Instance.PrePopulateMedium();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 13)
        {
            AmmoManager.Instance.PrePopulateHeavy();
            createMapStage++;
            return true;
        }
        else if (createMapStage == 14)
        {
            // The last stage forces a collection and sets mapGenerated, which ends the per-frame
            // factory calls in Update.
            AmmoManager.Instance.PrePopulatePellets();
            System.GC.Collect();
            mapGenerated = true;
            GameSettings.GeneratingMap = false;
            createMapStage++;
            return true;
        }
            // Reached while stage 3 is still working through columns, and by any call made after
            // stage 14.
            return true;
    }

    private void ConvertCellToFloor(int x, int y, bool wallAboveBelow)
    {
        LevelManager.Instance.CurrentMap.Map[y, x].Type = '.';
        LevelManager.Instance.CurrentMap.Map[y, x].Used = true;
        if (wallAboveBelow)
        {
            if (LevelManager.Instance.CurrentMap.Map[y + 1, x].Type != '.')
            {
                LevelManager.Instance.CurrentMap.Map[y + 1, x].Type = '#';
                LevelManager.Instance.CurrentMap.Map[y + 1, x].FloorLevel = 1;
            }
            if (LevelManager.Instance.CurrentMap.Map[y - 1, x].Type != '.')
            {
                LevelManager.Instance.CurrentMap.Map[y - 1, x].Type = '#';
                LevelManager.Instance.CurrentMap.Map[y - 1, x].FloorLevel = 1;
            }
        }
        else
        {
            if (LevelManager.Instance.CurrentMap.Map[y, x + 1].Type != '.')
            {
                LevelManager.Instance.CurrentMap.Map[y, x + 1].Type = '#';
                LevelManager.Instance.CurrentMap.Map[y, x + 1].FloorLevel = 1;
            }
            if (LevelManager.Instance.CurrentMap.Map[y, x - 1].Type != '.')
            {
                LevelManager.Instance.CurrentMap.Map[y, x - 1].Type = '#';
                LevelManager.Instance.CurrentMap.Map[y, x - 1].FloorLevel = 1;
            }
        }
    }

    /// <summary>
    /// Looks up the object named "CreationObject" and returns its LevelInstantiateScript if it has
    /// one, otherwise its ArenaInstantiateScript, otherwise null.
    /// </summary>
    public static LevelBase GetLevelBase()
    {
        GameObject g = GameObject.Find("CreationObject");
        var ls = g.GetComponent<LevelInstantiateScript>();
        if (ls != null)
        {
            return ls;
        }
        var aes = g.GetComponent<ArenaInstantiateScript>();
        if (aes != null)
        {
            return aes;
        }
        return null;
    }
            
    /// <summary>
    /// Fills the 4 by 4 block for map cell (x, y) with colour c. For (2, 5) that is pixels 8..11
    /// across and 20..23 up. The texture's bounds are not checked.
    /// </summary>
    private void SetPixel(int x, int y, Color c)
    {
        int count = 4;
        for (int xx = 0; xx < count; xx++)
            for (int yy = 0; yy < count; yy++)
            {
                hudMapTexture.SetPixel(x * count + xx, y * count + yy, c);
            }
    }

    /// <summary>
    /// Adds count enemies, scaled by difficulty, taken from list. Each one is redrawn at random
    /// until its strength matches es, is EnemyStrength.Any, or 500 draws have been spent. forcedIdx
    /// pins the draw to one entry.
    /// </summary>
    private void BuildSquadN(int count, List<GameObject> list, EnemyStrength es, int forcedIdx=-1)
    {
        // A zero count, a null list or an empty list adds nothing, so callers can pass per-run
        // lists that may be empty.
        if (count == 0 || list == null || list.Count == 0)
        {
            return;
        }
        // Mathf.Round sends halves to the even neighbour. A count of 10 at scale 1.25 gives 12.5,
        // rounded to 12; a count of 7 at scale 1.5 gives 10.5, rounded to 10.
        count = (int)Mathf.Round(((float)count) * PlayerManager.Instance.EnemyCountScaleFactor);
        for (int c = 0; c < count; c++)
        {
            GameObject g = null;
            int fail = 0;
            do
            {
                fail++;
                int idx = UnityEngine.Random.Range(0, list.Count);
                if (forcedIdx >= 0)
                {
                    idx = forcedIdx;
                }
                g = list[idx];
            } while ((EnemyBaseScript.GetBaseScript(g).Strength != es) && ((EnemyBaseScript.GetBaseScript(g).Strength != EnemyStrength.Any) && fail < 500));
            AddEnemyOfType(g);
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound. Light and Any therefore always give 7
    /// rammers, while Medium and Heavy give 6 or 7, each before scaling.
    /// </summary>
    private void BuildRammerSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Light:
            case EnemyStrength.Any:
                BuildSquadN(UnityEngine.Random.Range(7, 8), LevelManager.Instance.RammerEnemyForRun, es);
                break;

            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(6, 8), LevelManager.Instance.RammerEnemyForRun, es);
                break;

            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(6, 8), LevelManager.Instance.RammerEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Every strength gives 3 or 4 runners before scaling.
    /// </summary>
    private void BuildRunnerSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Light:
            case EnemyStrength.Any:
                BuildSquadN(UnityEngine.Random.Range(3, 5), LevelManager.Instance.RunnerEnemyForRun, es);
                break;
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(3, 5), LevelManager.Instance.RunnerEnemyForRun, es);
                break;
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(3, 5), LevelManager.Instance.RunnerEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Random.Range(2, 2) returns 2 and Range(3, 3) returns 3. Light has no case, so a Light
    /// blocker squad adds nobody.
    /// </summary>
    private void BuildBlockerSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Any:
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(2, 2), LevelManager.Instance.BlockerEnemyForRun, es);
                break;
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(3, 3), LevelManager.Instance.BlockerEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Always 4 shields, and only for Any or Heavy. Light and Medium add nobody.
    /// </summary>
    private void BuildShieldSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Any:
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(4,4), LevelManager.Instance.ShieldEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Always 4 healers, and only for Any or Heavy. Light and Medium add nobody.
    /// </summary>
    private void BuildHealerSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Any:
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(4,4), LevelManager.Instance.HealerEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Before scaling: 6 shooters for Light and Any, 7 for Medium, 4 for Heavy.
    /// </summary>
    private void BuildShooterSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Light:
            case EnemyStrength.Any:
                BuildSquadN(UnityEngine.Random.Range(6, 7), LevelManager.Instance.ShooterEnemyForRun, es);
                break;
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(7, 8), LevelManager.Instance.ShooterEnemyForRun, es);
                break;
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(4, 5), LevelManager.Instance.ShooterEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// 4 pulsers for Any and Medium, 5 for Heavy, and none for Light.
    /// </summary>
    private void BuildPulserSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Any:
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(4, 5), LevelManager.Instance.PulserEnemyForRun, es);
                break;
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(5, 6), LevelManager.Instance.PulserEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Always 2 bombers, and only for Any or Medium.
    /// </summary>
    private void BuildBomberSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Any:
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(2,3), LevelManager.Instance.BomberEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// 4 drones for Light, Any and Medium, and 3 or 4 for Heavy.
    /// </summary>
    private void BuildDroneSquad(EnemyStrength es)
    {
        switch (es)
        {
            case EnemyStrength.Light:
            case EnemyStrength.Any:
                BuildSquadN(UnityEngine.Random.Range(4, 5), LevelManager.Instance.DroneEnemyForRun, es);
                break;
            case EnemyStrength.Medium:
                BuildSquadN(UnityEngine.Random.Range(4, 5), LevelManager.Instance.DroneEnemyForRun, es);
                break;
            case EnemyStrength.Heavy:
                BuildSquadN(UnityEngine.Random.Range(3, 5), LevelManager.Instance.DroneEnemyForRun, es);
                break;
        }
    }

    /// <summary>
    /// Adds the boss only on levels 3, 6 and 9, forcing BossEnemy entry 0, 1 or 2. Other levels get
    /// no boss from here.
    /// </summary>
    private void BuildBossSquad(EnemyStrength es)
    {
        if (PlayerManager.Instance.CurrentLevel == 3)
        {
            BuildSquadN(1, BossEnemy, es, 0);
        }
        if (PlayerManager.Instance.CurrentLevel == 6)
        {
            BuildSquadN(1, BossEnemy, es, 1);
        }
        if (PlayerManager.Instance.CurrentLevel == 9)
        {
            BuildSquadN(1, BossEnemy, es, 2);
        }
    }

    private void BuildRammerPlatoon(EnemyStrength es) { BuildRammerSquad(es); }
    /// <summary>
    /// Random.Range(0, 3) == 0 holds one time in three, so drones appear one time in three and
    /// runners otherwise.
    /// </summary>
    private void BuildDroneRunnerPlatoon(EnemyStrength es)
    {
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            BuildDroneSquad(es);
        }
        else
        {
            BuildRunnerSquad(es);
        }
    }
    private void BuildShooterPlatoon(EnemyStrength es) { BuildShooterSquad(es); }
    /// <summary>
    /// Blockers one time in three, rammers otherwise. Blockers add nobody at Light strength.
    /// </summary>
    private void BuildBlockerRammerPlatoon(EnemyStrength es)
    {
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            BuildBlockerSquad(es);
        }
        else
        {
            BuildRammerSquad(es);
        }
    }
    /// <summary>
    /// A 50/50 choice between a pulser squad and a bomber squad at the given strength.
    /// </summary>
    private void BuildBomberPulserPlatoon(EnemyStrength es)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            BuildPulserSquad(es);
        }
        else
        {
            BuildBomberSquad(es);
        }
    }
    /// <summary>
    /// A 50/50 choice between shields and healers. Both add nobody below Heavy strength, unless es
    /// is Any.
    /// </summary>
    private void BuildHealerShieldPlatoon(EnemyStrength es)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            BuildShieldSquad(es);
        }
        else
        {
            BuildHealerSquad(es);
        }
    }
    /// <summary>
    /// A 50/50 choice between blockers and pulsers at the given strength.
    /// </summary>
    private void BuildBlockerPulserPlatoon(EnemyStrength es)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            BuildBlockerSquad(es);
        }
        else
        {
            BuildPulserSquad(es);
        }

    }

    private void BuildCompany1()
    {
        BuildRammerPlatoon(EnemyStrength.Light);
        BuildDroneRunnerPlatoon(EnemyStrength.Light);
        BuildShooterPlatoon(EnemyStrength.Light);
        BuildBossSquad(EnemyStrength.Heavy);
    }

    private void BuildCompany2()
    {
        BuildRammerPlatoon(EnemyStrength.Light);
        BuildDroneRunnerPlatoon(EnemyStrength.Medium);
        BuildShooterPlatoon(EnemyStrength.Medium);
        BuildBlockerRammerPlatoon(EnemyStrength.Medium);
        BuildBomberPulserPlatoon(EnemyStrength.Medium);
        BuildBossSquad(EnemyStrength.Heavy);
    }

    private void BuildCompany3()
    {
        BuildRammerPlatoon(EnemyStrength.Light);
        BuildShooterPlatoon(EnemyStrength.Light);
        BuildShooterPlatoon(EnemyStrength.Medium);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            BuildBlockerPulserPlatoon(EnemyStrength.Heavy);
        }
        else
        {
            BuildDroneRunnerPlatoon(EnemyStrength.Heavy);
        }

        BuildRammerPlatoon(EnemyStrength.Heavy);
        BuildShooterPlatoon(EnemyStrength.Heavy);
        BuildHealerShieldPlatoon(EnemyStrength.Heavy);
        BuildBossSquad(EnemyStrength.Heavy);
    }

    private void BuildCompany4()
    {
    }

    private void BuildCompany5()
    {
    }

    /// <summary>
    /// Fills the per-run enemy lists, prunes the cell list, then adds the fixed squad mix for
    /// levels 1–9 plus two level-specific enemies.
    /// </summary>
    private void PopulateEnemies()
    {
        // Must run before any ...EnemyForRun list below is read.
        LevelManager.Instance.SelectEnemiesForRun(this);

        // The cells are collected first and removed in a second loop, because removing from a List
        // inside its own foreach throws. Afterwards AllMapCellsList holds only unused, reachable
        // floor cells.
        List<MapCell> removeThese = new List<MapCell>(512);
        foreach (MapCell mc in mapGenerator.AllMapCellsList)
        {
            if (mc.Used || (mc.Type != '.') || !mc.Reachable)
            {
                removeThese.Add(mc);
            }
        }

        foreach (MapCell mc in removeThese)
        {
            mapGenerator.AllMapCellsList.Remove(mc);
        }


        if (PlayerManager.Instance.CurrentLevel == 1)
        {
            BuildSquadN(10, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Light);
            BuildSquadN(4, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Light);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Light);
        }
        else if (PlayerManager.Instance.CurrentLevel == 2)
        {
            BuildSquadN(10, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Light);
            BuildSquadN(8, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Light);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Light);
        }
        else if (PlayerManager.Instance.CurrentLevel == 3)
        {
            BuildBossSquad(EnemyStrength.Heavy);
            BuildSquadN(11, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Light);
            BuildSquadN(11, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Light);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Light);
        }
        else if (PlayerManager.Instance.CurrentLevel == 4)
        {
            // Level 4 decides by coin flip between drones and pulsers and records the choice in
            // runHasPulsar on LevelManager. Levels 5, 6 and 9 read that flag, so the same family
            // appears through the rest of the run.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                LevelManager.Instance.runHasPulsar = false;
                BuildSquadN(9, LevelManager.Instance.DroneEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                LevelManager.Instance.runHasPulsar = true;
                BuildSquadN(9, LevelManager.Instance.PulserEnemyForRun, EnemyStrength.Medium);
            }
            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Light);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Medium);
        }
        else if (PlayerManager.Instance.CurrentLevel == 5)
        {
            BuildSquadN(6, LevelManager.Instance.BomberEnemyForRun, EnemyStrength.Medium);
            // Follows the drone-or-pulser choice made on level 4.
            if (!LevelManager.Instance.runHasPulsar)
            {
                BuildSquadN(8, LevelManager.Instance.DroneEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                BuildSquadN(8, LevelManager.Instance.PulserEnemyForRun, EnemyStrength.Medium);
            }
            BuildSquadN(5, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(5, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Medium);
        }
        else if (PlayerManager.Instance.CurrentLevel == 6)
        {
            BuildBossSquad(EnemyStrength.Heavy);
            BuildSquadN(5, LevelManager.Instance.BomberEnemyForRun, EnemyStrength.Medium);
            if (!LevelManager.Instance.runHasPulsar)
            {
                BuildSquadN(10, LevelManager.Instance.DroneEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                BuildSquadN(10, LevelManager.Instance.PulserEnemyForRun, EnemyStrength.Medium);
            }
            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Light);
            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Light);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Medium);
        }
        else if (PlayerManager.Instance.CurrentLevel == 7)
        {
            // Level 7 picks healers with extra rammers, or shields with extra shooters, and
            // records the choice in runHasShield for levels 8 and 9.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                LevelManager.Instance.runHasShield = false;
                BuildSquadN(10, LevelManager.Instance.HealerEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                LevelManager.Instance.runHasShield = true;
                BuildSquadN(10, LevelManager.Instance.ShieldEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            }
            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Heavy);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Heavy);

            BuildSquadN(3, LevelManager.Instance.BomberEnemyForRun, EnemyStrength.Medium);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Heavy);
        }
        else if (PlayerManager.Instance.CurrentLevel == 8)
        {
            BuildSquadN(8, LevelManager.Instance.BlockerEnemyForRun, EnemyStrength.Heavy);

            // Level 8 keeps level 7's pairing: healers with rammers, or shields with shooters.
            if (!LevelManager.Instance.runHasShield)
            {
                BuildSquadN(9, LevelManager.Instance.HealerEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                BuildSquadN(9, LevelManager.Instance.ShieldEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            }

            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Heavy);
            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Heavy);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Heavy);
        }
        else if (PlayerManager.Instance.CurrentLevel == 9)
        {
            BuildBossSquad(EnemyStrength.Heavy);
            BuildSquadN(6, LevelManager.Instance.BlockerEnemyForRun, EnemyStrength.Heavy);

            // On level 9 the pairing is the other way round: healers come with shooters and
            // shields come with rammers.
            if (!LevelManager.Instance.runHasShield)
            {
                BuildSquadN(10 , LevelManager.Instance.HealerEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                BuildSquadN(10, LevelManager.Instance.ShieldEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(6, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Medium);
            }
            if (LevelManager.Instance.runHasPulsar)
            {
                BuildSquadN(2, LevelManager.Instance.PulserEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(3, LevelManager.Instance.PulserEnemyForRun, EnemyStrength.Medium);
            }
            else
            {
                BuildSquadN(2, LevelManager.Instance.DroneEnemyForRun, EnemyStrength.Heavy);
                BuildSquadN(3, LevelManager.Instance.DroneEnemyForRun, EnemyStrength.Medium);
            }

            BuildSquadN(3, LevelManager.Instance.ShooterEnemyForRun, EnemyStrength.Heavy);
            BuildSquadN(3, LevelManager.Instance.RammerEnemyForRun, EnemyStrength.Heavy);
            BuildSquadN(4, LevelManager.Instance.RunnerEnemyForRun, EnemyStrength.Heavy);
        }

        // Every level from 1 up except 10 gets two copies of its level-specific enemy. These are
        // added directly, without the difficulty scaling BuildSquadN applies.
        if (PlayerManager.Instance.CurrentLevel >= 1 && PlayerManager.Instance.CurrentLevel != 10)
        {
            AddEnemyOfType(LevelSpecificEnemy[PlayerManager.Instance.CurrentLevel - 1]);
            AddEnemyOfType(LevelSpecificEnemy[PlayerManager.Instance.CurrentLevel - 1]);
        }
    }

    /// <summary>
    /// Level 10 places its bosses and turrets at fixed cells. Each direct Instantiate is followed
    /// by its own EnemiesCreated increment: 1 main boss, 8 turrets and 2 secondary bosses, 11 in
    /// all. Four scaled platoons are added after them.
    /// </summary>
    private void PopulateLevel10Enemies()
    {
        LevelManager.Instance.SelectEnemiesForRun(this);

        // Main Boss
        float fx = MapGenerator.MapUnitSize.x * 7;
        float fy = MapGenerator.MapUnitSize.x * 28;

        // The main boss stands at column 10.5, row 14, half a cell to the right of column 10.
        fx = MapGenerator.MapUnitSize.x * 10.5f;
        fy = MapGenerator.MapUnitSize.x * 14f;
        

        GameObject go = Instantiate(Stage1BossEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;


        fx = MapGenerator.MapUnitSize.x * 6;
        fy = MapGenerator.MapUnitSize.x * 15;

        // The eight turrets sit in columns 6 and 15, in pairs at rows 15/17 and 27/29.
        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 6;
        fy = MapGenerator.MapUnitSize.x * 17;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 15;
        fy = MapGenerator.MapUnitSize.x * 15;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 15;
        fy = MapGenerator.MapUnitSize.x * 17;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 6;
        fy = MapGenerator.MapUnitSize.x * 27;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 6;
        fy = MapGenerator.MapUnitSize.x * 29;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 15;
        fy = MapGenerator.MapUnitSize.x * 27;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 15;
        fy = MapGenerator.MapUnitSize.x * 29;

        go = Instantiate(BossTurretsEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        LevelManager.Instance.CurrentStats.EnemiesCreated++;

        fx = MapGenerator.MapUnitSize.x * 6;
        fy = MapGenerator.MapUnitSize.x * 6;

        // The two secondary bosses are named "BossA" and "BossB".
        go = Instantiate(Stage2BossEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        go.name = "BossA";
        LevelManager.Instance.CurrentStats.EnemiesCreated++;


        fx = MapGenerator.MapUnitSize.x * 15;
        fy = MapGenerator.MapUnitSize.x * 9;

        go = Instantiate(Stage2BossEnemy[0], new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
        go.name = "BossB";
        LevelManager.Instance.CurrentStats.EnemiesCreated++;


        // Before scaling: 6 light shooters, 7 medium shooters, 7 light rammers and 6 or 7 medium
        // rammers.
        BuildShooterPlatoon(EnemyStrength.Light);
        BuildShooterPlatoon(EnemyStrength.Medium);
        BuildRammerPlatoon(EnemyStrength.Light);
        BuildRammerPlatoon(EnemyStrength.Medium);
    }

    /// <summary>
    /// Bombs are handed out first, then ammo, then health. Each enemy carries at most one of these
    /// three drops, so earlier calls take eligible enemies away from later ones. The two barrel
    /// drops are independent of the enemy drops.
    /// </summary>
    private void PopulatePickups()
    {
        PopulateBombPickups();
        PopulateAmmoPickups();
        PopulateHealthPickups();
        PopulateAmmoStrPickups();
        PopulateAmmoRatePickups();
    }

    /// <summary>
    /// Flags random enemies to drop ammo. It makes at most 150 draws, skipping destroyed enemies
    /// and enemies already carrying a drop, and stops once the target is met.
    /// </summary>
    private void PopulateAmmoPickups()
    {
        if (LevelManager.Instance.LevelEnemies.Count == 0)
        {
            return;
        }

        // The target is 5 plus AdditionalAmmoDrop, capped at the enemy count. With 3 enemies and a
        // target of 5, only 3 are attempted.
        int ammo =  5 + PlayerManager.Instance.AdditionalAmmoDrop;
        int counter = 0;
        if (ammo > LevelManager.Instance.LevelEnemies.Count)
        {
            ammo = LevelManager.Instance.LevelEnemies.Count;
        }
        int index;
        GameObject enemy;
        EnemyHealthScript ehs;
        do
        {
            index = UnityEngine.Random.Range(0, LevelManager.Instance.LevelEnemies.Count);
            enemy = LevelManager.Instance.LevelEnemies[index];
            if ( enemy)
            { 
                ehs = enemy.GetComponent<EnemyHealthScript>();
                // An enemy qualifies only if it carries none of the three drops. Repeat draws of
                // the same enemy therefore cost a try without adding anything.
                if ((!ehs.GiveAmmo) && (!ehs.GiveBomb) && (!ehs.GiveHealth))
                {
                    ehs.GiveAmmo=true;
                    ammo--;
                }
            }
            if (ammo <= 0)
            {
                break;
            }
        } while (++counter < 150);
    }    

    /// <summary>
    /// Same scheme as ammo, but with at most 50 draws.
    /// </summary>
    private void PopulateBombPickups()
    {
        if (LevelManager.Instance.LevelEnemies.Count == 0)
        {
            return;
        }

        // With AdditionalBombDrop = b, the exclusive upper bound makes the target b or b + 1.
        int bombs =  UnityEngine.Random.Range(0 + PlayerManager.Instance.AdditionalBombDrop, 2 + PlayerManager.Instance.AdditionalBombDrop);
        int counter = 0;
        if (bombs > LevelManager.Instance.LevelEnemies.Count)
        {
            bombs = LevelManager.Instance.LevelEnemies.Count;
        }
        int index;
        GameObject enemy;
        EnemyHealthScript ehs;
        do
        {
            index = UnityEngine.Random.Range(0, LevelManager.Instance.LevelEnemies.Count);
            
            enemy = LevelManager.Instance.LevelEnemies[index];
            if (enemy)
            {
                ehs = enemy.GetComponent<EnemyHealthScript>();
                if ((!ehs.GiveAmmo) && (!ehs.GiveBomb) && (!ehs.GiveHealth))
                {
                    ehs.GiveBomb = true;
                    bombs--;
                }
            }
            if (bombs <= 0)
            {
                break;
            }
        } while (++counter < 50);
    }

    private void PopulateHealthPickups()
    {
        if (LevelManager.Instance.LevelEnemies.Count == 0)
        {
            return;
        }

        // The target is 2 plus AdditionalHealthDrop, capped at the enemy count, with at most 150
        // draws.
        int health = 2 + PlayerManager.Instance.AdditionalHealthDrop;
        int counter = 0;
        if (health > LevelManager.Instance.LevelEnemies.Count)
        {
            health = LevelManager.Instance.LevelEnemies.Count;
        }
        int index;
        GameObject enemy;
        EnemyHealthScript ehs;
        do
        {
            index = UnityEngine.Random.Range(0, LevelManager.Instance.LevelEnemies.Count);
            enemy = LevelManager.Instance.LevelEnemies[index];
            if (enemy)
            {
                ehs = enemy.GetComponent<EnemyHealthScript>();
                if ((!ehs.GiveAmmo) && (!ehs.GiveBomb) && (!ehs.GiveHealth))
                {
                    ehs.GiveHealth = true;
                    health--;
                }
            }
            if (health <= 0)
            {
                break;
            }
        } while (++counter < 150);
    }

    /// <summary>
    /// Flags yellow barrels to drop a pickup, using the same random-draw scheme as the enemy drops.
    /// </summary>
    private void PopulateAmmoStrPickups()
    {
        if (LevelManager.Instance.YellowBarrels.Length == 0)
        {
            return;
        }

        int ammostr = UnityEngine.Random.Range(0, 2);
        int counter = 0;
        // The cap uses the array length, and that counts empty slots: a 16-slot array with 3
        // barrels still reports 16. Empty slots are skipped inside the loop.
        if (ammostr > LevelManager.Instance.YellowBarrels.Length)
        {
            ammostr = LevelManager.Instance.YellowBarrels.Length;
        }
        int index;
        GameObject barrel;
        YellowBarrelHealthScript barrelHealth;
        do
        {
            index = UnityEngine.Random.Range(0, LevelManager.Instance.YellowBarrels.Length);
            barrel = LevelManager.Instance.YellowBarrels[index];
            if (barrel)
            {
                barrelHealth = barrel.GetComponent<YellowBarrelHealthScript>();
                if ((!barrelHealth.GivePickup))
                {
                    barrelHealth.GivePickup = true;
                    ammostr--;
                }
            }
            if (ammostr <= 0)
            {
                break;
            }
        } while (++counter < 150);
    }

    /// <summary>
    /// The same scheme for red barrels, with a target of 1 or 2 (Random.Range(1, 3)) and at most 50
    /// draws.
    /// </summary>
    private void PopulateAmmoRatePickups()
    {
        if (LevelManager.Instance.RedBarrels.Length == 0)
        {
            return;
        }

        int ammorate = UnityEngine.Random.Range(1, 3);
        int counter = 0;
        if (ammorate > LevelManager.Instance.RedBarrels.Length)
        {
            ammorate = LevelManager.Instance.RedBarrels.Length;
        }
        int index;
        GameObject barrel;
        RedBarrelHealth barrelHealth;
        do
        {
            index = UnityEngine.Random.Range(0, LevelManager.Instance.RedBarrels.Length);
            barrel = LevelManager.Instance.RedBarrels[index];
            if (barrel)
            {
                barrelHealth = barrel.GetComponent<RedBarrelHealth>();
                if ((!barrelHealth.GivePickup))
                {
                    barrelHealth.GivePickup = true;
                    ammorate--;
                }
            }
            if (ammorate <= 0)
            {
                break;
            }
        } while (++counter < 50);
    }

    /// <summary>
    /// Places single-cell props on random unused cells from cells. Each prop gets a random prefab
    /// from list, an optional random 90-degree turn, and the "FloorE2" floor texture under it.
    /// Placed cells are marked Used.
    /// </summary>
    private void GenerateSingleCellProp(List<MapCell> cells, List<GameObject> list, int min, int max, bool randomRotate = false)
    {
        if (cells.Count == 0 || list.Count == 0)
        {
            return;
        }

        int count = 500;
        // The number placed is the smaller of the two limits. With 5 and a list of 6 cells (6 / 2
        // = 3), 3 props are placed; with 5 and 40 cells, 5 are placed.
        int propCount = System.Math.Min(min, max);
        for (int x = 0; x < propCount; )
        {
            // Decrementing before the test allows 499 draws. Picks that hit used cells still
            // consume draws, so crowded lists can end with fewer props.
            if (--count == 0)
            {
                return;
            }

            // Draws may repeat the same cell; a repeat is rejected by the Used check below.
            MapCell c = cells[UnityEngine.Random.Range(0, cells.Count)];
            if (!c.Used)
            {
                c.Used = true;
                x++;
                Quaternion rotation = Quaternion.identity;
                if (randomRotate && UnityEngine.Random.Range(0, 2) == 0)
                {
                    rotation = Quaternion.Euler(0, 0, 90);
                }

                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;
                Instantiate(list[UnityEngine.Random.Range(0, list.Count)], new Vector3(fx, -fy, 0), rotation);
                // The floor texture under each prop is replaced with "FloorE2".
                SetFloorTexture(c, "FloorE2");
            }
        }
    }

    private void GenerateQuadCellProp(List<MapCell> cells, List<GameObject> list, int min, int max)
    {
        if (cells.Count == 0 || list.Count == 0)
        {
            return;
        }

        int count = 500;
        int propCount = System.Math.Min(min, max);
        for (int x = 0; x < propCount; )
        {
            if (--count == 0)
            {
                return;
            }

            MapCell c = cells[UnityEngine.Random.Range(0, cells.Count)];
            if (!c.Used && mapGenerator.Map[c.Y, c.X + 1].floorType == FloorType.ClearFloor && !mapGenerator.Map[c.Y, c.X + 1].Used && mapGenerator.Map[c.Y + 1, c.X].floorType == FloorType.ClearFloor && !mapGenerator.Map[c.Y + 1, c.X].Used && mapGenerator.Map[c.Y + 1, c.X + 1].floorType == FloorType.ClearFloor && !mapGenerator.Map[c.Y + 1, c.X + 1].Used)
            {
                c.Used = true;
                mapGenerator.Map[c.Y, c.X + 1].Used = true;
                mapGenerator.Map[c.Y + 1, c.X].Used = true;
                mapGenerator.Map[c.Y + 1, c.X + 1].Used = true;
                x++;

                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;
                fx = fx + MapGenerator.MapUnitSize.x * 0.5f;
                fy = fy + MapGenerator.MapUnitSize.y * 0.5f;

                Instantiate(list[UnityEngine.Random.Range(0, list.Count)], new Vector3(fx, -fy, 0), Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// A two-cell prop needs the picked cell and its right neighbour, which must be ClearFloor and
    /// unused. The prefab is centred half a cell to the right, and both cells get matching
    /// left/right floor textures.
    /// </summary>
    private void GenerateWideCellProp(List<MapCell> cells, List<GameObject> list, int min, int max)
    {
        if (cells.Count == 0 || list.Count == 0)
        {
            return;
        }

        int count = 500;
        int propCount = System.Math.Min(min, max);
        for (int x = 0; x < propCount; )
        {
            if (--count == 0)
            {
                return;
            }

            MapCell c = cells[UnityEngine.Random.Range(0, cells.Count)];
            // Reads column X + 1 without a bounds check. Callers pass zero-wall cells, whose
            // right-hand neighbour is expected to exist.
            if (!c.Used && mapGenerator.Map[c.Y, c.X + 1].floorType == FloorType.ClearFloor && !mapGenerator.Map[c.Y, c.X + 1].Used)
            {
                c.Used = true;
                mapGenerator.Map[c.Y, c.X + 1].Used = true;
                x++;

                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;
                fx = fx + MapGenerator.MapUnitSize.x * 0.5f;

                Instantiate(list[UnityEngine.Random.Range(0, list.Count)], new Vector3(fx, -fy, 0), Quaternion.identity);
                // One alpha value between 0.75 and 0.85 is shared by both halves, so the two
                // textures match.
                float alpha = UnityEngine.Random.Range(0.75f, 0.85f);
                SetFloorTexture(c, "FloorE2xLeft", alpha);
                SetFloorTexture(mapGenerator.Map[c.Y, c.X + 1], "FloorE2xRight", alpha);
            }
        }
    }

    /// <summary>
    /// The vertical version of GenerateWideCellProp. It claims the cell below, shifts the prefab
    /// half a cell down, and applies top/bottom floor textures, with an optional 90-degree turn.
    /// </summary>
    private void GenerateTallCellProp(List<MapCell> cells, List<GameObject> list, int min, int max, bool randomRotate = false)
    {
        if (cells.Count == 0 || list.Count == 0)
        {
            return;
        }

        int count = 500;
        int propCount = System.Math.Min(min, max);
        for (int x = 0; x < propCount; )
        {
            if (--count == 0)
            {
                return;
            }

            MapCell c = cells[UnityEngine.Random.Range(0, cells.Count)];
            // The neighbour below must be ClearFloor and unused. It is marked Used together with
            // the picked cell.
            if (!c.Used && mapGenerator.Map[c.Y + 1, c.X].floorType == FloorType.ClearFloor && !mapGenerator.Map[c.Y + 1, c.X].Used)
            {
                c.Used = true;
                mapGenerator.Map[c.Y + 1, c.X].Used = true;
                x++;

                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;
                fy = fy + MapGenerator.MapUnitSize.y * 0.5f;

                Quaternion rotation = Quaternion.identity;
                if (randomRotate && UnityEngine.Random.Range(0, 2) == 0)
                {
                    rotation = Quaternion.Euler(0, 0, 90);
                }
                Instantiate(list[UnityEngine.Random.Range(0, list.Count)], new Vector3(fx, -fy, 0), rotation);
                float alpha = UnityEngine.Random.Range(0.75f, 0.85f);
                SetFloorTexture(c, "FloorE2xTop", alpha);
                SetFloorTexture(mapGenerator.Map[c.Y + 1, c.X], "FloorE2xBottom", alpha);
            }
        }
    }

    /// <summary>
    /// Places FloorHole1D scrubbers on triple-wall cells: the smaller of min and half that list's
    /// size. With 3 triple-wall cells, 3 / 2 = 1, so one is placed.
    /// </summary>
    private void AddScrubberProp(int min)
    {
        List<GameObject> list = new List<GameObject>(2);
        list.Add(creationHelper.FloorHole1D);
        GenerateSingleCellProp(mapGenerator.TripleWallMapCellList, list, min, mapGenerator.TripleWallMapCellList.Count / 2);
    }

    /// <summary>
    /// Props for levels 1–3, 11 and 13: scrubbers, up to 2 flamethrowers, theme-driven moving
    /// doors, one tall vent, and up to 5 floor holes of a single variant.
    /// </summary>
    void GenerateLevelProps_Group1()
    {
        AddScrubberProp(2);
        List<GameObject> list = new List<GameObject>(2);
        list.Add(creationHelper.FlameThrower);
        GenerateSingleCellProp(mapGenerator.ZeroWallMapCellList, list, 2, mapGenerator.ZeroWallMapCellList.Count / 2);

        // moving doors

        

        if ( LevelManager.Instance.Theme == LevelTheme.EngineeringPurple)
        {
            // Each pass tries one vertical and one horizontal door and can add 0, 1 or 2. The
            // count can overshoot, for example 7 + 2 = 9. skip caps the work at 99 passes when few
            // corridors qualify.
            int count = 0;
            int skip = 100;
            while (count < 8 && (--skip > 0))
            {
                count += AddVerticalMovingDoor();
                count += AddHorizontalMovingDoor();
            }
        }
        if (LevelManager.Instance.Theme == LevelTheme.EngineeringRed)
        {
            int count = 0;
            int skip = 100;
            while (count < 6 && (--skip > 0))
            {
                count += AddVerticalMovingDoor();
                count += AddHorizontalMovingDoor();
            }
        }

        List<GameObject> list2 = new List<GameObject>(2);
        list2.Add(creationHelper.TallVent);
        // Math.Min(1, 1) means at most one tall vent is placed.
        GenerateTallCellProp(mapGenerator.ZeroWallMapCellList, list2, 1, 1, false);

        List<GameObject> list3 = new List<GameObject>(2);
        // One floor-hole variant (C, E or F) is chosen for the whole level, so all its holes
        // match.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                list3.Add(creationHelper.FloorHole1C);
                break;
            case 1:
                list3.Add(creationHelper.FloorHole1E);
                break;
            case 2:
                list3.Add(creationHelper.FloorHole1F);
                break;
        }
        GenerateSingleCellProp(mapGenerator.ZeroWallMapCellList, list3, 5, mapGenerator.ZeroWallMapCellList.Count / 2);
    }

    /// <summary>
    /// Places one Tesla coil in the given room. It takes the first unused zero-wall cell, then the
    /// first single-wall cell with at least 5 neighbouring floor cells, then the same for
    /// double-wall cells. If none fits, nothing is placed.
    /// </summary>
    private void AddTeslaToRoom(int room)
    {
        foreach (MapCell c in mapGenerator.ZeroWallMapCellList)
        {
            if (!c.Used && (c.RoomNumber == room))
            {
                c.Used = true;
                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;
                Instantiate(creationHelper.TeslaCoil, new Vector3(fx, -fy, 0), Quaternion.identity);
                return;
            }
        }
        foreach (MapCell c in mapGenerator.SingleWallMapCellList)
        {
            if (!c.Used && (c.RoomNumber == room))
            {
                if (c.FloorCount >= 5)
                {
                    c.Used = true;
                    float fx = MapGenerator.MapUnitSize.x * c.X;
                    float fy = MapGenerator.MapUnitSize.y * c.Y;
                    Instantiate(creationHelper.TeslaCoil, new Vector3(fx, -fy, 0), Quaternion.identity);
                    return;
                }
            }
        }
        foreach (MapCell c in mapGenerator.DoubleWallMapCellList)
        {
            if (!c.Used && (c.RoomNumber == room))
            {
                if (c.FloorCount >= 5)
                {
                    c.Used = true;
                    float fx = MapGenerator.MapUnitSize.x * c.X;
                    float fy = MapGenerator.MapUnitSize.y * c.Y;
                    Instantiate(creationHelper.TeslaCoil, new Vector3(fx, -fy, 0), Quaternion.identity);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// These wrappers return 1 when a lightning door was placed and 0 otherwise, so the caller's
    /// loop can count successes.
    /// </summary>
    private int AddVerticalLightning()
    {
        int x;
        int y;
        GameObject go = AddVerticalPrefab(creationHelper.LightningDoorV, out x, out y, SpecialEdgeType.HasLightning);
        return go == null ? 0 : 1;
    }
    private int AddHorizontalLightning()
    {
        int x;
        int y;
        GameObject go = AddHorizontalPrefab(creationHelper.LightningDoorH, out x, out y, SpecialEdgeType.HasLightning);
        return go == null ? 0 : 1;
    }

    /// <summary>
    /// Places a moving door in a vertical corridor. Its path runs from one cell above the door's
    /// top cell to two cells below it: for a door at row 10, from row 9 to row 12, with world y
    /// negated.
    /// </summary>
    private int AddVerticalMovingDoor()
    {
        int x;
        int y;
        GameObject go = AddVerticalPrefab(creationHelper.MovingDoor, out x, out y, SpecialEdgeType.HasDoor);
        if (go)
        {
            // The column stays the same; only the row changes between the start and end points.
            int x1 = x; 
            int y1 = y - 1;
            int x2 = x; 
            int y2 = y + 2;
            float st_x = MapGenerator.MapUnitSize.x * x1;
            float st_y = MapGenerator.MapUnitSize.y * y1;
            float en_x = MapGenerator.MapUnitSize.x * x2;
            float en_y = MapGenerator.MapUnitSize.y * y2;


            go.name = "Barrier";
            MovingDoorScript door = go.GetComponent<MovingDoorScript>();
            door.IsHorizontal = false;
            door.StartLocation = new Vector3(st_x, -st_y, 0);
            door.EndLocation = new Vector3(en_x, -en_y, 0);


            return 1;
        }
        return 0;
    }
    /// <summary>
    /// The horizontal version: the path runs from one column left of the door's first cell to two
    /// columns right of it, on the same row.
    /// </summary>
    private int AddHorizontalMovingDoor()
    {
        int x;
        int y;
        GameObject go = AddHorizontalPrefab(creationHelper.MovingDoor, out x, out y, SpecialEdgeType.HasDoor);
        if (go)
        {

            // For a door at column 10 the path runs from column 9 to column 12.
            int x1 = x - 1; int y1 = y;
            int x2 = x + 2; int y2 = y;

            float st_x = MapGenerator.MapUnitSize.x * x1;
            float st_y = MapGenerator.MapUnitSize.y * y1;
            float en_x = MapGenerator.MapUnitSize.x * x2;
            float en_y = MapGenerator.MapUnitSize.y * y2;


            go.name = "Barrier";
            MovingDoorScript door = go.GetComponent<MovingDoorScript>();
            door.IsHorizontal = true;
            door.StartLocation = new Vector3(st_x, -st_y, 0);
            door.EndLocation = new Vector3(en_x, -en_y, 0);

            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Scans single-wall cells in list order for a two-cell vertical opening and places prefab on
    /// its top cell. Both cells are marked Used and given the special-edge type, and the top cell's
    /// coordinates are returned. Returns null with (0, 0) when no cell is chosen.
    /// </summary>
    private GameObject AddVerticalPrefab(GameObject prefab, out int x, out int y, SpecialEdgeType set)
    {
        // Each qualifying cell is accepted with a 1-in-3 chance. Repeated calls therefore spread
        // doors along the list instead of always taking the first match, and a call can return
        // null even when candidates exist.
        foreach (MapCell c in mapGenerator.SingleWallMapCellList)
        {
            if (c.Y >= 1)
            {
                MapCell c2 = mapGenerator.Map[c.Y - 1, c.X];
                // The top cell must be unused and of type WallAbove, and the cell above it must
                // not be a single-wall cell. The c.Y >= 1 guard keeps that lookup inside the grid.
                if ( !c.Used && c.floorType == FloorType.WallAbove && !c2.IsSingleWallCell && UnityEngine.Random.Range(0,3)==0)
                {
                    // The cell below must be unused and of type WallBelow, and the cell two rows
                    // down must not be a single-wall cell. These rows are read without a bounds
                    // check.
                    MapCell c3 = mapGenerator.Map[c.Y + 1, c.X];
                    MapCell c4 = mapGenerator.Map[c.Y + 2, c.X];
                    if ( !c3.Used && c3.floorType == FloorType.WallBelow && !c4.IsSingleWallCell)
                    {
                        x = c.X;
                        y = c.Y;
                        c.Used = true;
                        c3.Used = true;
                        c.SpecialEdgeType = set;
                        c3.SpecialEdgeType = set;
                        float fx = MapGenerator.MapUnitSize.x * c.X;
                        float fy = MapGenerator.MapUnitSize.y * c.Y;
                        return Instantiate(prefab, new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
                    }
                }
            }
        }
        x = 0;
        y = 0;
        return null;
    }

    /// <summary>
    /// The horizontal version: it needs a WallLeft cell followed by a WallRight cell, with
    /// non-single-wall cells on the outer sides.
    /// </summary>
    private GameObject AddHorizontalPrefab(GameObject prefab, out int x, out int y, SpecialEdgeType set)
    {
        foreach (MapCell c in mapGenerator.SingleWallMapCellList)
        {
            if (c.X >= 1)
            {
                MapCell c1 = mapGenerator.Map[c.Y, c.X - 1];
                if (!c.Used && c.floorType == FloorType.WallLeft && !c1.IsSingleWallCell && UnityEngine.Random.Range(0,3)==0)
                {
                    MapCell c3 = mapGenerator.Map[c.Y, c.X + 1];
                    MapCell c4 = mapGenerator.Map[c.Y, c.X + 2];
                    if (!c3.Used && c3.floorType == FloorType.WallRight && !c4.IsSingleWallCell)
                    {
                        x = c.X;
                        y = c.Y;
                        c.Used = true;
                        c3.Used = true;
                        c.SpecialEdgeType = set;
                        c3.SpecialEdgeType = set;
                        float fx = MapGenerator.MapUnitSize.x * c.X;
                        float fy = MapGenerator.MapUnitSize.y * c.Y;
                        return Instantiate(prefab, new Vector3(fx, -fy, 0), Quaternion.identity) as GameObject;
                    }
                }
            }
        }
        x = 0;
        y = 0;
        return null;
    }

    /// <summary>
    /// Props for levels 4–6 and 15: scrubbers, theme-dependent Tesla coils and lightning doors,
    /// wide consoles, and single-cell consoles.
    /// </summary>
    void GenerateLevelProps_Group2()
    {
        AddScrubberProp(2);

        // The Electrical theme puts one Tesla coil in each of rooms 2, 3 and 4, using
        // AddTeslaToRoom's fallback order.
        if (LevelManager.Instance.Theme == LevelTheme.Electrical)
        {
            AddTeslaToRoom(2);
            AddTeslaToRoom(3);
            AddTeslaToRoom(4);
        }
        // Electrical2 aims for 8 lightning doors and Electrical3 for 4, within the same 99-pass
        // budget as the moving doors. Both then add a Tesla coil in room 4.
        if (LevelManager.Instance.Theme == LevelTheme.Electrical2)
        {
            int count = 0;
            int skip = 100;
            while (count < 8 && (--skip > 0))
            {
                count += AddVerticalLightning();
                count += AddHorizontalLightning();
            }
            AddTeslaToRoom(4);
        }
        if (LevelManager.Instance.Theme == LevelTheme.Electrical3)
        {
            int count = 0;
            int skip = 100;
            while (count < 4 && (--skip > 0))
            {
                count += AddVerticalLightning();
                count += AddHorizontalLightning();
            }
            AddTeslaToRoom(4);
        }





        List<GameObject> list3 = new List<GameObject>(2);
        // On level 5 with hacking allowed, up to 2 Sigc consoles take the place of the usual
        // ConsoleB props, of which up to 6 are placed otherwise.
        if (PlayerManager.Instance.CurrentLevel == 5 && PlayerManager.Instance.AllowHacking)
        {
            list3.Add(creationHelper.ConsoleSigc);
            GenerateWideCellProp(mapGenerator.ZeroWallMapCellList, list3, 2, mapGenerator.ZeroWallMapCellList.Count / 2);
        }
        else
        {
            list3.Add(creationHelper.ConsoleB);
            GenerateWideCellProp(mapGenerator.ZeroWallMapCellList, list3, 6, mapGenerator.ZeroWallMapCellList.Count / 2);
        }
        // ConsoleA goes first on triple-wall cells: the smaller of 4 and a fifth of that list. It
        // then goes on zero-wall cells, capped at 2 and at half the triple-wall list's size.
        List<GameObject> list4 = new List<GameObject>(2);
        list4.Add(creationHelper.ConsoleA);
        GenerateSingleCellProp(mapGenerator.TripleWallMapCellList, list4, 4, mapGenerator.TripleWallMapCellList.Count / 5);
        GenerateSingleCellProp(mapGenerator.ZeroWallMapCellList, list4, 2, mapGenerator.TripleWallMapCellList.Count / 2);
    }

    /// <summary>
    /// Props for levels 7–9, 17 and 19: scrubbers, floor holes, tubes and pipes, using single, wide
    /// and tall placements. Several of them get random 90-degree turns.
    /// </summary>
    void GenerateLevelProps_Group3()
    {
        // Scrubbers
        AddScrubberProp(2);

        List<GameObject> list1 = new List<GameObject>(4);
        list1.Add(creationHelper.FloorHole1B);
        list1.Add(creationHelper.FloorHole1F);
        GenerateSingleCellProp(mapGenerator.ZeroWallMapCellList, list1, 3, mapGenerator.ZeroWallMapCellList.Count / 2);

        List<GameObject> list2 = new List<GameObject>(4);
        list2.Add(creationHelper.Tube);
        GenerateSingleCellProp(mapGenerator.TripleWallMapCellList, list2, 3, mapGenerator.TripleWallMapCellList.Count / 2, true);

        List<GameObject> list7 = new List<GameObject>(4);
        list7.Add(creationHelper.TubeE);
        GenerateWideCellProp(mapGenerator.ZeroWallMapCellList, list7, 2, mapGenerator.ZeroWallMapCellList.Count / 2);

        List<GameObject> list6 = new List<GameObject>(4);
        list6.Add(creationHelper.TubeTwoCell);
        GenerateTallCellProp(mapGenerator.ZeroWallMapCellList, list6, 2, mapGenerator.ZeroWallMapCellList.Count / 2);

        List<GameObject> list4 = new List<GameObject>(4);
        list4.Add(creationHelper.Tube);
        list4.Add(creationHelper.Pipes);
        GenerateSingleCellProp(mapGenerator.ZeroWallMapCellList, list4, 2, mapGenerator.ZeroWallMapCellList.Count / 2, true);

    }

    void GenerateTurrets()
    {
        for (int i = 0; i < 3; i++)
        {
            MapCell c = null;
            int count = 100;
            while (count > 0 && ((c == null) || (c.Used || (c.floorType != FloorType.WallBelow))))
            {
                count--;
                c = mapGenerator.SingleWallMapCellList[UnityEngine.Random.Range(0, mapGenerator.SingleWallMapCellList.Count)];
            }
            if (c != null && !c.Used && c.floorType == FloorType.WallBelow)
            {
                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.x * ((float)c.Y+0.47f);
                Instantiate(WallTurretEnemy, new Vector3(fx, -fy, 0), Quaternion.identity);
                c.Used = true;
            }
        }

        for (int i = 0; i < 6; i++)
        {
            int count = 100;
            while ((--count)>0)
            {
                MapCell c = mapGenerator.SingleWallMapCellList[UnityEngine.Random.Range(0, mapGenerator.SingleWallMapCellList.Count)];
                if (c != null && !c.Used && c.floorType == FloorType.WallAbove)
                {
                    float fx = MapGenerator.MapUnitSize.x * c.X;
                    float fy = MapGenerator.MapUnitSize.x * ((float)c.Y-0.47f);
                    GameObject  go = Instantiate(WallTurretEnemy, new Vector3(fx, -fy, 0), Quaternion.Euler(0,0,-180)) as GameObject;
                    if (go)
                    {
                        go.GetComponent<EnemyWallTurret>().Invert = true;
                        c.Used = true;
                        break;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Adds the room 1 transfer pad on levels below 10, then the prop group for the level's band.
    /// Levels 0 and 10 get nothing here.
    /// </summary>
    private void GenerateLevelProps()
    {
        // Levels 0 and 10 build their own fixed content.
        if (PlayerManager.Instance.CurrentLevel == 0 || PlayerManager.Instance.CurrentLevel == 10)
        {
            return;
        }
        int skip = 50;
        // Up to 500 random room 1 cells are drawn to find an unused floor cell for the transfer
        // pad. If the loop runs skip down to 0, no pad is placed.
        if (PlayerManager.Instance.CurrentLevel < 10) {
            skip = 500;
            MapCell c = mapGenerator.Room1MapCellList[UnityEngine.Random.Range(0, mapGenerator.Room1MapCellList.Count)];
            while ((c.Used || (c.Type != '.')) && --skip > 0)
            {
                c = mapGenerator.Room1MapCellList[UnityEngine.Random.Range(0, mapGenerator.Room1MapCellList.Count)];
            }
            if (skip > 0)
            {
                float fx = MapGenerator.MapUnitSize.x * c.X;
                float fy = MapGenerator.MapUnitSize.y * c.Y;

                // The pad is placed active when the player can still receive an upgrade, and
                // inactive otherwise.
                if (PlayerManager.Instance.CanHaveUpgrade)
                {
                    Instantiate(creationHelper.TransferPadOn, new Vector3(fx, -fy, 0), Quaternion.identity);
                }
                else
                {
                    Instantiate(creationHelper.TransferPad, new Vector3(fx, -fy, 0), Quaternion.identity);
                }

                // Any dust object on the pad's cell is destroyed, and the cell is marked Used so
                // later props skip it.
                if (c.Dust!=null)
                {
                    Destroy(c.Dust);
                    c.Dust = null;
                }
                c.Used = true;
            }
        }
        // Levels 1–3, 4–6 and 7–9 each map to one prop group. The branches below give the same
        // groups to file levels 11, 13, 15, 17 and 19. Other file levels get no props from here.
        if (PlayerManager.Instance.CurrentLevel > 0 && PlayerManager.Instance.CurrentLevel <= 3)  // Level 1-3
        {
            GenerateLevelProps_Group1();
        }
        else if (PlayerManager.Instance.CurrentLevel > 3 && PlayerManager.Instance.CurrentLevel <= 6)  // Level 4-6
        {
            GenerateLevelProps_Group2();
        }
        else if (PlayerManager.Instance.CurrentLevel > 6 && PlayerManager.Instance.CurrentLevel <= 9)  // Level 7-9
        {
            GenerateLevelProps_Group3();
        }
        else if (PlayerManager.Instance.CurrentLevel==11 || PlayerManager.Instance.CurrentLevel==13)
        {
            // File levels 11 and 13 reuse the props of levels 1–3, level 15 reuses those of levels
            // 4–6, and levels 17 and 19 reuse those of levels 7–9.
            GenerateLevelProps_Group1();
        }
        else if (PlayerManager.Instance.CurrentLevel==15)
        {
            GenerateLevelProps_Group2();
        }
        else if (PlayerManager.Instance.CurrentLevel==17 || PlayerManager.Instance.CurrentLevel==19)
        {
            GenerateLevelProps_Group3();
        }

    }
}
