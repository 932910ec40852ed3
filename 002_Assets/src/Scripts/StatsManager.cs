/*
 * Records the player's lifetime stats in PlayerManager's persistent data and reports milestones to
 * Steam. IncrementStat is the entry point for counters. It scales experience by difficulty and
 * current level and applies at most one level-up per call. When crate or barrel totals reach their
 * threshold, it unlocks one random locked avatar or reticle. The Send methods push values through
 * SteamUserStats, and every one returns early in tutorial mode or when SteamManager is not
 * initialized. StoreStats is called only when an achievement is set, so the other SetStat calls
 * wait for a later StoreStats to be uploaded.
 */
using System;
using Steamworks;
using UnityEngine;

public class StatsManager
{
    /// <summary>
    /// Created by the first read of Instance. It holds no state of its own, and all counters live
    /// in PlayerManager.Instance.persistent.
    /// </summary>
    private static StatsManager instance;

    public static StatsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StatsManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Multiplies value by a difficulty factor (0.5 Easy, 1 Normal, 2 Hard, otherwise 1) plus 0.3
    /// per current level below 50. For example, Hard at level 10 gives 2 + 3 = 5, so 20 becomes
    /// 100. At level 50 and above the bonus vanishes: Normal at level 49 uses 15.7, but at level 50
    /// it uses 1.
    /// </summary>
    private float ScaleXP(int value)
    {
        float multiplier = 1f;

        switch (PlayerManager.Instance.persistent.Difficulty)
        {
            case Difficulty.Easy:
                multiplier = .5f;
                break;
            case Difficulty.Normal:
                multiplier = 1f;
                break;
            case Difficulty.Hard:
                multiplier = 2f;
                break;
        }
        if (PlayerManager.Instance.CurrentLevel < 50)
            multiplier += ((float)PlayerManager.Instance.CurrentLevel * 0.3f);

        return multiplier * (float)value;
    }

    /// <summary>
    /// In tutorial mode no stat of any type is counted, including experience.
    /// </summary>
    public void IncrementStat(StatType type, int value)
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        switch (type)
        {
            case StatType.Experience:
                {
                    float xp = ScaleXP(value);


                    // With DoubleXP set, the scaled amount is added a second time, which doubles
                    // the gain.
                    if (PlayerManager.Instance.DoubleXP == true)
                    {
                        xp += ScaleXP(value);
                    }

                    PlayerManager.Instance.persistent.ExperiencePoints += xp;
                    // Only one level is gained per call, even if xp passes several thresholds.
                    // ExperiencePoints is not reduced, so a later call can level again straight
                    // away if the total is still above the new NextLevelUp.
                    if (PlayerManager.Instance.persistent.ExperiencePoints >= PlayerManager.Instance.persistent.NextLevelUp)
                    {
                        PlayerManager.Instance.persistent.PlayerLevel++;
                        PlayerManager.Instance.persistent.NextLevelUp = PlayerManager.Instance.GetNextLevelup(PlayerManager.Instance.persistent.PlayerLevel);
                        // Passes the level just reached minus one, which is the level before this
                        // increment.
                        PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.Levelup, PlayerManager.Instance.persistent.PlayerLevel - 1);

                        PlayerManager.Instance.UnlockUpgrade(PlayerManager.Instance.persistent.PlayerLevel);

                        // The odds values shrink by 3.5% of their base per player level and are
                        // truncated toward zero. At level 28 the raw results are about 4 and 6, so
                        // both are clamped to 10 below, as is every higher level.
                        PlayerManager.Instance.persistent.OddsOfChampion = (int)(200f * (1f - (float)PlayerManager.Instance.persistent.PlayerLevel * 0.035f));
                        PlayerManager.Instance.persistent.OddsOfElite = (int)(300f * (1f - (float)PlayerManager.Instance.persistent.PlayerLevel * 0.035f));

                        if (PlayerManager.Instance.persistent.OddsOfChampion < 10)
                            PlayerManager.Instance.persistent.OddsOfChampion = 10;

                        if (PlayerManager.Instance.persistent.OddsOfElite < 10)
                            PlayerManager.Instance.persistent.OddsOfElite = 10;
                    }
                }
                break;
            case StatType.Attempts:
                PlayerManager.Instance.persistent.Attempts += value;
                break;
            case StatType.Deaths:
                PlayerManager.Instance.persistent.Deaths += value;
                break;
            case StatType.Escapes:
                PlayerManager.Instance.persistent.Escapes += value;
                break;
            case StatType.Victories:
                PlayerManager.Instance.persistent.Victories += value;
                break;
            case StatType.Kills:
                PlayerManager.Instance.persistent.Kills += value;

