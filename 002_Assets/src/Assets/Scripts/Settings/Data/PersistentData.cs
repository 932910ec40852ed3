/*
 * Holds player settings, unlock flags, progress counters and lifetime statistics as one
 * serializable object. Field initializers give most defaults and size the fixed-length arrays. The
 * constructor then runs and fills in the starting unlocks by indexing into those arrays, so the
 * arrays must already exist, which the language guarantees because initializers run before the
 * constructor body.
 */
using UnityEngine;

[System.Serializable]
public class PersistentData
{
    public int SaveVersion = 2;

    public float MasterVolume = 1.0f;
    public float MusicVolume = 0.3f;
    public float SoundEffectVolume = 1.0f;

    public InputType inputType = DebugHelper.DefaultInputType;
    public bool Has1To4Door;
    public bool Has4To7Door;
    public bool Has7to10Door;
    public bool ShownBombInfo;


    public bool[] UnlockedShip = new bool[6];

    public int CurrentAvatar;
    public int RecordsUnlocked;
    public int AvatarsUnlocked;
    public int ReticlesUnlocked;

    public int[] DeathsByFireType = new int[42];

    public bool[] UnlockedAvatar = new bool[42];
    public int NextAvatar = 30;
    public bool[] UnlockedRecords = new bool[10];

    public bool[] UnlockedReticle = new bool[20];
    public int CurrentReticle;
    public float ReticleColorA;
    public float ReticleColorR;
    public float ReticleColorG;
    public float ReticleColorB;
    public int NextReticle = 60;


    public bool LockCursor;
    public bool ShowClock;
    public int PlayerLevel = 1;
    public float NextLevelUp = 500;
    public int SuperPowerCount;

    public int SigcHighScore;

    public int OddsOfChampion = 100;
    public int OddsOfElite = 100;
    public Difficulty Difficulty = Difficulty.Normal;

    public float ExperiencePoints;

    public int Attempts;
    public int Deaths;
    public int Kills;
    public int ArenaKills;
    public int Crates;
    public int Barrels;
    public int Escapes;
    public int Victories;
    public float BestAccurarcy;
    public float GameCompletion;
    public float BestTime;
    public float TotalTime;
    public int EnemiesDiscovered;
    public int LastDailySeedUsed;
    public int RunsCompleted;
    public int RunsCompletedWithShortcut;

    public int[] UpgradeTypeAvailable = new int[24];

    public bool ShowShipSelector;
    public bool ShowAmmoSelector;

    public bool AllChampions;
    public bool AllowAllChampionsToggle;

    public int MaxLives;
    public bool HasUpgrades;

    /// <summary>
    /// New data starts with the first ship, one random avatar and one random reticle unlocked, each
    /// counted once in its unlock total.
    /// </summary>
    public PersistentData()
    {
        UnlockedShip[0] = true;

        // Integer Random.Range excludes its upper bound, so the starting avatar is one of indices
        // 0 to 31, never 32 to 41.
        CurrentAvatar = Random.Range(0, 32);
        UnlockedAvatar[CurrentAvatar] = true;
        AvatarsUnlocked++;
        ReticlesUnlocked++;

        // Picks index 0 to 19, which covers every slot of UnlockedReticle.
        CurrentReticle = Random.Range(0, 20);
        UnlockedReticle[CurrentReticle] = true;

        MaxLives = 1;

        // Opaque pure green as the default reticle colour (A=1, R=0, G=1, B=0).
        ReticleColorA = 1f;
        ReticleColorR = 0f;
        ReticleColorG = 1f;
        ReticleColorB = 0f;
    }
}
