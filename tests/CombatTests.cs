using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies and combat on generated levels: spawns, movement, enemy fire, the ship's shots, deaths and drops, the pickups, barrels, the boss.
public class CombatTests
{
    static PlayerManager PM => PlayerManager.Instance;

    // A normal run (as StartMission sets it up) at the given level, its map from a fixed seed, built and the ship teleported in.
    static Play Level(int level) => Play.Level(level, 5, pm => UnityEngine.Random.InitState(5)).Do("frames 200");

    /// <summary>
    /// Throws when no active object has a T and passes where. The first in the engine's object
    /// order is taken.
    /// </summary>
    static GameObject First<T>(Func<GameObject, bool> where = null) where T : Component =>
        Engine.AllGameObjects().First(g => g.activeInHierarchy && g.GetComponent<T>() != null && (where == null || where(g)));

    static int Count<T>() where T : Component => Engine.AllGameObjects().Count(g => g.activeInHierarchy && g.GetComponent<T>() != null);

    static EnemyHealthScript Health(GameObject enemy) => enemy.GetComponent<EnemyHealthScript>();

    // The tests' arena: n free floor cells in a row of the map, with floor above and below, the farthest from the enemies, left to right;
    // the ship at the left end (flown there), what it fights placed on the others.
    static Vector3[] Row(int n)
    {
        var map = LevelManager.Instance.CurrentMap;
        var unit = MapGenerator.MapUnitSize;
        var enemies = Engine.AllGameObjects().Where(g => g.GetComponent<EnemyBaseScript>() != null).Select(g => g.transform.position).ToList();
        // y leaves a row above and below for the floor check. x stops so the n cells end short of
        // the right edge: n = 4 on a map 20 wide gives x from 1 to 14, the last cell at column 17
        // at most.
        var rows = from y in Enumerable.Range(1, map.BoardHeight - 2)
                   from x in Enumerable.Range(1, map.BoardWidth - 2 - n)
                   where Enumerable.Range(x, n).All(c => !map.Map[y, c].Used && new[] { y - 1, y, y + 1 }.All(r => map.Map[r, c].Type == '.'))
                   select Enumerable.Range(x, n).Select(c => new Vector3(c * unit.x, -y * unit.y, 0)).ToArray();
        // The enemy list includes inactive ones. A row scores the squared distance from its
        // nearest cell to its nearest enemy, and the largest wins. First throws when no row fits.
        var row = rows.OrderByDescending(r => r.Min(p => enemies.Min(e => (e - p).sqrMagnitude))).First();
        PM.PlayerInstance.transform.position = row[0];
        return row;
    }

    [Fact]
    public void OnLevel1TheShipShootsAnEnemyDownAndIsShotDownByAnotherThenTriesAgainAtLevel1()
    {
        var play = Level(1);
        var squads = Engine.AllGameObjects().Where(g => g.GetComponent<EnemyBaseScript>() != null).GroupBy(g => g.GetComponent<EnemyBaseScript>().GetType().Name);
        // Counts for seed 5 on level 1, sorted as strings so the grouping order does not matter.
        Assert.Equal("Enemy3Script 2, EnemyRamScript 10, EnemyRunnerScript 4, EnemyShooterScript 4", string.Join(", ", squads.Select(s => s.Key + " " + s.Count()).OrderBy(s => s)));

        var row = Row(4);
        var rammer = First<EnemyRamScript>();
        rammer.transform.position = row[2];
        play.FireAt(rammer, 300);
        Assert.False(rammer.activeSelf);
        Assert.Equal(1, LevelManager.Instance.CurrentStats.EnemiesKilled);
        Assert.Equal(1, PM.persistent.Kills);

        First<EnemyShooterScript>().transform.position = row[3];
        // Low health, so the shooter's fire ends the run within the loop's 1000 frames.
        PM.Health = 1.5f;
        for (int i = 0; i < 100 && !play.Lines.Contains("scene: LevelLost"); i++)
        {
            play.Do("frames 10");
        }
        Assert.Contains("scene: LevelLost", play.Lines);
        Assert.Contains("\"2\"", play.Show("KillCount"));   // and the rammer at the ship, in its death blast
        Assert.Contains("\"" + Strings.Enemy_Basic + "\"", play.Show("KilledBy"));
        Assert.Equal(1, PM.persistent.Deaths);
        play.Do("frames 60", "click TryAgainButton", "frames 150");
        // The level scene must load a second time, from Try Again, and at level 1 again.
        Assert.Equal(2, play.Lines.Count(l => l == "scene: Stage1Levels"));
        Assert.Equal(1, PM.CurrentLevel);
        // Trying again does not add an attempt.
        Assert.Equal(1, PM.persistent.Attempts);
    }

