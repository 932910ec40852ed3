using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class StatsAudioTests
{
    // Level n of a fresh run on a fixed map, after the given changes to the saved progress
    static Play Level(int level, Action<PersistentData> progress) => Play.Level(level, 7, pm => progress(pm.persistent), retry: true);

    // A shot's hit on the nearest object of that kind: the damage its ammo deals
    static void Hit<T>(Action<T> hit) where T : Component
    {
        var me = PlayerManager.Instance.PlayerInstance.transform.position;
        // The nearest object is found by squared distance, and First throws if none is active.
        var target = Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.GetComponent<T>() != null).OrderBy(g => (g.transform.position - me).sqrMagnitude).First();
        hit(target.GetComponent<T>());
    }

    [Fact]
    public void ExperienceIsScaledByDifficultyAndLevelAndALevelUpShowsItsAwardAndOnStats()
    {
        var play = Level(1, d => { d.Difficulty = Difficulty.Easy; d.ExperiencePoints = 497; }).Do("frames 300");
        var p = PlayerManager.Instance.persistent;
        PlayerManager.Instance.DoubleXP = true;
        Hit<CrateHealth>(c => c.ApplyDamage(100));
        play.Do("frames 60");
        // The gain is 2 × 0.8 × 2 = 3.2, so 497 becomes 500.2, which passes a level-up.
        Assert.Equal(497 + 2 * (0.5f + 0.3f) * 2, p.ExperiencePoints, 3);   // a crate's 2: x0.5 on Easy, +0.3 a level, doubled
        Assert.Equal((2, 1300, 1), (p.PlayerLevel, (int)p.NextLevelUp, p.UpgradeTypeAvailable[(int)AbilityType.Radar]));
        Assert.Contains("UpgradeAward(Clone)", play.Show("Award"));
        SteamUserStats.GetStat("UpgradeCount", out int upgrades);
        Assert.Equal(1, upgrades);
        Engine.LoadScene("Stats");
        // The Stats screen shows the whole points and a thousands separator.
        Assert.Contains("\"500 / 1,300\"", play.Do("frames 5").Show("XPText"));
    }

    [Fact]
    public void ThirtiethCrateUnlocksAnAvatarAndSixtiethBarrelAReticleEachWithItsAward()
    {
        // These counts are one short of 30 and 60, so one more of each crosses the threshold, and
        // the next ones become 60 and 120.
        var play = Level(1, d => { d.Crates = 29; d.Barrels = 59; }).Do("frames 300");
        var p = PlayerManager.Instance.persistent;
        Hit<RedBarrelHealth>(b => b.ApplyDamage(100));
        Hit<CrateHealth>(c => c.ApplyDamage(100));   // it burns a while first
        play.Do("frames 60");
        Assert.Equal((2, 60, 2), (p.AvatarsUnlocked, p.NextAvatar, p.UnlockedAvatar.Count(u => u)));
        Assert.Equal((2, 120, 2), (p.ReticlesUnlocked, p.NextReticle, p.UnlockedReticle.Count(u => u)));
        Assert.StartsWith("RetcileAward(Clone)", play.Show("Award"));
        Assert.Contains("AvatarAward(Clone)", play.Do("frames 240").Show("Award"));   // the next award in the queue, after 4 s
        SteamUserStats.GetStat("AvatarCount", out int avatars);
        Assert.Equal(2, avatars);
    }

    [Fact]
    public void ImpactSoundsStopAtTheirCategoryLimitUntilOneEnds()
    {
        var play = new Play().Do("frames 5");
        var am = AudioManager.Instance;
        void Sound(SoundEffects se)
        {
            var aci = am.GetClipInfo();
            (aci.SoundEffect, aci.Category, aci.Origin) = (se, AudioClipCategory.Impact, new Vector3(1f, 1f, 0f));
            am.PlayClip(aci);
        }
        AudioSource Source(int i) => am.SoundEffectAudioSourceArray[(int)AudioClipCategory.Impact, i];
        // At 5 s, the first clip outlasts the 70 frames below.
        am.audioList.EnemyMediumFireSound.length = 5f;   // the first is a long one
        foreach (var se in Enum.GetValues<SoundEffects>().Take(8))
        {
            Sound(se);
        }
        Assert.Equal(7, Enumerable.Range(0, 10).Count(i => Source(i).isPlaying));   // more than 6 at once: the 8th is dropped
        Sound(SoundEffects.HitWall);
        // While all slots are busy, a 9th sound is dropped too.
        Assert.Null(Source(7).oneShot);
        play.Do("frames 70");   // the short sounds have ended, the long first one plays on
        Sound(SoundEffects.HitWall);
        Assert.Equal("PlayerHitWall", Source(7).oneShot.name);
    }

    [Fact]
    public void MusicIsTheMenuLoopOnTitleARandomLevelTrackInALevelAndBackOnLosing()
    {
        // The 520 frames give Title's crossfade time to finish.
        var play = new Play().Do("frames 520");   // Title's crossfade from the silent first source
        var am = AudioManager.Instance;
        Assert.Equal(("FutureWorld_Loading_Loop", 0.3f), (am.GetPrimarySource().clip.name, am.GetPrimarySource().volume));
        var pm = PlayerManager.Instance;
        (pm.SceneName, pm.ShipPrefab) = ("Stage1Levels", Prefabs.Ship(0));
        pm.Initialize(true);
        LevelManager.Instance.ClearEnemies();
        Engine.LoadScene("Stage1Levels");
        play.Do("frames 300");
        var track = am.GetPrimarySource().clip;
        Assert.Same(track, Resources.Load("MainLevelMusic/" + track.name));
        // The level track plays at 0.3 on the first source while the menu loop sits silent on the
        // second, and the added newline makes the match reach the end of the line.
        Assert.Contains($"clip={track.name} playing volume=0.3\nmusicSource2 (0, 0) [AudioSource] clip=FutureWorld_Loading_Loop playing volume=0\n", play.Show("musicSource") + "\n");
        Engine.LoadScene("LevelLost");
        play.Do("frames 200");
        Assert.Equal("FutureWorld_Loading_Loop", am.GetPrimarySource().clip.name);
    }

    [Fact]
    public void ALevelStartedDuringTitlesCrossfadeGetsItsTrackAndStopMusicStopsIt()
    {
        var play = Play.Level(1, 7).Do("frames 600");   // the level asks for its track while Title's crossfade runs
        var am = AudioManager.Instance;
        var track = am.GetPrimarySource().clip;
        Assert.Same(track, Resources.Load("MainLevelMusic/" + track.name));
        am.StopMusic();
        Assert.DoesNotContain("playing", play.Show("musicSource"));
    }
}
