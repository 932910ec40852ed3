using System;
using UnityEngine;
using Xunit;

// The tutorial (TutorialManager) on maps 700-707: its notes on the HUD, the steps that wait for what a note asks, the door, the end.
public class TutorialTests
{
    // Steers the ship with the move axes to the centre of map cell (x, y), as a player would (or until it leaves the level)
    static Play FlyTo(Play play, float x, float y)
    {
        for (int i = 0; i < 400 && PlayerManager.Instance.PlayerInstance != null; i++)
        {
            Vector3 d = new Vector3(x, -y, 0) * MapGenerator.MapUnitSize.x - PlayerManager.Instance.PlayerInstance.transform.position;
            if (d.sqrMagnitude < 0.04f)
            {
                break;
            }
            play.Do(FormattableString.Invariant($"axis Horizontal {Mathf.Clamp(d.x / 2, -1, 1)}"), FormattableString.Invariant($"axis Vertical {Mathf.Clamp(d.y / 2, -1, 1)}"), "frames 3");
        }
        return play.Do("axis Horizontal 0", "axis Vertical 0");
    }

    // Map 700: down the passage from the start (7, 5), then to the door at (15, 11)
    static Play ThroughDoor700(Play play) => FlyTo(FlyTo(play, 7, 9), 15, 11).Do("frames 300");

    // Map 701: below the first blue crate (7, 4), shoot it up until it breaks
    static Play BreakCrate701(Play play) => FlyTo(play, 7, 7).Do("mouse 960 1000", "frames 60", "hold Fire1", "frames 500", "release Fire1", "frames 60");

    // The tutorial started from Title, with the game put at a later map before the level loads (as reaching it would)
    static Play At(int level)
    {
        var play = new Play().Do("frames 30", "click StartTutorial");
        UnityEngine.Random.InitState(7);    // the shots' spread
        PlayerManager.Instance.CurrentLevel = level;
        for (int i = 701; i < level; i++)
        {
            TutorialManager.Instance.NextStage();   // LevelInstantiateScript.Start takes the last step
        }
        return play.Do("frames 240");
    }

    [Fact]
    public void FromTitleTheFirstMapShowsItsNoteAndItsDoorLoadsTheNextMap()
    {
        var play = new Play().Do("frames 30", "click StartTutorial", "frames 240");
        Assert.Contains("\"To complete a level, find the door.\"", play.Show("TutorialText"));
        Assert.Contains("DoorUnlocked(Clone)", play.Show("Door"));

        ThroughDoor700(play);
        Assert.Equal(2, play.Lines.FindAll(l => l == "scene: Stage1Levels").Count);
        Assert.Equal(701, PlayerManager.Instance.CurrentLevel);
        Assert.Contains("These shiny blue crates always drop fire rate pickups", play.Show("TutorialText"));
    }

    [Fact]
    public void AStageWaitsForWhatItsNotesAskThenOpensTheDoor()
    {
        var play = At(701);
        Assert.Contains("DoorLocked(Clone)", play.Show("Door"));
        BreakCrate701(play);
        Assert.Contains("\"Fly over the item to collect it.\"", play.Show("TutorialText"));
        FlyTo(play, 7, 4).Do("frames 60");
        Assert.Contains("To change your fire rate press <color=red>[Q]</color>", play.Show("TutorialText"));
        Assert.DoesNotContain("DoorUnlocked", play.Show("Door"));

        play.Do("press FireRate", "frames 30");
        Assert.Contains("DoorUnlocked(Clone)", play.Show("Door"));
        Assert.True(PlayerManager.Instance.InfiniteBullets);
    }

    [Fact]
    public void TheLastMapWaitsForCollectOnEachNoteAndItsDoorReturnsToTitle()
    {
        var play = At(707);
        Assert.Contains("As you play you will earn upgrades", play.Show("TutorialText"));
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
        var play = new Play().Do("frames 30", "click StartTutorial", "frames 240", "press Pause", "frames 5", "click Menu", "frames 120");
        Assert.Equal("scene: Title", play.Lines[^1]);
        UnityEngine.Random.InitState(7);
        BreakCrate701(ThroughDoor700(play.Do("click StartTutorial", "frames 240")));
        Assert.Contains("\"Fly over the item to collect it.\"", play.Show("TutorialText"));
    }
}