    // Enemies grow stronger past their level: a level-2 enemy takes more hits of the ship's light rounds (1 each) than its level-1 health of 16
    [Fact]
    public void OnLevel2AnEnemyTakesMoreHitsThanOnLevel1()
    {
        var play = Level(2);
        var enemy = First<EnemyBaseScript>(g => g.GetComponent<EnemyBaseScript>().Strength == EnemyStrength.Any);   // the level's own, as strong as a light one
        enemy.transform.position = Row(3)[2];
        play.FireAt(enemy, 600);
        Assert.False(enemy.activeSelf);
        Assert.True(LevelManager.Instance.CurrentStats.BulletsHit > 16);
    }

    [Fact]
    public void InSightARammerClosesInAndARunnerFlees()
    {
        var play = Level(1);
        var row = Row(5);
        PM.PlayerInstance.transform.position = row[2];
        var rammer = First<EnemyRamScript>();
        var runner = First<EnemyRunnerScript>();
        rammer.transform.position = row[4];
        runner.transform.position = row[0];
        play.Do("frames 60");
        // The rammer, right of the ship, must have gone left by more than a unit toward it. The
        // runner, left of it, must have gone left by more than half a unit, away from it.
        Assert.True(rammer.transform.position.x < row[4].x - 1f);
        Assert.True(runner.transform.position.x < row[0].x - 0.5f);
    }

    [Fact]
    public void AnUnmarkedEnemyDropsAnAmmoChestOnlyWhenTheShipRunsLowOnAmmo()
    {
        var play = Level(1);
        var row = Row(3);
        var plain = First<EnemyRamScript>(g => !Health(g).GiveAmmo && !Health(g).GiveBomb && !Health(g).GiveHealth);
        plain.transform.position = row[2];
        play.FireAt(plain, 300);
        Assert.False(plain.activeSelf);
        // Show gives an empty string when nothing of that name is shown.
        Assert.Equal("", play.Show("EnemyAmmoChest"));

        // Brings the total ammo to 20, low enough for an unmarked enemy to drop a chest.
        PM.AddtoCurrentAmmoCount(20 - PM.GetTotalAmmoCount());
        var another = First<EnemyRamScript>(g => !Health(g).GiveAmmo && !Health(g).GiveBomb && !Health(g).GiveHealth);
        another.transform.position = row[2];
        play.FireAt(another, 300);
        Assert.False(another.activeSelf);
        Assert.StartsWith("EnemyAmmoChest(Clone)", play.Show("EnemyAmmoChest"));
    }

