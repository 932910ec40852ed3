/*
 * These tests drive the game through Play command scripts and read back scene changes from
 * play.Lines, object dumps from play.Show, and state on the PlayerManager and LevelManager
 * singletons. Hub builds a level-0 game with saved attempts and any extra save changes. Step then
 * puts the player on the menu cell of one door type and presses Collect. Each test starts its own
 * Play, so no state carries over between them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SelectorTests
{
    // The hub of a game started from Title (as StartMission leaves it), after five attempts: both menu cells are open
    static Play Hub(Action save = null) => Play.Level(0, 0, pm =>
    {
        pm.persistent.Attempts = 5;
        // The extra changes run in the same setup callback, after Attempts, so they are part of
        // the saved progress before the 200 frames.
        save?.Invoke();
    }).Do("frames 200");

    // The player stands on the hub's menu cell and presses Collect
    static Play Step(Play play, MenuCellScript.DoorType door)
    {
        // First throws if no cell has that door type; the `c &&` check relies on Unity's bool
        // conversion to skip objects without the component.
        var cell = Engine.AllGameObjects().Select(g => g.GetComponent<MenuCellScript>()).First(c => c && c.doorType == door);
        PlayerManager.Instance.PlayerInstance.transform.position = cell.transform.position;
        return play.Do("frames 5", "press Collect", "frames 60");
    }

    [Fact]
    public void ChosenShipAndAmmoAreWhatThePlayerFliesBackInTheHub()
    {
        var play = Step(Hub(() => { PlayerManager.Instance.persistent.UnlockedShip[2] = true; PlayerManager.Instance.persistent.DeathsByFireType[3] = 100; }),
            MenuCellScript.DoorType.ShipSelector);
        Assert.Contains("scene: ShipSelector", play.Lines);
        // The trailing space keeps names such as Ship30 from matching; the locked Ship2 and the
        // AmmoImages1 that the setup didn't earn must stay hidden.
        Assert.Contains("Ship3 ", play.Show("Ship"));
        Assert.DoesNotContain("Ship2 ", play.Show("Ship"));
        Assert.Contains("AmmoImages3 ", play.Show("AmmoImages"));
        Assert.DoesNotContain("AmmoImages1 ", play.Show("AmmoImages"));

        play.Do("click Ship3", "click AmmoImages3", "click Play", "frames 120");
        // Earlier scene lines stay in Lines, so only the last one tells where the run ended.
        Assert.Equal("scene: Stage1Levels", play.Lines.Last(l => l.StartsWith("scene:")));
        // The chosen ship is the one spawned, not the MF-350 that Back leaves in place.
        Assert.StartsWith("Player CF-240(Clone)", play.Show("Player "));
        Assert.Equal(FireType.Grenade, PlayerManager.Instance.primaryFireType);
        Assert.Equal(0, PlayerManager.Instance.CurrentLevel);
    }

    [Fact]
    public void ShipSelectorBackReturnsToTheHub()
    {
        var play = Step(Hub(), MenuCellScript.DoorType.ShipSelector).Do("press Back", "frames 120");
        Assert.Equal("scene: Stage1Levels", play.Lines.Last(l => l.StartsWith("scene:")));
        Assert.StartsWith("Player MF-350(Clone)", play.Show("Player "));
    }

    [Fact]
    public void UpgradesFitTheShipsSlotsAndCostsAndChangeTheRun()
    {
        // player level 25: every upgrade is unlocked; MF-350 has 3 slots
        var play = Step(Hub(() => { PlayerManager.Instance.persistent.HasUpgrades = true; PlayerManager.Instance.persistent.PlayerLevel = 25; }),
            MenuCellScript.DoorType.ShipSelector).Do("click Play", "frames 120");
        Assert.Contains("scene: UpgradeSelector", play.Lines);

        // Health3 costs 2, Radar 1: the slots are full, so MaxAmmo50 is refused; taking Radar back frees one
        play.Do("click SelectUpgrade 9", "click SelectUpgrade 0", "click SelectUpgrade 2", "frames 1");
        Assert.Contains("<color=cyan>0</color>", play.Show("slotsText"));
        // 150 shows the refused MaxAmmo50 left the ammo cap unchanged.
        Assert.Equal(150, PlayerManager.Instance.MaxAmmoCount);
        Assert.Contains("oneshot=Negative", play.Show("MasterSound"));
        play.Do("click SelectUpgrade 0", "frames 1");
        Assert.Contains("<color=cyan>1</color>", play.Show("slotsText"));

        play.Do("click Play", "frames 120");
        Assert.Equal("scene: Stage1Levels", play.Lines.Last(l => l.StartsWith("scene:")));
        Assert.Equal(13f, PlayerManager.Instance.MaxHealth);
        Assert.False(PlayerManager.Instance.EnableRadar);
        Assert.Equal(1, PlayerManager.Instance.UpgradeSlotUsed[9]);
    }

    [Fact]
    public void UpgradeSelectorGoesBackToTheShipSelectorOnlyWhenItShowsSomething()
    {
        var play = Step(Hub(() => PlayerManager.Instance.persistent.HasUpgrades = true), MenuCellScript.DoorType.ShipSelector)
            .Do("click Play", "frames 120", "click GoBack", "frames 120");
        // With upgrades but no ammo selector, GoBack skips the ship selector and ends on Title.
        Assert.Equal("scene: Title", play.Lines.Last(l => l.StartsWith("scene:")));

        play = Step(Hub(() => PlayerManager.Instance.persistent.HasUpgrades = PlayerManager.Instance.persistent.ShowAmmoSelector = true),
            MenuCellScript.DoorType.ShipSelector)
            .Do("click Play", "frames 120", "press Back", "frames 120");
        Assert.Equal("scene: ShipSelector", play.Lines.Last(l => l.StartsWith("scene:")));
    }

    [Fact]
    public void TwoDailyRunsOnTheSameDateGetTheSameShipAmmoCardsAndMap()
    {
        // Replays the whole Daily entry from a fresh hub and returns the level-1 seed, the ship's
        // name token, the fire type, the bonuses and the wall dump.
        string[] Daily()
        {
            var play = Step(Hub(), MenuCellScript.DoorType.Daily).Do("frames 120");
            var pm = PlayerManager.Instance;
            Assert.Equal(GameMode.Daily, pm.Mode);
            Assert.Equal(1, pm.CurrentLevel);
            Assert.True(pm.PlayerHasCore);
            return new[] { LevelManager.Instance.savedSeeds[1].ToString(), play.Show("Player ").Split(' ')[1], pm.primaryFireType.ToString(),
                string.Join(",", pm.CurrentBonuses2), play.Show("Wall") };
        }
        var first = Daily();
        // xUnit compares the two arrays element by element.
        Assert.Equal(first, Daily());
        // The int cast of the date's ticks can wrap, so the seed is compared as an int; a second
        // run on the same UTC date gives the same value.
        Assert.Equal((int)DateTime.UtcNow.Date.Ticks + 1, int.Parse(first[0]));
    }
}
