using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// A run of the game through the host, as a player gives it commands; each run has its own save folder unless it shares one.
// A run that starts elsewhere than Title boots through Title first, as the game does (the host's boot); before runs between.
public sealed class Play
{
    public readonly List<string> Lines = new List<string>();
    public readonly string DataPath;
    readonly GameHost host;

    public Play(string scene = "Title", string dataPath = null, Action before = null)
    {
        // Each run gets its own folder under the temp path unless a caller shares one.
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "hyperion-tests", Guid.NewGuid().ToString("N"));
        // Every line the host prints is collected in Lines, which is what the tests search.
        host = new GameHost(Lines.Add);
        // This is set before Start, so the save is read from and written to this run's folder.
        Engine.PersistentDataPath = DataPath;
        host.Start(scene, before);
    }

    // A run as StartMission sets it up (retry: as Try Again does) at the given level, its map from a fixed seed; setup runs before the
    // level loads.
    internal static Play Level(int level, int seed, Action<PlayerManager> setup = null, bool retry = false) => new Play("Stage1Levels", before: () =>
    {
        var pm = PlayerManager.Instance;
        LevelManager.Instance.ClearEnemies();
        pm.SceneName = "Stage1Levels";
        pm.ShipPrefab = Prefabs.Ship(0);
        pm.Initialize(retry);
        pm.CurrentLevel = level;
        // Only a level with a seed slot gets the fixed seed, and any other level is left as it is.
        if (level < LevelManager.Instance.savedSeeds.Count)
        {
            LevelManager.Instance.savedSeeds[level] = seed;
        }
        setup?.Invoke(pm);
    });

    public Play Do(params string[] commands)
    {
        foreach (var c in commands)
        {
            host.Command(c);
        }
        return this;
    }

    // The ship fires at a target, aiming at it with the mouse as it moves, until it is gone or the frames are up; each: called every frame
    public Play FireAt(GameObject target, int frames, Action<Action> each = null)
    {
        Do("hold Fire1");
        // The loop ends early once the target is deactivated.
        for (int i = 0; i < frames && target.activeSelf; i++)
        {
            // The screen point is taken again each frame because the target moves.
            var p = Camera.main.WorldToScreenPoint(target.transform.position);
            // The invariant culture keeps a decimal point in the command whatever the machine's
            // culture.
            Action frame = () => Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.y), "frames 1");
            (each ?? (f => f()))(frame);
        }
        return Do("release Fire1");
    }

    // The lines `show FILTER` prints.
    public string Show(string filter)
    {
        // Only the lines this show command adds are returned, not the earlier output.
        int from = Lines.Count;
        host.Command("show " + filter);
        return string.Join("\n", Lines.Skip(from));
    }
}
