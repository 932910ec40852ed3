/*
 * Drives the game from the title through a second attempt's hub into the Arena, then checks the
 * Arena's enemy spawns, its endless ammo and what a death there records. EnterArena is the shared
 * setup: it sets Attempts before the game starts, teleports the ship onto the door, steps one
 * frame at a time until the mode turns to Arena, fixes the level seed, then steps until the Arena
 * scene has enemies. Tests run one at a time, since all of this lives in static state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// Map cells, not world points: AtACorner turns cell (x, y) into (x * MapUnitSize.x, -y *
    /// MapUnitSize.y), rows going down, so (5, 13) lies at 5 units right and 13 units down.
    /// </summary>
    static readonly Vector3[] Corners = { new Vector3(5, 5), new Vector3(5, 13), new Vector3(13, 5), new Vector3(13, 13) };

    /// <summary>
    /// Only active objects named exactly "Enemy" count, so a killed, deactivated enemy drops out.
    /// </summary>
    static GameObject[] Enemies() => Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.name == "Enemy").ToArray();

    static Vector3 Player => PlayerManager.Instance.PlayerInstance.transform.position;

    static bool AtACorner(Vector3 p) => Corners.Any(c => Vector3.Distance(p, new Vector3(c.x * MapGenerator.MapUnitSize.x, -c.y * MapGenerator.MapUnitSize.y)) < 0.01f);

    // A second attempt's hub has the Arena door; the player flies into it and the Arena (seeded) is built
    static Play EnterArena()
    {
        var play = new Play(before: () => PlayerManager.Instance.persistent.Attempts = 2).Do("frames 30", "click StartMission", "frames 200", "click Next", "frames 300");
        var door = GameObject.Find("GreenDoorUnlocked(Clone)");
        Assert.Equal(999, door.GetComponent<DoorUnlockedScript>().NextLevel);
        PlayerManager.Instance.PlayerInstance.transform.position = door.transform.position;
        // The mode may change some frames after the teleport; stepping single frames stops at the
        // first frame it does.
        while (PlayerManager.Instance.Mode != GameMode.Arena)
        {
            play.Do("frames 1");
        }
        // The seed is written only after the mode switch, while frames are still being stepped
        // toward the Arena scene.
        LevelManager.Instance.savedSeeds[1] = 7;
        while (Engine.CurrentScene != "Arena" || Enemies().Length == 0)
        {
            play.Do("frames 1");
        }
        return play;
    }

    [Fact]
    public void EnemiesComeEvery1_5sAtACorner20UnitsFromThePlayerUntil30AreAlive()
    {
        var play = EnterArena();
        Assert.Equal(4, Enemies().Length);
        Assert.All(Enemies(), e => Assert.True(AtACorner(e.transform.position)));

        var seen = Enemies().ToList();
        float xp = PlayerManager.Instance.persistent.ExperiencePoints;
        // 600 frames at 60 a second are 10 s; newcomers are checked on the frame they appear,
        // before they can move off their corner.
        for (int frame = 0; frame < 600; frame++)
        {
            play.Do("frames 1");
            foreach (var e in Enemies().Except(seen))
            {
                Assert.True(AtACorner(e.transform.position));
                Assert.True((e.transform.position - Player).sqrMagnitude >= 20f * 20f);
                seen.Add(e);
            }
        }
        Assert.InRange(seen.Count - 4, 1, 6);   // at most one per 1.5 s in 10 s
        Assert.Equal(2.6f * (seen.Count - 4), PlayerManager.Instance.persistent.ExperiencePoints - xp, 3);   // 2 XP (x1.3 on level 1) a spawn
        var last = GameObject.Find("CreationObject").GetComponent<ArenaInstantiateScript>().Phase1Enemies.Last();   // comes too
        Assert.Contains(seen, e => e.GetComponent<SpriteRenderer>().sprite.name == last.name);
        var stats = LevelManager.Instance.CurrentStats;
        Assert.Equal(seen.Count, stats.EnemiesCreated);

        // With created at killed + 30 the count of live enemies reads 30; 300 frames (5 s) would
        // allow several 1.5 s spawns, yet none may come until a kill.
        stats.EnemiesCreated = stats.EnemiesKilled + 30;   // as if 30 were alive
        int created = stats.EnemiesCreated;
        play.Do("frames 300");
        Assert.Equal(created, stats.EnemiesCreated);
        stats.EnemiesKilled++;   // one of them dies
        play.Do("frames 300");
        Assert.True(stats.EnemiesCreated > created);
    }

    [Fact]
    public void ShotsAreEndlessAndDeathShowsTheArenaKillsOnTheLoserScreen()
    {
        var play = EnterArena().Do("hold Fire1");
        int ammo = PlayerManager.Instance.GetCurrentAmmoCount();
        // At most 400 rounds of 5 frames; the nearest enemy is re-aimed at each round, through its
        // screen point.
        for (int i = 0; i < 400 && LevelManager.Instance.CurrentStats.EnemiesKilled < 2; i++)
        {
            var target = Enemies().OrderBy(e => (e.transform.position - Player).sqrMagnitude).First();
            var aim = Camera.main.WorldToScreenPoint(target.transform.position);
            play.Do($"mouse {aim.x} {aim.y}", "frames 5");
        }
        int kills = LevelManager.Instance.CurrentStats.EnemiesKilled;
        Assert.True(kills >= 2);
        Assert.Equal(ammo, PlayerManager.Instance.GetCurrentAmmoCount());

        play.Do("release Fire1");
        // Lethal ramming damage; the loser screen must come after 200 frames but within 320.
        PlayerManager.Instance.PlayerInstance.GetComponent<PlayerHealthScript>().ApplyDamage(100f, EnemyFireType.Ramming);
        play.Do("frames 200");
        Assert.DoesNotContain("scene: LevelLost", play.Lines);
        play.Do("frames 120");
        Assert.Contains("scene: LevelLost", play.Lines);
        Assert.Contains("KillCount (0, 0) [Text] \"" + kills + "\"", play.Show("KillCount"));
        Assert.Contains("killObject", play.Show("killObject"));
        Assert.Equal("", play.Show("completionObject"));
        Assert.Equal(kills, PlayerManager.Instance.persistent.ArenaKills);
        Assert.Equal(0, PlayerManager.Instance.persistent.Deaths);
    }
}
