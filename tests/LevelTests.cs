/*
 * These tests check how levels are laid out: whether a procedural level is connected and repeats
 * for the same seed, where the hub places its fixed pieces, and whether a secret level matches its
 * map file. Level starts a run with the cut scene skipped, sets CurrentLevel, and stores the seed
 * only when one is given; then 120 frames let the level build. At turns a map cell (x right, y
 * down) into a world position by scaling with MapUnitSize and negating y. Tests read the map
 * through LevelManager.CurrentMap and objects through Engine.AllGameObjects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Read on each access, so after another Level call it gives the newly built map.
    /// </summary>
    static MapGenerator Map => LevelManager.Instance.CurrentMap;

    /// <summary>
    /// y is negated because map rows count downward while world y grows upward.
    /// </summary>
    static Vector3 At(float x, float y) => new Vector3(x * MapGenerator.MapUnitSize.x, -y * MapGenerator.MapUnitSize.y);

    static Vector3 At(Vector2 cell) => At(cell.x, cell.y);

    // Start (no cut scene) and the level built when CurrentLevel is set to it, with the seed it is given (procedural levels)
    static Play Level(int level, int seed = 0)
    {
        var play = new Play(before: () => PlayerManager.Instance.SkipIntroCutScene = true).Do("frames 30", "click StartMission");
        PlayerManager.Instance.CurrentLevel = level;
        // Seed 0 leaves savedSeeds as it was, so hand-made levels such as 12 need no seed.
        if (seed != 0)
        {
            LevelManager.Instance.savedSeeds[level] = seed;
        }
        return play.Do("frames 120");
    }

    /// <summary>
    /// A 2-D array enumerates row by row, so this string is a fingerprint of the whole map's cell
    /// types, used to compare two builds.
    /// </summary>
    static string Types() => string.Concat(Map.Map.Cast<MapCell>().Select(c => c.Type));

    /// <summary>
    /// The squared distance below 0.01 means under 0.1 units apart.
    /// </summary>
    static bool Near(GameObject g, Vector3 p) => (g.transform.position - p).sqrMagnitude < 0.01f;

    /// <summary>
    /// This matches by Contains, so "Barrel(Clone)" also matches names that merely include it, such
    /// as GreenBarrel(Clone).
    /// </summary>
    static GameObject[] Named(string name) => Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.name.Contains(name)).ToArray();

    [Fact]
    public void AProceduralLevelHasFourRoomsReachableFromTheStartAndAnExitAndIsTheSameForTheSameSeed()
    {
        var play = Level(5, 1234);
        var reached = new HashSet<MapCell>();
        // This is a breadth-first walk from the start cell. Map is indexed [row, column], so y
        // comes first.
        var open = new Queue<MapCell>(new[] { Map.Map[(int)Map.startCell.y, (int)Map.startCell.x] });
        while (open.Count > 0)
        {
            var c = open.Dequeue();
            // Walls and single-wall cells end a branch. HashSet.Add returns false for a cell
            // already reached, so each cell is expanded once.
            if (c.Type == '#' || c.IsSingleWallCell || !reached.Add(c))
            {
                continue;
            }
            foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
            {
                open.Enqueue(Map.Map[c.Y + dy, c.X + dx]);
            }
        }
        // Cells with room number 0 or below are ignored. Every reached room number above 0 must be
        // exactly 1 to 4, each at least once.
        Assert.Equal(new[] { 1, 2, 3, 4 }, reached.Select(c => c.RoomNumber).Where(r => r > 0).Distinct().OrderBy(r => r));
        var exit = Map.Map[(int)Map.exitCell.y, (int)Map.exitCell.x];
        Assert.Equal('E', exit.Type);
        Assert.Contains(exit, reached);
        Assert.Contains(Named("DoorUnlocked(Clone)"), d => Near(d, At(Map.exitCell)));
        Assert.True(Near(PlayerManager.Instance.PlayerInstance, At(Map.startCell)));
        foreach (var part in new[] { "FloorCell", "Barrier", "Crate", "GreenBarrel", "Player" })
        {
            Assert.Contains(part, play.Show(part));
        }
        foreach (var prop in Named("Crate(Clone)").Concat(Named("Barrel(Clone)")))   // each on a floor cell, at most 0.05 off its centre
        {
            var p = prop.transform.position;
            // World back to cell: divide by the unit size, negate y and round to the nearest cell.
            int x = (int)Math.Round(p.x / MapGenerator.MapUnitSize.x), y = (int)Math.Round(-p.y / MapGenerator.MapUnitSize.y);
            Assert.True(Near(prop, At(x, y)) && Map.Map[y, x].Type == '.', prop.name + " " + p);
        }
        Assert.True(LevelManager.Instance.CurrentStats.EnemiesCreated > 0);
        Assert.Contains("EnemyHealthScript", play.Show("(Clone)"));

        string map = Types();
        Level(5, 1234);
        // The same seed builds the same cell string again. Each Level call is a new run.
        Assert.Equal(map, Types());
        Level(5, 4321);
        Assert.NotEqual(map, Types());
    }

    [Fact]
    public void TheHubHasTheCoreOnItsHolderThePlayerAtTheStartAndTheExitLockedWithoutTheCore()
    {
        // No SkipIntroCutScene is set here, so the run takes the full path from Title into the
        // hub.
        var play = new Play().Do("frames 30", "click StartMission", "frames 200", "click Next", "frames 300");
        Assert.Equal(0, PlayerManager.Instance.CurrentLevel);
        // Show prints each object with its world position, so the text pins exact placements.
        Assert.Contains("Atom1c(Clone) (30.72, -16.32)", play.Show("Atom1c"));
        Assert.Contains("CoreHolder(Clone) (30.72, -15.36)", play.Show("CoreHolder"));
        Assert.True(Near(PlayerManager.Instance.PlayerInstance, At(8, 8)));
        Assert.Contains("DoorLocked(Clone) (30.72, -38.4)", play.Show("Door"));
        Assert.Contains("TransferPadOn(Clone)", play.Show("TransferPad"));
        Assert.Equal("", play.Show("DoorUnlocked"));   // no Arena door, console or menu doors on the first attempt
        Assert.Equal("", play.Show("MenuCell"));
    }

    [Fact]
    public void ASecretLevelIsBuiltFromItsMapFile()
    {
        var play = Level(12);
        // The map file is read from the test binaries' folder, under Maps.
        string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Maps", "12.txt"));
        Assert.Equal(rows.Length, Map.BoardHeight);
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                char type = Map.Map[y, x].Type;
                // '#' must stay a wall, and S and E must keep their letter. 'O' accepts whatever
                // the level put there, and every other character must be floor '.'.
                Assert.Equal(rows[y][x] == '#' ? '#' : rows[y][x] == 'S' || rows[y][x] == 'E' ? rows[y][x] : rows[y][x] == 'O' ? type : '.', type);
            }
        }
        // The ship starts at cell (5, 13) of the map file.
        Assert.True(Near(PlayerManager.Instance.PlayerInstance, At(5, 13)));
        Assert.Contains(Named("DoorUnlocked(Clone)"), d => Near(d, At(14, 13)));
        Assert.Contains(Named("DoorSwitch(Clone)"), d => Near(d, At(26, 12)));
        Assert.Contains(Named("FloorHole1D(Clone)"), d => Near(d, At(5, 4)));
        Assert.Contains("LevelEnemy2(Clone)", play.Show("LevelEnemy"));
        Assert.Contains("Crate", play.Show("Crate"));
    }
}