    // The level's ammo chest and an enemy's drops on the ship's row: flying over each gives what it holds; the first universal unit ever shows its card
    [Fact]
    public void FlyingOverChestsAndDropsGivesAmmoUnitsAntiRadiationAndALife()
    {
        var play = Level(1);
        var row = Row(7);
        var drops = Health(First<EnemyHealthScript>()).EnemyHelperPrefab.GetComponent<EnemyHelperScript>();
        GameObject.Find("AmmoChest(Clone)").transform.position = row[1];
        // Two bomb chests take the bomb count from 0 to 2. The health improvement and the life
        // give the full health, no radiation and the second life asserted below.
        var prefabs = new[] { drops.BombChestPrefab, drops.HealthImprovementPrefab, drops.LifePrefab, drops.BombChestPrefab };
        for (int i = 0; i < prefabs.Length; i++)
        {
            UnityEngine.Object.Instantiate(prefabs[i], row[i + 2], Quaternion.identity);
        }
        PM.AddtoCurrentAmmoCount(-100);
        PM.BombCount = 0;
        PM.Health = 2f;
        PM.RadiationDamage = 3f;
        PM.GiveBonus(LevelBonus.HUD);
        // Flying right across the row takes every chest and drop. The first bomb's card stops
        // time, so the HUD is read while paused.
        play.Do("axis Horizontal 1", "frames 150");   // paused by the card
        Assert.Contains(string.Format("\"{0}\"", 50 + PM.BulletDropCount), play.Show("Ammo"));
        Assert.Contains("\"" + Strings.Bomb + "\"", play.Show("nameText"));
        Assert.Equal(0f, Time.timeScale);
        // Back closes the card, and time runs again for the rest of the row.
        play.Do("press Back", "frames 200");
        Assert.Contains("\"2\"", play.Show("Bombs"));
        Assert.Contains("\"10.0 / 10.0\"", play.Show("HealthText"));
        Assert.Equal(0f, PM.RadiationDamage);
        Assert.Equal(2, PM.Lives);
        Assert.Equal("", play.Show("ammoInfoScreen"));
        Assert.True(PM.persistent.ShownBombInfo);
    }

    // A crate's ammo type is taken with Collect, not by flying over: the first adds the second slot, which SwitchFire switches to and from;
    // a later one replaces the current type
    [Fact]
    public void CollectingAnAmmoTypeAddsTheSecondSlotThenReplacesTheCurrentType()
    {
        var play = Level(1);
        var at = Row(1)[0];
        var pickups = First<CrateHealth>().GetComponent<CrateHealth>().AmmoHelperPrefab.GetComponent<AmmoHelper>().Pickups;
        UnityEngine.Object.Instantiate(pickups[(int)FireType.Smart], at, Quaternion.identity);
        play.Do("frames 5");
        Assert.Contains("\"" + Strings.AmmoTypeKeyPickup + "\"", play.Show("panelText"));
        // Standing on the pickup only shows the prompt; nothing is taken before Collect.
        Assert.False(PM.CanHaveTwoFireTypes);
        play.Do("press Collect", "frames 5");
        Assert.True(PM.IsOnSecondType);
        Assert.Equal(FireType.Smart, PM.GetSecondaryFireType());
        // The new slot starts with one drop's worth of rounds.
        Assert.Equal(PM.BulletDropCount, PM.GetCurrentAmmoCount());
        Assert.Contains("\"" + Strings.Smart + "\"", play.Show("nameText"));

        // Back closes the card, and SwitchFire returns to the first slot. The next Collect then
        // replaces the primary type and leaves Smart as the second.
        play.Do("press Back", "frames 5", "press SwitchFire", "frames 2");
        Assert.False(PM.IsOnSecondType);
        UnityEngine.Object.Instantiate(pickups[(int)FireType.Shielded], at, Quaternion.identity);
        play.Do("frames 5", "press Collect", "frames 5");
        Assert.Equal(FireType.Shielded, PM.GetPrimaryFireType());
        Assert.Equal(FireType.Smart, PM.GetSecondaryFireType());
    }

