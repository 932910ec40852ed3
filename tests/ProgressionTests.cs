/*
 * Whole runs are driven through level objects and progression. Each test starts with Level, which
 * builds the run through Play.Level on seed 3 and waits 150 frames. Tests then skip the maze by
 * placing the ship with MoveTo and run frames so the objects it touches react. Progress is read
 * from PlayerManager fields, from how often a scene was loaded (Loads counts the host's "scene:"
 * lines), and from whether Find still sees an object. LevelWon instead opens the level-won scene
 * directly, with the level stats filled in by hand.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Level objects and progression: doors, switches, consoles, transfer pads and cards, the hub, next level, death and the end screens.
public class ProgressionTests
{
    // A normal run (as StartMission sets it up) at the given level, its map from a fixed seed; setup runs before the level loads.
    static Play Level(int level, Action<PlayerManager> setup = null) => Play.Level(level, 3, setup).Do("frames 150");

    static PlayerManager PM => PlayerManager.Instance;

    /// <summary>
    /// This matches the first active object whose name starts with the given name, or null when
    /// none does. Tests use the null result to show an object is gone or was never made.
    /// </summary>
    static GameObject Find(string name) => Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name.StartsWith(name));

    // the ship flown up to an object (the tests' shortcut through the maze)
    static void MoveTo(GameObject target, float dy = 0)
    {
        // This sets the transform directly; dy shifts the ship up (positive) or down from the
        // target's centre.
        PM.PlayerInstance.transform.position = target.transform.position + new Vector3(0, dy, 0);
    }

    static void MoveTo(string name, float dy = 0) => MoveTo(Find(name), dy);

    // the ship flown up into a console (a cell high, a floor below it) from just clear of it, where the shortcut leaves it
    static Play FlyInto(Play play, GameObject console)
    {
        // Half a cell plus one unit below the console's centre, then 60 frames of flying up. The
        // axis is cleared afterward so the ship stops inside.
        MoveTo(console, -MapGenerator.MapUnitSize.y / 2 - 1);
        return play.Do("axis Vertical 1", "frames 60", "axis Vertical 0", "frames 2");
    }

    /// <summary>
    /// Exact line matches. Play.Level's own load counts once, so 2 means one further load of the
    /// scene.
    /// </summary>
    static int Loads(Play play, string scene) => play.Lines.Count(l => l == "scene: " + scene);

    // ---- the hub ----

    [Fact]
    public void HubExitOpensWithTheCoreAndLeadsToLevel1()
    {
        var play = Level(0);
        MoveTo("Atom1c");
        play.Do("frames 5");
        Assert.True(PM.PlayerHasCore);
        MoveTo("DoorUnlocked");
        play.Do("frames 200");
        // The second Stage1Levels load is the one that built the next level.
        Assert.Equal(2, Loads(play, "Stage1Levels"));
        Assert.Equal(1, PM.CurrentLevel);
        Assert.Equal(1, PM.persistent.Attempts);
    }

    [Fact]
    public void CoreLeftUnattendedBlowsItsHolderAndLaterTakingItEndsTheRun()
    {
        // 10800 frames are three minutes at 60 frames a second. By then the holder is gone, but
        // picking up the core would not yet end the run.
        var play = Level(0).Do("frames 10800");
        Assert.Null(Find("CoreHolder"));
        Assert.False(PM.EndGameOnCorePickup);
        play.Do("frames 10800");
        // After six minutes, taking the core leads to CutScene3 instead of the exit.
        Assert.True(PM.EndGameOnCorePickup);
        MoveTo("Atom1c");
        play.Do("frames 200");
        Assert.Contains("scene: CutScene3", play.Lines);
    }

    [Fact]
    public void HubMenuCellsLeadToShipSelectorAndDaily()
    {
        // Five attempts are set because the hub shows no menu doors on a first attempt (see the
        // hub layout test in LevelTests).
        var play = Level(0, pm => pm.persistent.Attempts = 5);
        var cells = Engine.AllGameObjects().Where(g => g.GetComponent<MenuCellScript>() != null).ToList();
        MoveTo(cells.Single(c => c.GetComponent<MenuCellScript>().doorType == MenuCellScript.DoorType.ShipSelector));
        play.Do("frames 2", "press Collect", "frames 10");
        Assert.Contains("scene: ShipSelector", play.Lines);
        // Going to the ship selector this way keeps the mode Normal.
        Assert.Equal(GameMode.Normal, PM.Mode);

        // A new run for the Daily cell. The ?. skips every object without a MenuCellScript.
        play = Level(0, pm => pm.persistent.Attempts = 5);
        MoveTo(Engine.AllGameObjects().Single(c => c.GetComponent<MenuCellScript>()?.doorType == MenuCellScript.DoorType.Daily));
        play.Do("frames 2", "press Collect", "frames 10");
        Assert.Contains("scene: ShipSelector", play.Lines);
        Assert.Equal(GameMode.Daily, PM.Mode);
    }

    // ---- transfer pads and cards ----

    [Fact]
    public void HubPadGivesTheHudCardAndIsUsedUpWhenTheHubIsBuiltAgain()
    {
        // Attempts is 2, past the first attempt, when the hub pad still offers its card.
        var play = Level(0, pm => pm.persistent.Attempts = 2);
        MoveTo("TransferPadOn", -0.5f);
        play.Do("frames 2", "press Collect", "frames 5");
        // The hub pad offers one card, in box 2 only.
        Assert.Null(Find("BonusBox1"));
        play.Do("click BonusBox2", "frames 5");
        Assert.True(PM.PlayerHasHUD);
        Assert.False(PM.ShowShipChanger);
        Assert.Null(Find("BonusBox2"));

        FlyInto(play, Engine.AllGameObjects().Single(g => g.GetComponent<ShipUnlockConsole>() != null));   // the stats console, and back
        play.Do("press Collect", "frames 60", "click GoBack", "frames 200");
        // The GoBack from the stats console reloads the hub. In the rebuilt hub the pad is plain,
        // because its card is used up.
        Assert.Equal(2, Loads(play, "Stage1Levels"));
        Assert.NotNull(Find("TransferPad(Clone)"));
        Assert.Null(Find("TransferPadOn"));
    }

    [Fact]
    public void LevelPadOffersThreeCardsAndTheChosenOneIsAppliedAndLeavesTheDeck()
    {
        var play = Level(2, pm => pm.CanHaveUpgrade = true);
        MoveTo("TransferPadOn", -0.5f);
        play.Do("frames 2", "press Collect", "frames 5");
        // The card is read before the click, because the box is gone afterward.
        var card = Find("BonusBox1").GetComponent<BonusBox>().card;
        Assert.NotNull(Find("BonusBox3"));
        play.Do("click BonusBox1", "frames 5");
        Assert.Contains(card.MainBonus, PM.CurrentBonuses2);
        Assert.DoesNotContain(card, PM.MasterDeck.Cards);
        Assert.Null(Find("ShipUpgradeScreen"));
    }

    [Fact]
    public void BombedPadDropsAPartAndWithThreePartsIsRepairedIntoASuperPad()
    {
        // Parts start at 2, so the part the pad drops makes 3.
        var play = Level(2, pm => { pm.CanHaveUpgrade = true; pm.TransferPadPartCount = 2; });
        MoveTo("TransferPadOn", -0.5f);
        play.Do("press Fire2", "frames 2");   // a bomb dropped by the pad; the ship flies off
        MoveTo("TransferPadOn", 4f);
        play.Do("frames 200");   // the fuse and the blast
        Assert.NotNull(Find("BrokenTransferPad(Clone)"));
        Assert.True(PM.destroyedPowerup);
        MoveTo("Part(Clone)");
        play.Do("frames 5");
        Assert.Equal(3, PM.TransferPadPartCount);
        MoveTo("BrokenTransferPad", -0.5f);
        // 110 frames of holding Collect repair the pad and spend all three parts.
        play.Do("hold Collect", "frames 110", "release Collect", "frames 2");
        Assert.Null(Find("BrokenTransferPad(Clone)"));
        Assert.Equal(0, PM.TransferPadPartCount);
        MoveTo("SuperTransferPad", -0.5f);
        play.Do("frames 2", "press Collect", "frames 5");
        // The repaired pad deals super cards.
        Assert.True(Find("BonusBox1").GetComponent<BonusBox>().card.IsSuper);
    }

    // ---- doors, switches, consoles, scrubbers ----

    [Fact]
    public void DoorSwitchUnlocksOnlyOnceHeldTo100Percent()
    {
        // Level 12 is built from its map file, which has the door switch at cell (26, 12).
        var play = Level(12);
        MoveTo("DoorSwitch", -0.5f);
        // A 60-frame hold leaves the door locked.
        play.Do("hold Collect", "frames 60", "release Collect", "frames 2");
        Assert.True(PM.CurrentDoorLocked);
        // A further hold of 150 frames unlocks the door, and the switch is replaced by its
        // unlocked version.
        play.Do("hold Collect", "frames 150", "release Collect", "frames 2");
        Assert.False(PM.CurrentDoorLocked);
        Assert.Null(Find("DoorSwitch(Clone)"));
        Assert.NotNull(Find("DoorSwitchUnlocked"));
        Assert.Equal(1, PM.DestructStationsActivated);
    }

    [Fact]
    public void ExitIsBlockedWhileTheBossLivesAndReachingLevel4OpensTheShortcut()
    {
        var play = Level(3);
        Assert.True(LevelManager.Instance.CurrentStats.BossesRemaining > 0);
        MoveTo("DoorUnlocked");
        play.Do("frames 100");
        // The level does not change while a boss is left, and the ship is not put into a leaving
        // state.
        Assert.Equal(3, PM.CurrentLevel);
        Assert.Equal(PlayerLevelState.Normal, PM.PlayerInstance.GetComponent<PlayerScript>().levelState);

        // The ?. and == true keep only objects that have an enemy base script whose IsBoss is set.
        var boss = Engine.AllGameObjects().Single(g => g.activeInHierarchy && EnemyBaseScript.GetBaseScript(g)?.IsBoss == true);
        DebugHelper.Invulnerable = true;   // the ship beside the boss, in its sight; its shield is down in turns
        MoveTo(boss, -3f);
        for (int i = 0; i < 600 && LevelManager.Instance.CurrentStats.BossesRemaining > 0; i++)
        {
            // 1000 damage every frame for up to 600 frames, stopping once no boss remains. Frames
            // where the shield is up take nothing.
            boss.GetComponent<EnemyHealthScript>().ApplyEnemyDamage(1000, FireType.Basic);
            play.Do("frames 1");
        }
        // The ship is moved away first, so that coming back puts it onto the door again.
        MoveTo("DoorUnlocked", 4f);
        play.Do("frames 5");
        MoveTo("DoorUnlocked");
        play.Do("frames 200");
        Assert.Equal(4, PM.CurrentLevel);
        Assert.True(PM.persistent.Has1To4Door);
    }

    [Fact]
    public void MovingDoorsSlideToTheirEndAndBack()
    {
        // The theme is set in setup, before level 2 is built.
        var play = Level(2, pm => LevelManager.Instance.Theme = LevelTheme.EngineeringPurple);
        var door = Engine.AllGameObjects().First(g => g.activeInHierarchy && g.GetComponent<MovingDoorScript>() != null).GetComponent<MovingDoorScript>();
        // The door is sampled every 10 frames for 600 frames, keeping its nearest approach to each
        // end. Both below 0.01 show it reached both ends.
        float toEnd = float.MaxValue, toStart = float.MaxValue;
        for (int i = 0; i < 60; i++)
        {
            play.Do("frames 10");
            toEnd = Math.Min(toEnd, Vector3.Distance(door.transform.position, door.EndLocation));
            toStart = Math.Min(toStart, Vector3.Distance(door.transform.position, door.StartLocation));
        }
        Assert.True(toEnd < 0.01f && toStart < 0.01f);
    }

    [Fact]
    public void ShipUnlockConsoleTogglesLightsScrubbersAndTheCode()
    {
        var play = Level(1);
        var console = Engine.AllGameObjects().Single(g => g.GetComponent<ShipUnlockConsole>() != null);
        float y = console.transform.position.y;
        FlyInto(play, console);
        // The starting values are kept, because each Collect and Ability pair flips one of them.
        bool lights = LevelManager.Instance.CurrentStats.LightsOn, scrubbers = LevelManager.Instance.CurrentStats.ScrubbersOn;
        play.Do("press Collect", "frames 2", "press Ability", "frames 2");
        Assert.Equal(!lights, LevelManager.Instance.CurrentStats.LightsOn);
        play.Do("press Collect", "frames 2", "press Ability", "frames 2");
        Assert.Equal(!scrubbers, LevelManager.Instance.CurrentStats.ScrubbersOn);
        play.Do("press Collect", "frames 2", "press Ability", "frames 2");
        // The third pair sets the code entry for level 1 to 1.
        Assert.Equal(1, PM.ComputeStates[1]);
        // While the ship is inside it, the console sits one unit lower, and it returns once the
        // ship has left.
        Assert.Equal(y - 1, console.transform.position.y, 3);
        play.Do("axis Horizontal 1", "frames 90");   // away along the floor below it
        Assert.Equal(y, console.transform.position.y, 3);
    }

    [Fact]
    public void TheCodeSetOnLevels1To9UnlocksShip5OnLevel9()
    {
        // Code entries for levels 0 to 9 are preset, with the one for level 9 left at 0.
        var play = Level(9, pm => new[] { 0, 0, 1, 2, 1, 2, 0, 2, 0, 0 }.CopyTo(pm.ComputeStates, 0));
        var console = Engine.AllGameObjects().Single(g => g.GetComponent<ShipUnlockConsole>() != null);
        // Three Collects move the selection to the entry the Ability press sets.
        FlyInto(play, console).Do("press Collect", "frames 2", "press Collect", "frames 2", "press Collect", "frames 2", "press Ability", "frames 2");
        // Ship 5 is unlocked only once the ship leaves the console, not on the press.
        Assert.False(PM.persistent.UnlockedShip[5]);
        play.Do("axis Horizontal 1", "frames 90");   // away along the floor below it
        Assert.True(PM.persistent.UnlockedShip[5]);
    }

    [Fact]
    public void HackConsoleOnLevel5GoesToSigcWhoseGameOverReturnsToLevel5()
    {
        var play = Level(5, pm =>
        {
            UpgradeSelectorScript.ApplyUpgrade_Add((int)AbilityType.Hack);   // as UpgradeSelector applies the Hack upgrade
            pm.SigcPlayer = 1;   // SIGC's last life (its lives carry over from earlier games)
        });
        Assert.Null(Find("ConsoleB"));
        FlyInto(play, Find("ConsoleSigc"));
        Assert.Contains(Strings.OpenConsoleKeyboard, play.Show("panelText"));
        // The ship's cell is stored, so the return from SIGC can be checked against it.
        var cell = MapGenerator.WorldSpaceToMapSpace(PM.PlayerInstance.transform.position);
        play.Do("press Collect", "frames 2");
        // The first Collect only opens the console, showing the keyboard prompt. The second one
        // loads SIGC.
        Assert.Equal(0, Loads(play, "SIGC"));
        play.Do("press Collect", "frames 2");
        Assert.Equal(1, Loads(play, "SIGC"));
        play.Do("frames 125", "press Fire1", "frames 60");
        // The score after firing is the value the game-over screen and the save must show.
        int score = PM.SigcScore;
        Assert.True(score > 0);
        for (int i = 0; i < 3000 && PM.SigcPlayer > 0; i++)
        {
            play.Do("frames 1");   // until an enemy's shot hits the ship
        }
        Assert.Contains("\"GAME OVER\"", play.Show("overText"));
        Assert.Contains("highscoreText (0, 0) [Text] \"" + score + "\"", play.Show("highscoreText"));
        play.Do("frames 175");
        // 175 frames are under 3 s, so the level has not yet loaded again.
        Assert.Equal(1, Loads(play, "Stage1Levels"));   // not before 3 s
        play.Do("frames 160");
        Assert.Equal(score, PM.persistent.SigcHighScore);
        // 335 frames after game over, the run is back on level 5 with the high score saved.
        Assert.Equal(5, PM.CurrentLevel);
        Assert.Contains("\"Level 5\"", play.Show("LevelNumberText"));
        Assert.Equal(cell, MapGenerator.WorldSpaceToMapSpace(PM.PlayerInstance.transform.position));   // back by the console
        Assert.NotNull(Find("ConsoleSigc"));
    }

    [Fact]
    public void ScrubberTakesRadiationAwayOnlyWhileScrubbersAreOn()
    {
        var play = Level(1, pm => pm.RadiationDamage = 2);
        MoveTo("FloorHole1D");
        play.Do("frames 40");
        // 40 frames over the scrubber bring the radiation from 2 to 1.6.
        Assert.Equal(1.6f, PM.RadiationDamage, 2);
        LevelManager.Instance.CurrentStats.ScrubbersOn = false;
        play.Do("frames 60");
        // With the scrubbers off, another 60 frames leave the radiation unchanged.
        Assert.Equal(1.6f, PM.RadiationDamage, 2);
    }

    // ---- next level, the end of a run ----

    // with the restore-ammo card, spent ammo is full again on the next level, and the health is not restored
    [Fact]
    public void LeavingLevel1BuildsLevel2WithXpAndNoCardForEnemiesLeftAliveAndTheRestoreAmmoCardRefillsTheAmmo()
    {
        var play = Level(1);
        float xp = PM.persistent.ExperiencePoints;
        PM.GiveBonus(LevelBonus.RestoreAmmoAfterLevel);
        // Adding the negative of the current count empties the ammo.
        PM.AddtoCurrentAmmoCount(-PM.GetCurrentAmmoCount());
        PM.Health = 2f;
        MoveTo("DoorUnlocked");
        play.Do("frames 250");
        // On the next level the spent ammo is full again, so the card has taken effect.
        Assert.Equal(PM.MaxAmmoCount, PM.GetCurrentAmmoCount());
        Assert.True(PM.Health < 3f);   // regenerating slowly, not restored
        Assert.Equal(2, Loads(play, "Stage1Levels"));
        Assert.Equal(2, PM.CurrentLevel);
        Assert.True(PM.persistent.ExperiencePoints > xp);
        Assert.NotNull(PM.PlayerInstance);
        // Level 2 has its own exit door, and its transfer pad is plain.
        Assert.NotNull(Find("DoorUnlocked"));
        Assert.NotNull(Find("TransferPad(Clone)"));
        Assert.Null(Find("TransferPadOn"));
    }

    [Fact]
    public void ShortcutDoorOnLevel1LeadsToLevel4()
    {
        var play = Level(1, pm => pm.persistent.Has1To4Door = true);
        MoveTo("GreenDoorUnlocked", -MapGenerator.MapUnitSize.y);   // it stands in a wall cell; the ship flies into it from the floor below
        // 250 frames of flying up carry the ship through the shortcut door into level 4.
        play.Do("axis Vertical 1", "frames 250");
        Assert.Equal(4, PM.CurrentLevel);
        Assert.True(LevelManager.Instance.usedShortcut);
    }

    [Fact]
    public void CutSceneGoesOnByItselfAfter25Seconds()
    {
        // SceneName is set, so the scene after the cut scene has a run to go with.
        var play = new Play("CutScene3", before: () => PM.SceneName = "Stage1Levels").Do("frames 1450");
        // 1450 frames are about 24.2 s, still short of 25 s.
        Assert.DoesNotContain("scene: GameOver", play.Lines);
        play.Do("frames 150");
        // 1600 frames are about 26.7 s, past 25 s, so GameOver has loaded.
        Assert.Contains("scene: GameOver", play.Lines);
    }

    // ---- death ----

    [Fact]
    public void DailyDeathHidesTryAgainAndMenuLeadsToTitle()
    {
        var play = Level(1, pm => pm.Mode = GameMode.Daily);
        // 1000 crushing damage kills the ship outright.
        PM.PlayerInstance.GetComponent<PlayerHealthScript>().ApplyDamage(1000, EnemyFireType.Crushed);
        play.Do("frames 300");
        Assert.Contains("scene: LevelLost", play.Lines);
        // Daily runs have no Try Again: the button is absent or inactive.
        Assert.Null(Find("TryAgainButton"));
        play.Do("click MenuButton", "frames 150");
        Assert.Equal("scene: Title", play.Lines.Last(l => l.StartsWith("scene:")));
        // Leaving through the menu puts the mode back to Normal.
        Assert.Equal(GameMode.Normal, PM.Mode);
    }

    [Fact]
    public void DeathAtTheHubRestartsTheHub()
    {
        var play = Level(0);
        PM.PlayerInstance.GetComponent<PlayerHealthScript>().ApplyDamage(1000, EnemyFireType.Crushed);
        play.Do("frames 300");
        Assert.DoesNotContain("scene: LevelLost", play.Lines);
        // Dying in the hub reloads Stage1Levels on level 0 instead of showing LevelLost.
        Assert.Equal(2, Loads(play, "Stage1Levels"));
        Assert.Equal(0, PM.CurrentLevel);
    }

    // ---- the level-won screen (nothing in the game loads it) ----

    static Play LevelWon(int killed) => new Play(Scenes.LevelWon, before: () =>
    {
        // Initialize(true) sets up the run as Try Again does, before the stats are filled in.
        PM.SceneName = "Stage1Levels";
        PM.Initialize(true);
        var stats = LevelManager.Instance.CurrentStats;
        // Accuracy is 2 of 8 bullets, or 25%. The share of enemies killed is the killed count of
        // 4, and the level time is 12.5 s.
        stats.BulletsFired = 8;
        stats.BulletsHit = 2;
        stats.EnemiesCreated = 4;
        stats.EnemiesKilled = killed;
        stats.EndTime = stats.StartTime + 12.5f;
    }).Do("frames 60");

    [Fact]
    public void LevelWonShowsTheStatsAndAfterKillingAllOffersCardsBeforeTheNextLevel()
    {
        var play = LevelWon(4);
        Assert.Contains("\"25.00%\"", play.Show("accuracyText"));
        Assert.Contains("\"100.00%\"", play.Show("abolishmentText"));
        Assert.Contains("\"12.50 seconds\"", play.Show("levelTimeText"));
        // With all four enemies killed, Next offers cards instead of loading the level.
        play.Do("click NextButton", "frames 5");
        var card = Find("BonusBox2").GetComponent<BonusBox>().card;
        // The card is read before the click, because choosing it removes the boxes.
        play.Do("click BonusBox2", "frames 120");
        Assert.Contains(card.MainBonus, PM.CurrentBonuses2);
        Assert.Contains("scene: Stage1Levels", play.Lines);
    }

    [Fact]
    public void LevelWonWithEnemiesLeftGoesStraightOn()
    {
        var play = LevelWon(3);
        // 3 of 4 killed is 75%, so the screen offers StartNextLevel with no cards.
        Assert.Contains("\"75.00%\"", play.Show("abolishmentText"));
        play.Do("click StartNextLevel", "frames 120");
        Assert.Null(Find("BonusBox1"));
        Assert.Contains("scene: Stage1Levels", play.Lines);
    }
}
