using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial (TutorialManager) on maps 700-707: its notes on the HUD, the steps that wait for what a note asks, the door, the end.
public class TutorialTests
{
    // Steers the ship with the move axes to the centre of map cell (x, y), as a player would (or until it leaves the level)
    static Play FlyTo(Play play, float x, float y)
    {
        // The loop is capped at 400 rounds of 3 frames each, about 1200 frames, and it ends early
        // once the player instance is gone because the ship has left the level.
        for (int i = 0; i < 400 && PlayerManager.Instance.PlayerInstance != null; i++)
        {
            // Cell y grows downward, so it is negated before scaling. Cell (7, 9) is aimed at (7,
            // -9, 0) times MapUnitSize.x.
            Vector3 d = new Vector3(x, -y, 0) * MapGenerator.MapUnitSize.x - PlayerManager.Instance.PlayerInstance.transform.position;
            // 0.04 is a squared distance, so the ship counts as arrived within 0.2 units.
            if (d.sqrMagnitude < 0.04f)
            {
                break;
            }
            // Each axis gets half the offset, clamped to [-1, 1]. An offset of 3 gives full input
            // and 0.5 gives 0.25, so the ship slows as it nears the cell. Invariant formatting
            // keeps the decimal point a point whatever the culture.
            play.Do(FormattableString.Invariant($"axis Horizontal {Mathf.Clamp(d.x / 2, -1, 1)}"), FormattableString.Invariant($"axis Vertical {Mathf.Clamp(d.y / 2, -1, 1)}"), "frames 3");
        }
        // The axes are zeroed so the ship does not drift into the next move.
        return play.Do("axis Horizontal 0", "axis Vertical 0");
    }

    // Map 700: down the passage from the start (7, 5), then to the door at (15, 11)
    static Play ThroughDoor700(Play play) => FlyTo(FlyTo(play, 7, 9), 15, 11).Do("frames 300");

    // From map cell (x, y), shoots up at the crate above until it breaks
    static Play BreakCrateFrom(Play play, float x, float y) => FlyTo(play, x, y).Do("mouse 960 1000", "frames 60", "hold Fire1", "frames 500", "release Fire1", "frames 60");

    // Map 701: below the first blue crate (7, 4)
    static Play BreakCrate701(Play play) => BreakCrateFrom(play, 7, 7);

    // Shoots the enemy that a step dropped until it is dead, aiming at it with the mouse
    static Play ShootDown(Play play) => play.FireAt(Engine.AllGameObjects().First(g => g.activeInHierarchy && g.GetComponent<EnemyBaseScript>() != null), 1000);

    static int Map => PlayerManager.Instance.CurrentLevel;

    // Each map's steps wait for what its notes ask (the pickups among them); its door opens when they are done and leads to the next
    [Fact]
    public void FromTitleTheTutorialRunsThroughItsEightMapsToTitle()
    {
        var play = new Play().Do("frames 30", "click StartTutorial", "frames 240");
        UnityEngine.Random.InitState(7);    // the shots' spread
        Assert.Contains("\"To complete a level, find the door.\"", play.Show("TutorialText"));
        Assert.Contains("DoorUnlocked(Clone)", play.Show("Door"));
        ThroughDoor700(play);

        Assert.Equal(701, Map);   // fire rate: a blue crate's pickup, then FireRate
        BreakCrate701(play);
        Assert.Contains("\"Fly over the item to collect it.\"", play.Show("TutorialText"));
        FlyTo(play, 7, 4).Do("frames 60");
        Assert.Contains("To change your fire rate press <color=red>[Q]</color>", play.Show("TutorialText"));
        // Collecting the pickup alone leaves the door locked until FireRate is pressed.
        Assert.DoesNotContain("DoorUnlocked", play.Show("Door"));
        play.Do("press FireRate", "frames 30");
        Assert.Contains("DoorUnlocked(Clone)", play.Show("Door"));
        FlyTo(FlyTo(play, 13, 9), 13, 10).Do("frames 300");

        Assert.Equal(702, Map);   // fire type: a gray crate's type taken with Collect (its card), SwitchFire, another type
        BreakCrateFrom(play, 7, 7);
        FlyTo(play, 7, 4).Do("frames 5", "press Collect", "frames 5", "press Back", "frames 60");
        Assert.Contains("Change it now.", play.Show("TutorialText"));
        play.Do("press SwitchFire", "frames 60");
        BreakCrateFrom(play, 9, 7);
        FlyTo(play, 9, 4).Do("frames 5", "press Collect", "frames 5", "press Back", "frames 60");
        FlyTo(FlyTo(play, 15, 9), 15, 10).Do("frames 300");

        Assert.Equal(703, Map);   // fire strength: a tan crate's pickup
        BreakCrateFrom(FlyTo(FlyTo(play, 9, 9), 9, 6), 7, 6);
        FlyTo(play, 7, 4).Do("frames 60");
        Assert.Equal(FireClass.Medium, PlayerManager.Instance.GetCurrentFireClass());
        FlyTo(FlyTo(FlyTo(play, 9, 6), 9, 9), 16, 10).Do("frames 300");

        Assert.Equal(704, Map);   // universal units: a chest (the first ever shows its card), then the alt fire type
        FlyTo(FlyTo(play, 5, 5), 7, 4).Do("frames 5", "press Back", "frames 60", "press ChangeAlternate", "frames 60");
        // Down is held through the 300 frames so the ship carries on past (14, 10).
        FlyTo(FlyTo(FlyTo(play, 5, 5), 5, 10), 14, 10).Do("axis Vertical -1", "frames 300");

        Assert.Equal(705, Map);   // radiation: the scrubber, then an anti-radiation drop
        FlyTo(play, 13, 8).Do("frames 60");
        FlyTo(play, 9, 4).Do("frames 60");
        Assert.Equal(0f, PlayerManager.Instance.RadiationDamage);
        FlyTo(FlyTo(play, 4, 9), 4, 10).Do("frames 300");

        Assert.Equal(706, Map);   // nerfs and buffs: the two enemies the steps drop, shot down
        // The 200 frames let the step drop its enemy first. ShootDown takes the first active
        // enemy, so each one is shot before the next appears.
        ShootDown(play.Do("frames 200"));
        ShootDown(play.Do("frames 200")).Do("frames 60");
        FlyTo(FlyTo(play, 16, 7), 17, 7).Do("frames 300");

        Assert.Equal(707, Map);   // the last notes each wait for Collect
        play.Do("frames 120");
        Assert.Contains("As you play you will earn upgrades", play.Show("TutorialText"));
        for (int i = 0; i < 5; i++)
        {
            play.Do("press Collect", "frames 5");
        }
        Assert.Contains("If you ever completely run out of ammo", play.Show("TutorialText"));
        play.Do("press Collect", "frames 5");
        Assert.Contains("\"That covers the basics. Good luck.\"", play.Show("TutorialText"));
        FlyTo(play, 9, 11).Do("frames 300");
        Assert.Equal("scene: Title", play.Lines[^1]);
    }

    [Fact]
    public void ASecondTutorialInASessionAdvancesOneStepAnEvent()
    {
        // The first run is left through the pause menu, so the second starts within the same
        // session.
        var play = new Play().Do("frames 30", "click StartTutorial", "frames 240", "press Pause", "frames 5", "click Menu", "frames 120");
        Assert.Equal("scene: Title", play.Lines[^1]);
        UnityEngine.Random.InitState(7);
        BreakCrate701(ThroughDoor700(play.Do("click StartTutorial", "frames 240")));
        Assert.Contains("\"Fly over the item to collect it.\"", play.Show("TutorialText"));
    }
}
