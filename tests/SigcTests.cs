/*
 * Starts SIGC with Random seeded to 7 and fires, then checks that the score shows in scoreText and
 * is saved as the high score. It then sets enemyCount to 1 so the next kill clears the wave.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SigcTests
{
    [Fact]
    public void ShootingEnemiesScoresAndClearingTheWaveLoadsTheNext()
    {
        var play = new Play("SIGC", before: () => Random.InitState(7)).Do("frames 125", "press Fire1", "frames 120");
        int score = PlayerManager.Instance.SigcScore;
        Assert.True(score > 0);
        Assert.Contains("scoreText (0, 0) [Text] \"" + score + "\"", play.Show("scoreText"));
        Assert.Equal(score, PlayerManager.Instance.persistent.SigcHighScore);

        Camera.main.GetComponent<SigcCameraScript>().enemyCount = 1;   // as if one enemy were left
        play.Do("press Fire1", "frames 70");
        Assert.Equal(2, PlayerManager.Instance.SigcWave);
        // Two SIGC scene lines show that the next wave reloaded the scene.
        Assert.Equal(2, play.Lines.Count(l => l == "scene: SIGC"));
        Assert.Contains("\"LEVEL 2\"", play.Show("levelText"));
        Assert.Contains("\"" + PlayerManager.Instance.SigcScore + "\"", play.Show("scoreText"));
        Assert.True(PlayerManager.Instance.SigcScore > score);
    }
}