                // Arena kills are counted both in Kills and in ArenaKills.
                if (PlayerManager.Instance.Mode == GameMode.Arena)
                    PlayerManager.Instance.persistent.ArenaKills += value;
                break;
            case StatType.Crates:
                {
                    PlayerManager.Instance.persistent.Crates += value;

                    // NextAvatar is the crate total that earns the next unlock. At most one avatar
                    // is unlocked per call, even if the crate count jumps past several thresholds.
                    if (PlayerManager.Instance.persistent.Crates >= PlayerManager.Instance.persistent.NextAvatar)
                    {
                        // Checks first that a locked avatar exists, so the random search below is
                        // not run when everything is already unlocked.
                        bool any = false;

                        for (int j = 0; j < PlayerManager.Instance.persistent.UnlockedAvatar.Length; j++)
                        {
                            if (PlayerManager.Instance.persistent.UnlockedAvatar[j] == false)
                            {
                                any = true;
                                break;
                            }

                        }

                        if (any == true)
                        {

                            // The pre-decrement allows 4999 random draws. If every draw hits an
                            // unlocked entry, nothing changes and NextAvatar stays put, so the
                            // next crate tries again.
                            int safetyLimit = 5000;

                            while ((--safetyLimit) > 0)
                            {

                                int index = UnityEngine.Random.Range(0, PlayerManager.Instance.persistent.UnlockedAvatar.Length);
                                if (PlayerManager.Instance.persistent.UnlockedAvatar[index] == false)
                                {


                                    // Moves the threshold 30 crates further on, then records the
                                    // unlock and reports the new count to Steam.
                                    PlayerManager.Instance.persistent.NextAvatar += 30;
                                    PlayerManager.Instance.persistent.AvatarsUnlocked++;
                                    PlayerManager.Instance.persistent.UnlockedAvatar[index] = true;
                                    PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockAvatar, 0);
                                    SendAvatarCount();
                                    // Returns from IncrementStat itself, not just the loop; no
                                    // other work in the method follows.
                                    return;
                                }
                            }
                        }
                    }
                }
                break;
            case StatType.Barrels:
                PlayerManager.Instance.persistent.Barrels += value;

                // Follows the same scheme as crates but for reticles: check for a locked one, draw
                // up to 4999 random indices, and move the threshold by 60 barrels on success.
                if (PlayerManager.Instance.persistent.Barrels >= PlayerManager.Instance.persistent.NextReticle)
                {
                    
                    bool any = false;
                    for (int j = 0; j < PlayerManager.Instance.persistent.UnlockedReticle.Length; j++)
                    {
                        if (PlayerManager.Instance.persistent.UnlockedReticle[j] == false)
                        {
                            any = true;
                            break;
                        }

                    }

                    if (any == true)
                    {

                        int safetyLimit = 5000;

                        while ((--safetyLimit) > 0)
                        {
                            int index = UnityEngine.Random.Range(0, PlayerManager.Instance.persistent.UnlockedReticle.Length);
                            if (PlayerManager.Instance.persistent.UnlockedReticle[index] == false)
                            {


                                PlayerManager.Instance.persistent.NextReticle += 60;
                                PlayerManager.Instance.persistent.UnlockedReticle[index] = true;
                                PlayerManager.Instance.persistent.ReticlesUnlocked++;

                                PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockReticle, 0);
                                SendReticleCount();
                                return;
                            }
                        }
                    }
                    
                }
                break;
        }
    }

    /// <summary>
    /// Sets the AvatarCount stat. The achievement fires only on the call where the count equals
    /// exactly 32; IncrementStat raises the count one at a time and calls this after each unlock.
    /// </summary>
    public void SendAvatarCount()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat("AvatarCount", PlayerManager.Instance.persistent.AvatarsUnlocked);

        if (PlayerManager.Instance.persistent.AvatarsUnlocked == 32)
        {
            SteamUserStats.SetAchievement("AvatarAch");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Sets the reticle total under the stat name "RecticleCount" as spelled. The achievement fires
    /// when the total is exactly 20.
    /// </summary>
    public void SendReticleCount()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat("RecticleCount", PlayerManager.Instance.persistent.ReticlesUnlocked);


        if (PlayerManager.Instance.persistent.ReticlesUnlocked == 20)
        {
            SteamUserStats.SetAchievement("ReticlesAch");
            SteamUserStats.StoreStats();
        }
    }

    public void SendAmmoKillCount(FireType fireType, FireType ft)
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        // In Arena mode, the current level's EnemiesKilled is sent as ArenaKills. The three
        // achievements fire only on the call where the count is exactly 50, 100 or 200, so this
        // must run after each kill is counted, or a threshold can be skipped.
        if (PlayerManager.Instance.Mode == GameMode.Arena)
        {
            SteamUserStats.SetStat("ArenaKills", LevelManager.Instance.CurrentStats.EnemiesKilled);

            if (LevelManager.Instance.CurrentStats.EnemiesKilled == 50)
            {
                SteamUserStats.SetAchievement("SpiculusAch");
                SteamUserStats.StoreStats();
            }

            else if (LevelManager.Instance.CurrentStats.EnemiesKilled == 100)
            {
                SteamUserStats.SetAchievement("CrixusAch");
                SteamUserStats.StoreStats();
            }
            else if (LevelManager.Instance.CurrentStats.EnemiesKilled == 200)
            {
                SteamUserStats.SetAchievement("SparticusAch");
                SteamUserStats.StoreStats();
            }
        }

        // Reads the lifetime kill count for ft from DeathsByFireType, indexed by the enum's
        // integer value. The count is sent under the type's stat name, and that type's achievement
        // fires at exactly 100. A FireType with no case sends nothing.
        switch (ft)
        {
            case FireType.Basic:
                SteamUserStats.SetStat("BasicKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("M127KillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Smart:

                SteamUserStats.SetStat("SmartKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("SeekerKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Shielded:
                SteamUserStats.SetStat("ElasticKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("ElasticKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Grenade:
                SteamUserStats.SetStat("FragKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("FragKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Plasma:
                SteamUserStats.SetStat("PlasmaKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("PlasmaKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.FireBall:
                SteamUserStats.SetStat("FireballKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("NapalmKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Slug:
                SteamUserStats.SetStat("SlugKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("SlugKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Scatter:
                SteamUserStats.SetStat("ScatterKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("ScatterKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Lightning:
                SteamUserStats.SetStat("LightningKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("ProtonKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Shotgun:
                SteamUserStats.SetStat("FlakKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("FlakKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.StickyGrenade:
                SteamUserStats.SetStat("StickyFragKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("StickyFragKillsAch");
                    SteamUserStats.StoreStats();
                }
                break;
            case FireType.Uranium:
                SteamUserStats.SetStat("UraniumKills", PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]);

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)ft] == 100)
                {
                    SteamUserStats.SetAchievement("U235Ach");
                    SteamUserStats.StoreStats();
                }
                break;

        }
    }

    /// <summary>
    /// Sends SuperPowerCount and sets its achievement when the count is exactly 5.
    /// </summary>
    public void SendSuperPowerCount()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat("SuperPowerCount", PlayerManager.Instance.persistent.SuperPowerCount);
        if (PlayerManager.Instance.persistent.SuperPowerCount == 5)
        {
            SteamUserStats.SetAchievement("SuperHeroAch");
            SteamUserStats.StoreStats();
        }
    }
    /// <summary>
    /// Sends level - 1 as UpgradeCount, so level 24 reports 23 and also sets the achievement.
    /// </summary>
    public void SendUpgradeCount(int level)
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat("UpgradeCount", level - 1);

        if (level == 24)
        {
            SteamUserStats.SetAchievement("UpgradesAch");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Sends CurrentLevel as LevelsCompleted. A separate achievement is set when CurrentLevel is
    /// exactly 3, 6 or 9.
    /// </summary>
    public void SendLevelCompleteEvent()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        SteamUserStats.SetStat("LevelsCompleted", PlayerManager.Instance.CurrentLevel);

        if (PlayerManager.Instance.CurrentLevel == 3)
        {
            SteamUserStats.SetAchievement("EngineeringAch");
            SteamUserStats.StoreStats();
        }
        else if (PlayerManager.Instance.CurrentLevel == 6)
        {
            SteamUserStats.SetAchievement("ElectricalAch");
            SteamUserStats.StoreStats();
        }
        else if (PlayerManager.Instance.CurrentLevel == 9)
        {
            SteamUserStats.SetAchievement("TunnelsAch");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Sets the chosen stat to 1 rather than adding to it. Exactly one of the two achievements is
    /// set, depending on LevelManager's usedShortcut flag.
    /// </summary>
    public void SendRunComplete()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;
        if (LevelManager.Instance.usedShortcut)
        {
            SteamUserStats.SetStat("RunsWithShortcuts", 1);
            SteamUserStats.SetAchievement("CoreAch");
            SteamUserStats.StoreStats();
        }
        else
        {
            SteamUserStats.SetStat("RunsCompleted", 1);
            SteamUserStats.SetAchievement("HardWayAch");
            SteamUserStats.StoreStats();
        }

    }

    /// <summary>
    /// Sends RecordsUnlocked and sets its achievement when the count is exactly 10.
    /// </summary>
    public void SendRecordCount()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("RecordCount", PlayerManager.Instance.persistent.RecordsUnlocked);
        if (PlayerManager.Instance.persistent.RecordsUnlocked == 10)
        {
            SteamUserStats.SetAchievement("RecordsAch");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// Sends PlayerManager's SigcWave as SigcMaxLevel and sets the achievement when the wave is
    /// exactly 5.
    /// </summary>
    public void SendSIGCMaxLevel()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("SigcMaxLevel", PlayerManager.Instance.SigcWave);
        if (PlayerManager.Instance.SigcWave == 5)
        {
            SteamUserStats.SetAchievement("SIGCAch");
            SteamUserStats.StoreStats();
        }
    }

    /// <summary>
    /// This and the four methods below each set a flag stat to 1 and one achievement, then store at
    /// once. Calling one again repeats the same values.
    /// </summary>
    public void SendMF310()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("MF310", 1);
        SteamUserStats.SetAchievement("MF310Ach");
        SteamUserStats.StoreStats();
    }

    public void SendCF210()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("CF210", 1);
        // The achievement name given here is "MF210Ach", while the stat name is "CF210".
        SteamUserStats.SetAchievement("MF210Ach");
        SteamUserStats.StoreStats();
    }

    public void SendXF480()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("XF480", 1);
        SteamUserStats.SetAchievement("XF480Ach");
        SteamUserStats.StoreStats();
    }

    public void SendCF240()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("CF240", 1);
        SteamUserStats.SetAchievement("CF240Ach");
        SteamUserStats.StoreStats();
    }

    public void SendXF490()
    {
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            return;

        if (!SteamManager.Initialized)
            return;

        SteamUserStats.SetStat("XF490", 1);
        SteamUserStats.SetAchievement("XF490Ach");
        SteamUserStats.StoreStats();
    }
}