    // With the fire-splash card the ship's rounds catch fire in a floor fire and splash where they hit: on the crate beside the ship the
    // splash spares the ship; fired on in bursts past the 256 rings that AmmoManager keeps, no ring is taken again before its 0.5 s are up
    [Fact]
    public void BurningRoundsSplashWithoutHurtingTheShipAndEachSplashRingLastsItsHalfSecond()
    {
        var play = Level(1);
        var at = Row(2)[0];
        var drops = Health(First<EnemyHealthScript>()).EnemyHelperPrefab.GetComponent<EnemyHelperScript>();
        // The fire is half a unit right of the ship and the crate one unit right, so the rounds
        // pass through the fire before they hit.
        UnityEngine.Object.Instantiate(drops.Fire.GetComponent<EnemyFireBall>().FireBall, at + new Vector3(0.5f, 0, 0), Quaternion.identity);   // an enemy fireball's fire
        First<CrateHealth>().transform.position = at + Vector3.right;
        PM.GiveBonus(LevelBonus.FireCausesSplash);
        float health = PM.Health;
        play.Do("mouse 1800 540", "hold Fire1", "frames 20");   // aiming right
        Assert.StartsWith("SplashRing(Clone)", play.Show("SplashRing"));
        play.Do("release Fire1", "frames 30");
        Assert.Equal(health, PM.Health);

        // Enough ammo, and four fire-rate steps, for the bursts to use more than the 256 rings.
        PM.MaxAmmoCount = 1000;
        PM.AddtoCurrentAmmoCount(1000);
        for (int i = 0; i < 4; i++)
        {
            PM.IncFireRate();
        }
        var life = new Dictionary<GameObject, int>();
        for (int f = 0; f < 1200; f++)
        {
            // Fire is held 90 of every 120 frames, in bursts. Rings are tracked only from frame
            // 700, after the bursts have used many of them.
            play.Do(f % 120 < 90 ? "hold Fire1" : "release Fire1", "frames 1");
            foreach (var ring in Engine.AllGameObjects().Where(g => f > 700 && g.name.StartsWith("SplashRing")))
            {
                // Counts the frames a ring has been active in a row and resets when it goes
                // inactive. 0.5 s is 30 frames, and 31 allows the frame it is counted on.
                life[ring] = ring.activeSelf ? life.GetValueOrDefault(ring) + 1 : 0;
                Assert.True(life[ring] <= 31);
            }
        }
        // Inactive rings are counted too, so exactly 256 ring objects exist and none are made
        // beyond them.
        Assert.Equal(256, life.Count);
    }

    [Fact]
    public void AnEnemyFacingABarrelHoldsItsFireAndStepsAside()
    {
        var play = Level(1).Do("frames 600");   // it has lived 13 s out of sight when it comes into view
        var row = Row(4);
        var enemy = First<Enemy3Script>();   // it stands and watches
        var script = enemy.GetComponent<EnemyBaseScript>();
        enemy.transform.position = row[3];
        // The bool test skips registered barrels that were destroyed.
        var barrel = LevelManager.Instance.RedBarrels.First(b => b);   // one the level registered
        barrel.transform.position = row[3] + new Vector3(-3f, 0.8f, 0);   // near it, in front, beside its line of fire
        int held = 0;
        for (int i = 0; i < 400; i++)
        {
            // Counted before each frame, so a shot fired in a facing frame shows as a rise.
            int shots = Count<EnemyShotScript>();
            play.Do("frames 1");
            if (script.isFacingBarrel)
            {
                held++;
                Assert.True(Count<EnemyShotScript>() <= shots);   // none fired
            }
        }
        // It faced the barrel for over 60 frames and moved more than a unit off its row.
        Assert.True(held > 60);
        Assert.True(Math.Abs(enemy.transform.position.y - row[3].y) > 1f);
    }

    // A run with healers (level 8 without shields): one that waited 10 s with none to heal keeps its beam on a hurt enemy beside it
    [Fact]
    public void AHealerThatWaitedAloneKeepsItsBeamOnAHurtEnemyBesideIt()
    {
        var play = Level(8);
        var row = Row(5);
        var healer = First<EnemyHealerScript>();
        healer.transform.position = row[4];
        // 600 frames are the 10 s it waits with none to heal.
        play.Do("frames 600");
        var hurt = First<EnemyShooterScript>();
        // A quarter of its health, so the heal has room to show.
        Health(hurt).health /= 4;
        float health = Health(hurt).health;
        hurt.transform.position = row[4] + new Vector3(-2.5f, 0, 0);
        for (int i = 0; i < 240; i++)
        {
            play.Do("frames 1");
            // The beam has to stay on for every one of the 240 frames, not only come on.
            Assert.True(healer.GetComponent<EnemyHealerScript>().Beam.activeSelf);
        }
        Assert.True(Health(hurt).health > health);
    }

