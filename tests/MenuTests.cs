/*
 * These tests check the title and menu scenes and the save behind them. Each Play writes to a
 * fresh folder unless it is given one, so a later Play that shares a DataPath reads the settings
 * an earlier one saved. Before hooks set persistent fields before a scene's first frame.
 * Assertions read the host's output lines (scene loads, errors, shown text) or
 * PlayerManager.persistent.
 */
using System.IO;
using System.Linq;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TitleStartsAndShowsStart()
    {
        var play = new Play().Do("frames 60");
        Assert.Contains("scene: Title", play.Lines);
        // A new save is on Normal, so the start button shows no difficulty suffix.
        Assert.Contains("missionTextBlock (0, 0) [Text] \"Start\"", play.Show("missionTextBlock"));
    }

    [Fact]
    public void ADemoThatIsOverHidesStartAndNoGameStarts()
    {
        // The run starts in Settings with ValidToPlay off and goes back to Title, where the
        // demo-over notice appears.
        var play = new Play("Settings", before: () => PlayerManager.Instance.ValidToPlay = false).Do("frames 30", "click GoBack", "frames 90");
        Assert.Contains("DemoOver", play.Show("DemoOver"));
        play.Do("click StartMission", "frames 120");
        // The host reports a click on a hidden button as an error line instead of pressing it.
        Assert.Contains("error: the button of StartMission is hidden", play.Lines);
        Assert.Equal("scene: Title", play.Lines.Last(l => l.StartsWith("scene:")));
    }

    [Fact]
    public void SettingsDifficultyIsSavedAndShownOnTitleInTheNextRun()
    {
        // One step up from the new save's Normal gives Hard, which the title shows beside Start.
        var play = new Play().Do("frames 30", "click Settings", "frames 90", "click IncDifficulty", "click GoBack", "frames 90");
        Assert.Contains("scene: Settings", play.Lines);
        Assert.Contains("\"Start  ( Hard )\"", play.Show("missionTextBlock"));

        // The second run shares the first run's folder, so it starts from the saved Hard setting.
        var next = new Play(dataPath: play.DataPath).Do("frames 5");
        Assert.Contains("\"Start  ( Hard )\"", next.Show("missionTextBlock"));
        Assert.Equal(Difficulty.Hard, PlayerManager.Instance.persistent.Difficulty);
    }

    [Fact]
    public void DifficultyStopsAtItsEnds()
    {
        // A new save starts on Normal. One step down reaches Easy, and the second step leaves it
        // there.
        new Play("Settings").Do("frames 30", "click DecDifficulty", "click DecDifficulty");
        Assert.Equal(Difficulty.Easy, PlayerManager.Instance.persistent.Difficulty);
    }

    [Fact]
    public void SettingsTogglesShowTheirState()
    {
        var play = new Play("Settings").Do("frames 30");
        string before = play.Show("ClockToggleText");
        play.Do("click ToggleClock", "frames 1");
        Assert.NotEqual(before, play.Show("ClockToggleText"));
        play.Do("click ToggleInput", "frames 1");
        // A new save's input is not Controller, so one toggle gives it.
        Assert.Equal(InputType.Controller, PlayerManager.Instance.persistent.inputType);
    }

    [Fact]
    public void HelpCyclesSchemesAndStoresTheChosenInput()
    {
        // The Help scene's Next moves to another input scheme. SetNewInput stores it as Controller
        // and then loads Settings.
        var play = new Play("Help").Do("frames 30", "click Next", "click SetNewInput", "frames 120");
        Assert.Equal(InputType.Controller, PlayerManager.Instance.persistent.inputType);
        Assert.Contains("scene: Settings", play.Lines);
    }

    [Fact]
    public void StatsShowTheCountersAndResetWipesThem()
    {
        // with the last of the 42 avatars
        var play = new Play("Stats", before: () => (PlayerManager.Instance.persistent.Kills, PlayerManager.Instance.persistent.CurrentAvatar) = (12, 41)).Do("frames 5");
        Assert.Contains("\"12\"", play.Show("KillsText"));
        // The counter is reset at once, with no frames run.
        play.Do("click ResetStats");
        Assert.Equal(0, PlayerManager.Instance.persistent.Kills);
    }

    [Fact]
    public void ReticleAndAvatarChoicesMoveTheSelectionAndAreSaved()
    {
        var play = new Play("ReticleSelector", before: () =>
            PlayerManager.Instance.persistent.UnlockedReticle[3] = true).Do("frames 30", "click SelectReticle 3");
        // Selecting reticle 3 moves the selection image to column 3.
        Assert.StartsWith("selectionImage (3, 0)", play.Show("selectionImage"));
        var saved = PlayerManager.Instance.persistent;
        Assert.Equal((0f, 1f, 0f), (saved.ReticleColorR, saved.ReticleColorG, saved.ReticleColorB));   // a new save's green is kept
        play.Do("click Back", "frames 120");
        Assert.Contains("scene: Stats", play.Lines);

        // This run shares the first run's folder, so it reads what the first run saved.
        var avatar = new Play("AvatarSelector", play.DataPath, () => PlayerManager.Instance.persistent.UnlockedAvatar[0] = true).Do("frames 5", "click AvatarSelected 0");
        // The reticle chosen in the first run survives into this one through the save.
        Assert.Equal(3, PlayerManager.Instance.persistent.CurrentReticle);
        Assert.Equal(0, PlayerManager.Instance.persistent.CurrentAvatar);
    }

    [Fact]
    public void RecordsShowOnlyUnlockedOnesAndTheirText()
    {
        var play = new Play("Records", before: () => PlayerManager.Instance.persistent.UnlockedRecords[0] = true).Do("frames 5");
        Assert.Contains("Buttons0", play.Show("Buttons"));
        // Only record 0 is unlocked, so only its button exists.
        Assert.DoesNotContain("Buttons1", play.Show("Buttons"));
        // Only the first line of the record's text is checked.
        Assert.Contains(Strings.Record1.Split('\n')[0], play.Show("RecordText"));
    }

    [Fact]
    public void ADamagedSaveIsDroppedForANewOne()
    {
        // A folder of its own, so the damaged file is the only save there.
        string dir = Path.Combine(Path.GetTempPath(), "hyperion-tests", "damaged" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "PersistentData.dat"), "not a save");
        new Play(dataPath: dir).Do("frames 5");
        // The unreadable file is deleted, and the run uses a new save on the default Normal.
        Assert.False(File.Exists(Path.Combine(dir, "PersistentData.dat")));
        Assert.Equal(Difficulty.Normal, PlayerManager.Instance.persistent.Difficulty);
    }
}