    [Fact]
    public void AShotRedBarrelBurnsThenExplodesHurtingWhatIsNearBy()
    {
        var play = Level(1);
        var row = Row(3);
        var barrel = First<RedBarrelHealth>();
        barrel.transform.position = row[2];
        var enemy = First<Enemy3Script>();   // it stands and watches
        enemy.transform.position = row[2] + Vector3.up;
        float health = Health(enemy).health;
        play.Do("mouse 1800 540", "hold Fire1");   // aiming right
        for (int i = 0; i < 120 && barrel.GetComponent<RedBarrelHealth>().health > 0; i++)
        {
            play.Do("frames 1");
        }
        play.Do("release Fire1", "frames 30");
        // 30 frames (0.5 s) after the shots end it still burns; 10 more pass the 0.6 s.
        Assert.True(barrel.activeSelf);   // burning for 0.6 s
        play.Do("frames 10");
        Assert.False(barrel.activeSelf);
        Assert.StartsWith("Explosion(Clone)", play.Show("Explosion"));
        Assert.Equal(health - 0.4f, Health(enemy).health, 3);   // 0.4 × the level
    }

    [Fact]
    public void TheProtonBeamTakenFromItsPickupBreaksACrate()
    {
        var play = Level(1);
        var row = Row(3);
        var crate = First<CrateHealth>();
        var pickups = crate.GetComponent<CrateHealth>().AmmoHelperPrefab.GetComponent<AmmoHelper>().Pickups;
        UnityEngine.Object.Instantiate(pickups[(int)FireType.Lightning], row[0], Quaternion.identity);
        // Collect, then Back to close the card. The first extra type goes to the second slot.
        play.Do("frames 5", "press Collect", "frames 5", "press Back", "frames 5");
        Assert.Equal(FireType.Lightning, PM.GetSecondaryFireType());
        crate.transform.position = row[2];
        play.Do("mouse 1800 540", "hold Fire1", "frames 120", "release Fire1", "frames 60");   // aiming right; the crate burns for 0.6 s
        Assert.False(crate.activeSelf);
    }

    [Fact]
    public void ADroppedBombBlowsUpAfterItsFuseAndDestroysTheCrateBesideIt()
    {
        var play = Level(1);
        var row = Row(2);
        var crate = First<CrateHealth>();
        crate.transform.position = row[0] + Vector3.right;
        // 110 frames (1.83 s) stop short of the 2 s fuse.
        play.Do("press Fire2", "frames 110");
        Assert.True(crate.activeSelf);   // the fuse: 2 s
        play.Do("frames 60");   // the blast; the crate burns for 0.6 s
        Assert.False(crate.activeSelf);
        Assert.Equal(2, PM.BombCount);
    }

    [Fact]
    public void WithTheBubbleUpgradeTheAlternateFireTrapsTheEnemyItHits()
    {
        var play = Level(1);
        PM.AllowBubble = true;   // bought in the upgrade selector (UpgradeSelectorScript.ApplyUpgrade_Add)
        var row = Row(3);
        var enemy = First<Enemy3Script>();   // it stands and watches
        enemy.transform.position = row[2];
        play.Do("mouse 1800 540", "press ChangeAlternate", "frames 20", "press Fire2", "frames 60");   // aiming right
        Assert.Equal(AlternateFireRate.Bubble, PM.AlternateFire);
        Assert.True(enemy.GetComponent<EnemyBaseScript>().IsStunned);
        Assert.StartsWith("BubbleEffect(Clone)", play.Show("BubbleEffect"));
    }

    [Fact]
    public void TheLevel3BossKeepsTheExitLockedUntilShotDownBetweenItsShieldTurns()
    {
        var play = Level(3);
        var boss = First<EnemyBossScript>();
        var script = boss.GetComponent<EnemyBossScript>();
        Assert.Equal(1, LevelManager.Instance.CurrentStats.BossesRemaining);
        boss.transform.position = Row(4)[3];
        int shieldedFrames = 0;
        // The shield state is read before each frame and the health compared after it, so any
        // damage taken in a shielded frame fails the test.
        play.FireAt(boss, 3000, frame =>
        {
            bool shielded = script.DoesNotTakeDamage;
            float health = Health(boss).health;
            frame();
            if (shielded)
            {
                shieldedFrames++;
                Assert.Equal(health, Health(boss).health);
            }
        });
        // Makes sure a shield turn came while it was being shot.
        Assert.True(shieldedFrames > 0);
        Assert.False(boss.activeSelf);
        Assert.Equal(0, LevelManager.Instance.CurrentStats.BossesRemaining);
    }

    [Fact]
    public void OnLevel10TheCoreFallsWithItsFourPowerCellsAndTheLastOfBossAAndBossBReleasesStage3WhoseFallOpensTheHangarOutToCutScene3AndGameOver()
    {
        var play = Level(10);
        var core = First<BossStage1Script>();
        var cells = Engine.AllGameObjects().Where(g => g.GetComponent<EnemyEmptyScript>() != null).ToList();
        Assert.Equal(4, cells.Count);
        // Three of the four cells go. The core must outlast them and fall only with the last.
        cells.Skip(1).ToList().ForEach(c => Health(c).ApplyEnemyDamage(1000, FireType.Basic));
        play.Do("frames 40");
        Assert.True(core.activeSelf);
        Health(cells[0]).ApplyEnemyDamage(1000, FireType.Basic);
        play.Do("frames 40");
        Assert.False(core.activeSelf);

        Health(GameObject.Find("BossA")).ApplyEnemyDamage(1000, FireType.Basic);
        play.Do("frames 40");
        Assert.StartsWith("Spirit(Clone)", play.Show("Spirit"));   // flying to BossB
        // BossA alone does not release Stage 3.
        Assert.Null(GameObject.Find("Stage3Boss(Clone)"));
        Health(GameObject.Find("BossB")).ApplyEnemyDamage(1000, FireType.Basic);
        play.Do("frames 40");
        var stage3 = GameObject.Find("Stage3Boss(Clone)");
        int shooters = Count<EnemyShooterScript>();
        play.Do("frames 240");   // it flies from point to point and drops a shooter at each
        Assert.NotNull(stage3);
        // Over 4 s it must have dropped at least one new shooter.
        Assert.True(Count<EnemyShooterScript>() > shooters);

        // as a save and earlier play leave the run (Easy; health, ammo and fire pickups): shot down while it rests at the top (its
        // collider on) from below the hangar walls, it opens them, and the ship flies out through a 'D' cell
        PM.persistent.Difficulty = Difficulty.Easy;
        PM.Health = PM.MaxHealth;
        PM.MaxAmmoCount = 1000;
        PM.AddtoCurrentAmmoCount(1000);
        PM.SetCurrentFireClass(FireClass.Heavy);
        for (int i = 0; i < 4; i++)
        {
            PM.IncFireRate();
        }
        // Column 10.5, row 4, with rows going down as negative y, as in Row.
        PM.PlayerInstance.transform.position = new Vector3(10.5f * MapGenerator.MapUnitSize.x, -4 * MapGenerator.MapUnitSize.y, 0);
        // All eight hangar walls stand until Stage 3 falls.
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("HangerWall").Length);
        play.FireAt(stage3, 1800);
        Assert.False(stage3.activeSelf);
        Assert.Empty(GameObject.FindGameObjectsWithTag("HangerWall"));
        play.Do("axis Vertical 1", "frames 120");
        Assert.Contains("scene: CutScene3", play.Lines);
        Assert.Equal(1, PM.persistent.RunsCompleted);
        Assert.True(PM.persistent.UnlockedShip[3]);
        play.Do("frames 150", "click Next", "frames 120");
        Assert.Contains("scene: GameOver", play.Lines);
        Assert.Equal(100f, PM.persistent.GameCompletion);
        play.Do("click ReturnToMainMenu", "frames 120");
        Assert.Equal("scene: Title", play.Lines.Last(l => l.StartsWith("scene:")));
    }
}
