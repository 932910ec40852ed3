/*
 * Holds one shared store of player and run state. The saved progress lives in persistent, which
 * Load reads from DebugHelper.SaveFileName and Save writes back with BinaryFormatter. Run-wide
 * fields are reset by Initialize and adjusted level by level by ResetForLevel, while GiveBonus
 * turns each LevelBonus into changed flags and multipliers and records it in CurrentBonuses2.
 * Primary and secondary weapon slots share one set of accessors, and the Current variants pick a
 * slot through IsOnSecondType. Initialize must run before GiveBonus, ClearBonus,
 * ShipSpecificPowerup or ResetForLevel, because it allocates CurrentBonuses2 and CurrentEnemies;
 * awards queued by ShowAchievement are shown one at a time by UpdateAchievements.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/****
 * This script stores information that is persistent across the entire game. 
 * Some information is saved to disk, and some is generated at the start of each game, 
 * and deleted at the end of the game
 ***/
class PlayerManager {

    /// <summary>
    /// Backing field for Instance; it stays null until the first access builds the object, and
    /// after that every caller shares the same object.
    /// </summary>
    private static PlayerManager instance = null;

    /// <summary>
    /// Computed once, when the singleton is constructed, from the screen height at that moment
    /// using integer division, so a 1080-pixel screen gives 36. Later resolution changes do not
    /// update it.
    /// </summary>
    public int FontSize = Screen.height / 30;
    public Color PrimaryFontColor = Color.white;
    public Color SecondaryFontColor = Color.black;
    public Color PenaltyFontColor = Color.red;
    public Color AccentFontColor = new Color(0.13f, 0.73f, 0.63f);
    public int AmmoUnlockCount = 100;

    /// <summary>
    /// These four bonuses are replayed by Initialize, in this order, when tryagain is true. A None
    /// value fires BonusChanged but adds no list entry and no effect.
    /// </summary>
    public LevelBonus initialBonus;
    public LevelBonus initialBonusO1;
    public LevelBonus initialBonusO2;
    public LevelBonus initialBonusO3;

    public Vector3 corePosition;
    public Quaternion coreRotation;

    public string SceneName = string.Empty;    
    public Font myFont;
    public bool ValidToPlay = true;
    
    public Sprite[] all;

    public GameStage Stage;
    public int SigcScore = 0;
    /// <summary>
    /// ValidateLoad adds 30 to NextAvatar per unlocked avatar and 60 to NextReticle per unlocked
    /// reticle as literal numbers that match these two constants, so changing a constant alone does
    /// not change that step.
    /// </summary>
    public const int CratesPerAvatar = 30;
    public const int BarrelsPerReticle = 60;
    public Dictionary<EnemySquadType, Dictionary<FireType, float>> ammoMapping;
    public int SigcWave = 1;
    public int SigcPlayer = 3;

    /// <summary>
    /// Both decks are rebuilt and passed to Extensions.Shuffle by BuildMasterDeck on every
    /// Initialize; SuperMasterDeck holds the cards flagged IsSuper.
    /// </summary>
    public Deck MasterDeck;
    public Deck SuperMasterDeck;
    
    /// <summary>
    /// PickupObject, PickupDistanceToPlayer and PickupTag record the pickup that currently claims
    /// the player, as settled by CanIBeGrabbed; float.MaxValue means no distance has been claimed
    /// yet.
    /// </summary>
    public GameObject PickupObject = null;
    public float PickupDistanceToPlayer = float.MaxValue;
    public string PickupTag = null;

    /// <summary>
    /// Initialize zeroes indices 0 to 8 of these ten entries; index 9 is not reset there.
    /// </summary>
    public int[] ComputeStates = new int[10];

    public bool HideTags = false;
    public bool droppedCore = false; //player has died with a core
    public bool grabbedPowerup = false; //player has grabbed a powerup this wave
    public bool destroyedPowerup = false; //player has destroyed a powerup this wave
    
    public bool ImmuneToStun = false; //player cannot be stunned
    /// <summary>
    /// Most of these flags are cleared by Initialize at the start of each run, and GiveBonus sets
    /// several of them when a bonus is granted.
    /// </summary>
    public bool RecordGiven = false;
    public bool LifeGiven = false;
    public bool PlayerHasHUD = false;
    public bool FireCausesSplash = false;
    public bool CanHaveShield = false;
    public bool CanHaveFamiliar = false;
    public bool ImmuneToRadiation = false;
    public bool CanHaveTwoFireTypes = false;
    /// <summary>
    /// Selects the weapon slot that every Current getter and setter and AddtoCurrentAmmoCount works
    /// on; false means the primary slot. Initialize sets it false.
    /// </summary>
    public bool IsOnSecondType = false;
    public bool HasTripleShot = false;
    public bool ImmuneToExplosiveDamage = false;
    public bool AlwaysLightsOut = false;
    public bool ImmuneToRamDamage = false;
    public bool largerItemPickupDistance = false;
    public bool spawnOnSwitch = false;
    public bool ChanceOfInstantDeath = false;
    public bool ChanceOfMoreFireRateDrops = false;
    
    /// <summary>
    /// Set true by both Initialize and ResetForLevel.
    /// </summary>
    public bool CurrentDoorLocked;
    
    public bool EnableRadar = false;
    public bool GlitchScreen = false;
    
    public bool RestoreHealthAfterLevel = false;
    public bool RestoreAmmoAfterLevel = false;
    public bool RestoreBombsAfterLevel = false;
    public bool AccuracyForDamage = false;
    public bool DoubleXP = false;
    public bool DamgeForDamage = false;
        
    public bool TempImmuneToDamage = false;
    public bool KillingEnemiesHealYou = false;
    public bool NoKickBack = false;
    public bool HackLockedDoors = false;    
    public bool CanHaveHellFire = false;

    public bool UnlockedShipChanger = false;
    public bool ShowShipChanger = false;
    public bool ShipChangerIsSuper = false;
    public bool HiddenDoorFound = false;
    public bool GoingToSecretLevel = false;
    public bool DisableMagnets = false;
    public bool AllowMissiles = false;
    public bool AllowClone = false;
    public bool AllowBubble = false;
    public bool AllowHacking = false;
    public bool AllowProximityBombs = false;
    public bool EnemyDeathSplash = false;
    public bool InfiniteBullets = false;
    public bool ChanceOfAmmoLossWhenFire = false;
    public bool RadiationDamageOnFire = false;
    public bool RadiationOnEachKill = false;
    public bool PlayerHasCore = false;
    public bool EndGameOnCorePickup = false;
    public bool FireCausesDamageToPlayer = false;
    public bool FireCausesDamageToEnemy = false;
    public bool CanHaveUpgrade = false;
    public bool ReshufflePowerups = false;
    public bool EnemiesCanMove = false;

    public int StarDriveParts = 0;
    /// <summary>
    /// Set from persistent.MaxLives in Initialize and replaced by DebugHelper.DefaultLives only
    /// when that value is above 1.
    /// </summary>
    public int Lives;
    public int DestructStationsActivated = 0;
    public int CurrentRoom = 0;
    public int BossCurrentRoom = 0;
    public int TransferPadPartCount = 0;

    public int MaxAmmoCount = 0; //max ammo for your ship
    public int BulletDropCount; //max ammo for an item that drops ammo
    /// <summary>
    /// AdditionalHealthDrop, AdditionalAmmoDrop and AdditionalBombDrop start each run at 0, 0 and 2
    /// in Initialize and grow with every ResetForLevel and with the drop bonuses in GiveBonus.
    /// </summary>
    public int AdditionalHealthDrop = 0;
    public int AdditionalAmmoDrop = 0;
    public int AdditionalBombDrop;
    public int OddsOfGreaterDamage;
    /// <summary>
    /// Chosen in Initialize as 0, 1 or 700 depending on mode and flags, and replaced by
    /// ResetForLevel with the level being entered.
    /// </summary>
    public int CurrentLevel = 0;

    /// <summary>
    /// Remaining shake ticks. SetShake sets the count, DecShake lowers it by one per call, and
    /// ShouldShake reports whether any ticks remain; Initialize and ResetForLevel set it to 0.
    /// </summary>
    private int ScreenShakeTime = 0;   
    
    public int BombCount = 0;
    public int MaxBombCount = 0;
    public int levelsCompleted;
    public int SelectedShipIndex;
    public int NoHealing = 0;

    /// <summary>
    /// Seconds of temporary immunity chosen by the immunity bonuses (1 or 3) and set together with
    /// TempImmuneToDamage.
    /// </summary>
    public float ImmuneToDamageLength = 0.0f;
    public float TimeToSelfDestruct;

    public float TimeSoFar = 0.0f;

    public float AmmoChargeMultiplier;
    /// <summary>
    /// Health and MaxHealth come from the ship prefab in ResetShipStats. The health-loss bonuses
    /// lower MaxHealth to no less than 1 and pull Health down to match.
    /// </summary>
    public float Health = 0.0f;
    public float MaxHealth = 0.0f;
    /// <summary>
    /// Initialize resets most scale factors from here down to 1.0 (AdditionalDamage to 0), and
    /// GiveBonus then nudges them, so bonuses act on a 1.0 baseline: two FiveToTenSlowerEnemies
    /// grants take EnemySpeedMultiplier from 1.0 to 0.8.
    /// </summary>
    public float RadiationMultiplier;
    public float EnemySpeedMultiplier;
    public float randomnessMultiplier;
    /// <summary>
    /// ResetForLevel applies this to both ammo counts at each level change. At 1.0 all ammo is
    /// kept, and LoseTwentyPercentAmmo lowers it by 0.2, so 50 rounds become 40.
    /// </summary>
    public float AmmoLossPercentage;
    public float EnemyHealthMultiplier;
    public float EnemyDamageMultiplier;
    public float ReloadMultiplier;

    /// <summary>
    /// Starts at 1.0 each run and only grows through the damage bonuses: TenMoreDamage adds 0.25,
    /// FiftyMoreDamage 0.5, TwoHundredMoreDamage 2.0 and FourHundredMoreDamage 4.0.
    /// </summary>
    public float DamgeMultiplier;
    public float AdditionalDamage = 0.0f;

    public float SpeedMultiplier;
    public float AbilityLengthMultiplier;
    public float AbilityCoolDownMultiplier;
    public float EnemyLineOfSightMultiplier;
    public float BombDropOddsMultiplier;

    public float ScreenShakeX = 0.0f;
    public float ScreenShakeY = 0.0f;

    public float PropCountScaleFactor;
    public float RamDamageScaleFactor;
    public float EnemyCountScaleFactor;
    public float PlayerReloadMultiplier;
    public float EnemyReloadMultiplier;

    public double ammoReloadTime = 0.0f; //tracks the linear throttle on ammo reloading    

    /// <summary>
    /// Each ability has a duration, a TimeToNext countdown and a maximum cooldown. Initialize and
    /// ResetForLevel zero only the TimeToNext values, so durations and cooldown limits keep
    /// whatever other code last set.
    /// </summary>
    public double SpeedTime = 15.0f;      //the pilots speed length
    public double TimeToNextSpeed = 0.0f; //the minimum time you must wait between speed usages
    public double MaxSpeedCoolDown = 10.0f;

    public double InvisibleTime = 20.0f; //length of gunners invisiblity
    public double TimeToNextInvisible = 0.0f; //the minimum time you must wait between invisibility usages
    public double MaxInvisibleCoolDown = 15.0f;

    public double CloneTime = 0.5;
    public double TimeToNextClone = 0.0;
    public double MaxCloneCoolDown = 10.0;

    public double HackTime = 3.0;
    public double TimeToNextHack = 0.0;
    public double MaxHackCoolDown = 10.0f;

    public double NonMagTime = 15.0;
    public double TimeToNextNonMag = 0.0;
    public double MaxNonMagCoolDown = 15.0f;

    public double BubbleTime = 0.5;
    public double TimeToNextBubble = 0.0;
    public double MaxBubbleCoolDown = 5.0f;
    public float fireButtonDownTime = -1.0f;
    public float EnemyShotSpeedMultiplier = 1.0f;

    public GameObject ShipPrefab = null;

    /// <summary>
    /// Cycled by ToggleAlternateFireRate and reported to the UI by PopAltAmmoUI; Initialize sets it
    /// to Bomb.
    /// </summary>
    public AlternateFireRate AlternateFire;
    /// <summary>
    /// Per-slot ceiling for the rate cycle. ToggleFireRate wraps back to the first rate after this
    /// value, and IncFireRate raises it by one step.
    /// </summary>
    public FireRate maxPrimaryFireRate;
    public FireRate maxSecondaryFireRate;

    public FireType primaryFireType = FireType.Basic;
    public FireType secondaryFireType = FireType.Basic;
    
    /// <summary>
    /// Saved progress. Load and Reset replace the whole object, so a reference taken before either
    /// call points at the discarded data.
    /// </summary>
    public PersistentData persistent;
    public List<string> ShipTitles;
    public List<string> LockedShipDescriptions;

    public GameObject PlayerInstance;
    public Vector2 PlayerStartPostion;
    public Vector2 PlayerReturnPostion;
    public FireType InitialAmmo = FireType.Basic;
    public int InitialPartCount = 0;
    public bool SkipIntroCutScene = false;
    public bool SkipIntroLevel = false;
    public GameMode Mode;

    /// <summary>
    /// Current rates per slot. Change them through SetCurrentFireRate so that PlayerChangedFireRate
    /// is raised when a rate actually changes.
    /// </summary>
    private FireRate primaryFireRate;
    private FireRate secondaryFireRate;
    
    /// <summary>
    /// Per-slot modifiers, read and written through the Current methods, which pick the slot by
    /// IsOnSecondType.
    /// </summary>
    public DamageModifier primaryDamageModifier;
    public DamageModifier secondaryDamageModifier;

    public SpeedModifier primarySpeedModifier;
    public SpeedModifier secondarySpeedModifier;

    public AccuracyModifier primaryAccuracyModifier;
    public AccuracyModifier secondaryAccuracyModifier;
    
    /// <summary>
    /// Per-ability copy of persistent.UpgradeTypeAvailable made by UpdateUpgradeAvailability.
    /// UnlockUpgrade changes only the persistent array, so this copy lags until
    /// UpdateUpgradeAvailability runs again.
    /// </summary>
    public int[] UpgradeTypeAvailable;
    public int[] UpgradeSlotCost;
    public string[] UpgradeDescriptions;
    public string[] UpgradeFullDescriptions;
    public string[] AmmoDescriptions;
    public string[] AmmoTitles;
    public string[] ShipDescriptions;
    /// <summary>
    /// Per-ability slot usage. When tryagain is true, Initialize reapplies every entry above 0
    /// through UpgradeSelectorScript.ApplyUpgrade_Add; a null array skips that step.
    /// </summary>
    public int[] UpgradeSlotUsed;

    /// <summary>
    /// Bonuses granted this run, in grant order. It may hold duplicates because GiveBonus adds
    /// without checking, and it stays null until the first Initialize allocates it.
    /// </summary>
    public List<LevelBonus> CurrentBonuses2; 
    /// <summary>
    /// Display text per LevelBonus, indexed by the enum value.
    /// </summary>
    public string[] BonusListDescriptions2;

    //keep a stats of which how long a player has been somewhere
    public List<Vector2> pastLocations;
    /// <summary>
    /// Filled lazily by GetCameraScript and reused on later calls.
    /// </summary>
    private CameraScript cameraScript = null;
    private HUDScript hudScript = null;

    /// <summary>
    /// Every Add method keeps these counts between 0 and MaxAmmoCount; GiveBonus, ResetShipStats
    /// and ResetForLevel write them directly.
    /// </summary>
    private int primaryAmmoCount = 0;
    private int secondaryAmmoCount = 0;
    /// <summary>
    /// GetMaxHealth subtracts this from MaxHealth; Initialize resets it to 0.
    /// </summary>
    public float RadiationDamage = 0.0f;

    /// <summary>
    /// Allocated with room for 64 on the first Initialize and cleared on later runs and by
    /// ResetForLevel.
    /// </summary>
    public List<GameObject> CurrentEnemies;

    /// <summary>
    /// Set by the first Load, so later calls return at once unless force is true.
    /// </summary>
    private bool loaded = false;

    /// <summary>
    /// Supplies the award prefabs that ShowAchievement(Achievement) instantiates; it must be
    /// assigned before an award is shown.
    /// </summary>
    public PlayerHelperScript helperScript;

    /// <summary>
    /// Kinds of award. ShowAchievement(Achievement) has one prefab case for each value.
    /// </summary>
    public enum AchievementType
    {
        UnlockReticle = 0,
        UnlockAvatar,
        UnlockInitialAmmo,
        UnlockUpgrade,
        UnlockShip,
        Record,
        Levelup
    }

    /// <summary>
    /// A queued award: its kind, plus an index that is handed to the spawned award's
    /// AwardPositionScript.
    /// </summary>
    public class Achievement
    {
        public AchievementType type;
        public int idx;
    }

    /// <summary>
    /// Awards wait here in arrival order, and UpdateAchievements removes and shows the front entry.
    /// isShowingAchievementTime counts seconds since the last award started.
    /// </summary>
    private List<Achievement> Achievements = new List<Achievement>();
    private bool isShowingAchievement = false;
    private double isShowingAchievementTime = 0;

    /// <summary>
    /// Runs once, from Instance. It builds every text and cost table by casting enum values to
    /// array indices, so each array must be longer than the largest index stored into it: the
    /// ability tables use AbilityType.Count, ShipDescriptions uses the length of
    /// persistent.UnlockedShip, and AmmoTitles, AmmoDescriptions and BonusListDescriptions2 use
    /// fixed sizes of 30, 41 and 65.
    /// </summary>
    private PlayerManager()
    {
        persistent = new PersistentData();
        pastLocations = new List<Vector2>(512);
        // The first ship is marked unlocked only on this constructor-made PersistentData; Load and
        // Reset replace persistent without repeating this line.
        persistent.UnlockedShip[(int)AbilityType.MF350] = true;

        // List position, not an enum cast, sets each title's index: index 0 is Strings.ThePilot,
        // and so on through index 5, Strings.TheHacker.
        ShipTitles = new List<string>(8);
        ShipTitles.Add(Strings.ThePilot);
        ShipTitles.Add(Strings.TheBullet);
        ShipTitles.Add(Strings.TheBomber);
        ShipTitles.Add(Strings.TheShield);
        ShipTitles.Add(Strings.TheGhost);
        ShipTitles.Add(Strings.TheHacker);

        //Upgrade Descriptions
        UpgradeDescriptions = new string[(int)AbilityType.Count];
        UpgradeDescriptions[(int)AbilityType.Radar] = Strings.Upgrade_Radar;
        UpgradeDescriptions[(int)AbilityType.MaxBomb3] = Strings.Upgrade_ThreeBombs;
        UpgradeDescriptions[(int)AbilityType.MaxAmmo50] = Strings.Upgrade_FiftyAmmo;
        UpgradeDescriptions[(int)AbilityType.MaxSpeed10] = Strings.Upgrade_TenSpeed;
        UpgradeDescriptions[(int)AbilityType.FireSpeed] = Strings.Upgrade_FireRate;
        UpgradeDescriptions[(int)AbilityType.ProximityBombs] = Strings.Upgrade_ProximityBombs;
        UpgradeDescriptions[(int)AbilityType.Missiles] = Strings.Upgrade_Missiles;
        UpgradeDescriptions[(int)AbilityType.Health1] = Strings.Upgrade_OneHealth;
        UpgradeDescriptions[(int)AbilityType.FireStrength2] = Strings.Upgrade_FireStrength;
        UpgradeDescriptions[(int)AbilityType.Health3] = Strings.Upgrade_ThreeHealth;
        UpgradeDescriptions[(int)AbilityType.MaxAmmo125] = Strings.Upgrade_HundredTwentyFiveAmmo;
        UpgradeDescriptions[(int)AbilityType.FireSpeed2] = Strings.Upgrade_TwoFireRate;
        UpgradeDescriptions[(int)AbilityType.TripleShot] = Strings.Upgrade_TripleShot;
        UpgradeDescriptions[(int)AbilityType.FireStrength] = Strings.Upgrade_TwoFireStrength;
        UpgradeDescriptions[(int)AbilityType.IsImmuneToStun] = Strings.Upgrade_ImmuneToStun;
        UpgradeDescriptions[(int)AbilityType.MaxBomb4] = Strings.Upgrade_MaxBombs;
        UpgradeDescriptions[(int)AbilityType.Clone] = Strings.Upgrade_CloneAbility;
        UpgradeDescriptions[(int)AbilityType.MaxSpeed25] = Strings.Upgrade_TwentyFiveSpeed;
        UpgradeDescriptions[(int)AbilityType.MaxAmmo250] = Strings.Upgrade_TwoHundredFiftyAmmo;
        UpgradeDescriptions[(int)AbilityType.Health4] = Strings.Upgrade_FourHealth;
        UpgradeDescriptions[(int)AbilityType.Shield] = Strings.Upgrade_ImmuneToSplash;
        UpgradeDescriptions[(int)AbilityType.Hack] = Strings.Upgrade_HackerAbility;
        UpgradeDescriptions[(int)AbilityType.RadiationShield] = Strings.Upgrade_RadiationShield;
        UpgradeDescriptions[(int)AbilityType.Bubble] = Strings.Upgrade_BubbleAbility;

        UpgradeFullDescriptions = new string[(int)AbilityType.Count];
        UpgradeFullDescriptions[(int)AbilityType.Radar] = Strings.Upgrade_Description_Radar;
        UpgradeFullDescriptions[(int)AbilityType.MaxBomb3] = Strings.Upgrade_Description_ThreeBombs;
        UpgradeFullDescriptions[(int)AbilityType.MaxAmmo50] = Strings.Upgrade_Description_FiftyAmmo;
        UpgradeFullDescriptions[(int)AbilityType.MaxSpeed10] = Strings.Upgrade_Description_TenSpeed;
        UpgradeFullDescriptions[(int)AbilityType.FireSpeed] = Strings.Upgrade_Description_FireRate;
        UpgradeFullDescriptions[(int)AbilityType.ProximityBombs] = Strings.Upgrade_Description_ProximityBombs;
        UpgradeFullDescriptions[(int)AbilityType.Missiles] = Strings.Upgrade_Description_Missiles;
        UpgradeFullDescriptions[(int)AbilityType.Health1] = Strings.Upgrade_Description_OneHealth;
        UpgradeFullDescriptions[(int)AbilityType.FireStrength2] = Strings.Upgrade_Description_FireStrength;
        UpgradeFullDescriptions[(int)AbilityType.Health3] = Strings.Upgrade_Description_ThreeHealth;
        UpgradeFullDescriptions[(int)AbilityType.MaxAmmo125] = Strings.Upgrade_Description_HundredTwentyFiveAmmo;
        UpgradeFullDescriptions[(int)AbilityType.FireSpeed2] = Strings.Upgrade_Description_TwoFireRate;
        UpgradeFullDescriptions[(int)AbilityType.TripleShot] = Strings.Upgrade_Description_TripleShot;
        UpgradeFullDescriptions[(int)AbilityType.FireStrength] = Strings.Upgrade_Description_TwoFireStrength;
        UpgradeFullDescriptions[(int)AbilityType.IsImmuneToStun] = Strings.Upgrade_Description_ImmuneToStun;
        UpgradeFullDescriptions[(int)AbilityType.MaxBomb4] = Strings.Upgrade_Description_MaxBombs;
        UpgradeFullDescriptions[(int)AbilityType.Clone] = Strings.Upgrade_Description_CloneAbility;
        UpgradeFullDescriptions[(int)AbilityType.MaxSpeed25] = Strings.Upgrade_Description_TwentyFiveSpeed;
        UpgradeFullDescriptions[(int)AbilityType.MaxAmmo250] = Strings.Upgrade_Description_TwoHundredAmmo;
        UpgradeFullDescriptions[(int)AbilityType.Health4] = Strings.Upgrade_Description_FourHealth;
        UpgradeFullDescriptions[(int)AbilityType.Shield] = Strings.Upgrade_Description_ImmuneToSplash;
        UpgradeFullDescriptions[(int)AbilityType.Hack] = Strings.Upgrade_Description_HackerAbility;
        UpgradeFullDescriptions[(int)AbilityType.RadiationShield] = Strings.Upgrade_Description_RadiationShield;
        UpgradeFullDescriptions[(int)AbilityType.Bubble] = Strings.Upgrade_Description_BubbleAbility;

        //Ship Descriptions
        ShipDescriptions = new string[persistent.UnlockedShip.Length];
        // Indexed by the ship values of AbilityType, so those values must be smaller than
        // persistent.UnlockedShip.Length.
        ShipDescriptions[(int)AbilityType.MF350] = Strings.Ship1Description;
        ShipDescriptions[(int)AbilityType.MF310] = Strings.Ship2Description;
        ShipDescriptions[(int)AbilityType.CF240] = Strings.Ship3Description;
        ShipDescriptions[(int)AbilityType.CF210] = Strings.Ship5Description;
        ShipDescriptions[(int)AbilityType.XF480] = Strings.Ship4Description;
        ShipDescriptions[(int)AbilityType.XF490] = Strings.Ship6Description;

        //Ammo Titles
        AmmoTitles = new string[30];       
        AmmoTitles[(int)FireType.Basic] = Strings.Basic;
        AmmoTitles[(int)FireType.Smart] = Strings.Smart;
        AmmoTitles[(int)FireType.Shielded] = Strings.Shielded;
        AmmoTitles[(int)FireType.Grenade] = Strings.Grenade;
        AmmoTitles[(int)FireType.Plasma] = Strings.Plasma;
        AmmoTitles[(int)FireType.FireBall] = Strings.Fireball;
        AmmoTitles[(int)FireType.Slug] = Strings.Slug;
        AmmoTitles[(int)FireType.Scatter] = Strings.Scatter;
        AmmoTitles[(int)FireType.Lightning] = Strings.Lightning;
        AmmoTitles[(int)FireType.Shotgun] = Strings.Shotgun;
        AmmoTitles[(int)FireType.StickyGrenade] = Strings.StickyGrenade;

        AmmoTitles[(int)FireType.Uranium] = Strings.Uranium;
        // Every slot after Uranium up to the end of the 30-entry array gets an empty string, so
        // those title lookups return a string rather than null.
        for (int i = (int)FireType.Uranium + 1; i < AmmoTitles.Length; i++) {
            AmmoTitles[i] = "";
        }
        
        //Ammo Descriptions
        AmmoDescriptions = new string[41];
        // The blanking loop below stops at index 29, so indices 30 to 40 of this 41-slot array
        // hold only what is assigned here.
        AmmoDescriptions[(int)FireType.Basic] = Strings.FireType_Basic;
        AmmoDescriptions[(int)FireType.FireBall] = Strings.FireType_Fireball;
        AmmoDescriptions[(int)FireType.Shielded] = Strings.FireType_Shielded;
        AmmoDescriptions[(int)FireType.Smart] = Strings.FireType_Smart;
        AmmoDescriptions[(int)FireType.Shotgun] = Strings.FireType_Shotgun;
        AmmoDescriptions[(int)FireType.Scatter] = Strings.FireType_Scatter;
        AmmoDescriptions[(int)FireType.Slug] = Strings.FireType_Slug;
        AmmoDescriptions[(int)FireType.Plasma] = Strings.FireType_Plasma;
        AmmoDescriptions[(int)FireType.Uranium] = Strings.FireType_Uranium;
        AmmoDescriptions[(int)FireType.Lightning] = Strings.FireType_Lightning;
        AmmoDescriptions[(int)FireType.Grenade] = Strings.FireType_Grenade;
        AmmoDescriptions[(int)FireType.StickyGrenade] = Strings.FireType_StickyGrenade;
        AmmoDescriptions[(int)FireType.PlayerExplosion] = Strings.FireType_PlayerExplosion;

        for (int i = (int)FireType.Uranium + 1; i < 30; i++) {
            AmmoDescriptions[i] = "";
        }

        // Copies availability from the PersistentData built a few lines above, not from the save
        // file. After Load replaces persistent, this must run again for the copy to reflect saved
        // unlocks.
        UpdateUpgradeAvailability();

        //Upgrade Slots Taken...
        UpgradeSlotCost = new int[(int)AbilityType.Count];
        // Costs range from 1 to 4 slots: nine abilities cost 1, six cost 2, five cost 3, and
        // Clone, Shield, Hack and Bubble cost 4.
        UpgradeSlotCost[(int)AbilityType.Radar] = 1;
        UpgradeSlotCost[(int)AbilityType.MaxBomb3] = 1;
        UpgradeSlotCost[(int)AbilityType.MaxAmmo50] = 1;
        UpgradeSlotCost[(int)AbilityType.MaxSpeed10] = 1;
        UpgradeSlotCost[(int)AbilityType.FireSpeed] = 1;
        UpgradeSlotCost[(int)AbilityType.ProximityBombs] = 1;
        UpgradeSlotCost[(int)AbilityType.Missiles] = 1;
        UpgradeSlotCost[(int)AbilityType.Health1] = 1;
        UpgradeSlotCost[(int)AbilityType.FireStrength2] = 1;
        UpgradeSlotCost[(int)AbilityType.Health3] = 2;
        UpgradeSlotCost[(int)AbilityType.MaxAmmo125] = 2;
        UpgradeSlotCost[(int)AbilityType.FireSpeed2] = 2;
        UpgradeSlotCost[(int)AbilityType.TripleShot] = 2;
        UpgradeSlotCost[(int)AbilityType.FireStrength] = 2;
        UpgradeSlotCost[(int)AbilityType.IsImmuneToStun] = 2;
        UpgradeSlotCost[(int)AbilityType.MaxBomb4] = 3;
        UpgradeSlotCost[(int)AbilityType.Clone] = 4;
        UpgradeSlotCost[(int)AbilityType.MaxSpeed25] = 3;
        UpgradeSlotCost[(int)AbilityType.MaxAmmo250] = 3;
        UpgradeSlotCost[(int)AbilityType.Health4] = 3;
        UpgradeSlotCost[(int)AbilityType.Shield] = 4;
        UpgradeSlotCost[(int)AbilityType.Hack] = 4;
        UpgradeSlotCost[(int)AbilityType.RadiationShield] = 3;
        UpgradeSlotCost[(int)AbilityType.Bubble] = 4;

        // 65 slots indexed by LevelBonus. Some entries use differently named strings; for example,
        // AccuracyForDamage shows Strings.LowAmmoForDamage, which matches how AmmoCountMultiplier
        // rewards a low total ammo count.
        BonusListDescriptions2 = new string[65];
        //new bonuses
        BonusListDescriptions2[(int)LevelBonus.HUD] = Strings.HUD;
        BonusListDescriptions2[(int)LevelBonus.RestoreAmmoAfterLevel] = Strings.RestoreAmmoAfterLevel;
        BonusListDescriptions2[(int)LevelBonus.RestoreHealthAfterLevel] = Strings.RestoreHealthAfterLevel;
        BonusListDescriptions2[(int)LevelBonus.RestoreBombsAfterLevel] = Strings.RestoreBombsAfterLevel;
        BonusListDescriptions2[(int)LevelBonus.AccuracyForDamage] = Strings.LowAmmoForDamage;
        BonusListDescriptions2[(int)LevelBonus.DoubleXP] = Strings.DoubleXP;
        BonusListDescriptions2[(int)LevelBonus.DamageForDamage] = Strings.DamageForDamage;
        BonusListDescriptions2[(int)LevelBonus.PlayerShield] = Strings.PlayerShield;
        BonusListDescriptions2[(int)LevelBonus.FamiliarShooter] = Strings.FamiliarShooter;
        BonusListDescriptions2[(int)LevelBonus.FireCausesSplash] = Strings.FireCausesSplash;
        BonusListDescriptions2[(int)LevelBonus.InfiniteAmmo] = Strings.InfiniteAmmo;
        BonusListDescriptions2[(int)LevelBonus.OneSecondImmuneToDamage] = Strings.TempImmuneToDamage;
        BonusListDescriptions2[(int)LevelBonus.ThreeSecondImmuneToDamage] = Strings.ThreeSecondImmuneToDamage;
        BonusListDescriptions2[(int)LevelBonus.NoKickBack] = Strings.NoKickBack;
        BonusListDescriptions2[(int)LevelBonus.EnemySplash] = Strings.EnemySplash;
        BonusListDescriptions2[(int)LevelBonus.EnemyLineOfSightReduced] = Strings.EnemyLineOfSightReduced;
        BonusListDescriptions2[(int)LevelBonus.TenPercentFewerEnemyCount] = Strings.FewerEnemyCount;
        BonusListDescriptions2[(int)LevelBonus.TwentyPercentFewerEnemyCount] = Strings.TwentyPercentFewerEnemyCount;
        BonusListDescriptions2[(int)LevelBonus.LargerAmmoDrops] = Strings.LargerAmmoDrops;
        BonusListDescriptions2[(int)LevelBonus.MoreBombDrops] = Strings.MoreBombDrops;
        BonusListDescriptions2[(int)LevelBonus.MoreAmmoDrops] = Strings.MoreAmmoDrops;
        BonusListDescriptions2[(int)LevelBonus.MoreHealthDrops] = Strings.GreaterHealthDrops;
        BonusListDescriptions2[(int)LevelBonus.FiveToTenLessEnemyDamage] = Strings.LessEnemyDamage;
        BonusListDescriptions2[(int)LevelBonus.TenToTwentyLessEnemyDamage] = Strings.TenToTwentyLessEnemyDamage;
        BonusListDescriptions2[(int)LevelBonus.AlwaysDark] = Strings.AlwaysDark;
        BonusListDescriptions2[(int)LevelBonus.ChanceOfInstantDeath] = Strings.ChanceOfGreaterDamage;
        BonusListDescriptions2[(int)LevelBonus.FiveToTenSlowerEnemies] = Strings.SlowerEnemies;
        BonusListDescriptions2[(int)LevelBonus.TenToTwentySlowerEnemies] = Strings.TenToTwentySlowerEnemies;
        BonusListDescriptions2[(int)LevelBonus.TenMoreDamage] = Strings.TenMoreDamage;
        BonusListDescriptions2[(int)LevelBonus.FiftyMoreDamage] = Strings.FiftyMoreDamage;
        BonusListDescriptions2[(int)LevelBonus.TwoHundredMoreDamage] = Strings.TwoHundredMoreDamage;
        BonusListDescriptions2[(int)LevelBonus.FourHundredMoreDamage] = Strings.FourHundredMoreDamage;
        BonusListDescriptions2[(int)LevelBonus.SlowerRadiation] = Strings.SlowerRadiation;
        BonusListDescriptions2[(int)LevelBonus.LowerEnemyHealth] = Strings.LowerEnemyHealth;
        BonusListDescriptions2[(int)LevelBonus.SlowerEnemyAmmo] = Strings.SlowerEnemyAmmo;
        BonusListDescriptions2[(int)LevelBonus.MoveTwentyPercentFaster] = Strings.MoveTwentyPercentFaster;
        BonusListDescriptions2[(int)LevelBonus.LoseTwentyPercentAmmo] = Strings.LoseTwentyPercentAmmo;
        BonusListDescriptions2[(int)LevelBonus.LessAmmoAccuracy] = Strings.LessAmmoAccuracy;
        BonusListDescriptions2[(int)LevelBonus.TwentyFiveSmallerAmmoDrops] = Strings.TwentyFiveSmallerAmmoDrops;
        BonusListDescriptions2[(int)LevelBonus.TwentySmallerAmmoDrops] = Strings.TwentySmallerAmmoDrops;
        BonusListDescriptions2[(int)LevelBonus.ChanceOfAmmoLossWhenFire] = Strings.ChanceOfAmmoLossWhenFire;
        BonusListDescriptions2[(int)LevelBonus.PlayerSlowerReload] = Strings.PlayerSlowerReload;
        BonusListDescriptions2[(int)LevelBonus.EnemyFasterReload] = Strings.EnemyFasterReload;
        BonusListDescriptions2[(int)LevelBonus.FireCausesPlayerDamage] = Strings.FireCausesPlayerDamage;
        BonusListDescriptions2[(int)LevelBonus.RadiationDamageOnFire] = Strings.RadiationDamageOnFire;
        BonusListDescriptions2[(int)LevelBonus.FifeteenHealthLoss] = Strings.FifeteenHealthLoss;
        BonusListDescriptions2[(int)LevelBonus.ReduceHealthByThree] = Strings.ReduceHealthByThree;
        BonusListDescriptions2[(int)LevelBonus.ReduceHealthByTwo] = Strings.ReduceHealthByTwo;
        BonusListDescriptions2[(int)LevelBonus.ReduceHealthByFour] = Strings.ReduceHealthByFour;
        BonusListDescriptions2[(int)LevelBonus.RadiationOnEachKill] = Strings.RadiationOnEachKill;
        BonusListDescriptions2[(int)LevelBonus.TenFasterEnemy] = Strings.TenFasterEnemy;
        BonusListDescriptions2[(int)LevelBonus.TwentyFasterEnemy] = Strings.TwentyFasterEnemy;
        BonusListDescriptions2[(int)LevelBonus.TenMoreEnemyHealth] = Strings.TenMoreEnemyHealth;
        BonusListDescriptions2[(int)LevelBonus.TwentyMoreEnemyHealth] = Strings.TwentyMoreEnemyHealth;
        BonusListDescriptions2[(int)LevelBonus.TenLessDamageToEnemies] = Strings.TenLessDamageToEnemies;
        BonusListDescriptions2[(int)LevelBonus.TwentyLessDamageToEnemies] = Strings.TwentyLessDamageToEnemies;
        BonusListDescriptions2[(int)LevelBonus.TwentyMoreEnemies] = Strings.TwentyMoreEnemies;
        BonusListDescriptions2[(int)LevelBonus.TwentyFasterEnemyAmmo] = Strings.TwentyFasterEnemyAmmo;
        BonusListDescriptions2[(int)LevelBonus.FasterRadiationAbsoprtion] = Strings.FasterRadiationAbsoprtion;
        BonusListDescriptions2[(int)LevelBonus.FasterRadiationAbsoprtion2] = Strings.FasterRadiationAbsoprtion2;
        BonusListDescriptions2[(int)LevelBonus.FasterRadiationAbsoprtion3] = Strings.FasterRadiationAbsoprtion3;
        BonusListDescriptions2[(int)LevelBonus.PlayerTenSlower] = Strings.PlayerTenSlower;
        BonusListDescriptions2[(int)LevelBonus.PlayerTwentySlower] = Strings.PlayerTwentySlower;
    }

    /// <summary>
    /// Creates the manager on first read, which runs the constructor and its table setup. The
    /// constructor is private, so this is the only way to get the object; it does not call Load or
    /// Initialize.
    /// </summary>
    public static PlayerManager Instance
    {
        get{
            if(instance == null)
            {
                instance = new PlayerManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Hides the text entry with the given id by calling ShowText with empty text and show set to
    /// false.
    /// </summary>
    public void ClearText(int id) {
        ShowText(string.Empty, Vector3.zero, false, id);
    }

    //ShowText, show=false should only clear matching ids
    public void ShowText(string text, Vector3 pos, bool show, int id, bool changeText = false) {
        // Refreshes the cached camera and HUD references first. When the main camera carries no
        // CameraScript, the call does nothing.
        GetCameraScript();
        if(cameraScript)
            cameraScript.textPanel.ShowText(text, pos, show, id, changeText);
    }


    public bool ShouldShake() {        
        return ScreenShakeTime > 0;
    }

    public void DecShake() {        
        --ScreenShakeTime;
    }

    /// <summary>
    /// Starts a shake only when the renderer exists and is currently visible to a camera, so
    /// off-screen sources cause none. Vibration depends on exact values: 60 gives a large pulse and
    /// 40 a medium one, while any other time, say 30, shakes without vibration. A new call replaces
    /// the remaining ticks rather than adding to them.
    /// </summary>
    public void SetShake(int time, SpriteRenderer sr)
    {       
        if ((sr)&&(sr.isVisible)) {
            if (time == 60)
            {
                XBoxManager.Instance.Vibrate(VibrationStrength.Large);
            }
            else if (time == 40)
            {                
                XBoxManager.Instance.Vibrate(VibrationStrength.Medium);
            }                       
            ScreenShakeTime = time;            
        }
    }

    /// <summary>
    /// Effective maximum: with MaxHealth 10 and RadiationDamage 2.5 this returns 7.5. The
    /// restore-health paths use this value rather than MaxHealth.
    /// </summary>
    public float GetMaxHealth() {
        return MaxHealth - RadiationDamage;
    }

    /// <summary>
    /// copy out of persistant storage the ones that are available to the game internals
    /// </summary>
    public void UpdateUpgradeAvailability() {
        // Allocates a new array on each call and copies one entry per ability from the persistent
        // array. It expects persistent.UpgradeTypeAvailable to exist with room for every ability
        // index, and unlike UnlockUpgrade it does not create the array when it is null.
        UpgradeTypeAvailable = new int[(int)AbilityType.Count];
        UpgradeTypeAvailable[(int)AbilityType.Radar] = persistent.UpgradeTypeAvailable[(int)AbilityType.Radar];
        UpgradeTypeAvailable[(int)AbilityType.MaxBomb3] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxBomb3];
        UpgradeTypeAvailable[(int)AbilityType.MaxAmmo50] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo50];
        UpgradeTypeAvailable[(int)AbilityType.MaxSpeed10] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxSpeed10];
        UpgradeTypeAvailable[(int)AbilityType.FireSpeed] = persistent.UpgradeTypeAvailable[(int)AbilityType.FireSpeed];
        UpgradeTypeAvailable[(int)AbilityType.ProximityBombs] = persistent.UpgradeTypeAvailable[(int)AbilityType.ProximityBombs];
        UpgradeTypeAvailable[(int)AbilityType.Health1] = persistent.UpgradeTypeAvailable[(int)AbilityType.Health1];
        UpgradeTypeAvailable[(int)AbilityType.Health3] = persistent.UpgradeTypeAvailable[(int)AbilityType.Health3];
        UpgradeTypeAvailable[(int)AbilityType.MaxAmmo125] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo125];
        UpgradeTypeAvailable[(int)AbilityType.FireSpeed2] = persistent.UpgradeTypeAvailable[(int)AbilityType.FireSpeed2];
        UpgradeTypeAvailable[(int)AbilityType.TripleShot] = persistent.UpgradeTypeAvailable[(int)AbilityType.TripleShot];
        UpgradeTypeAvailable[(int)AbilityType.MaxBomb4] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxBomb4];
        UpgradeTypeAvailable[(int)AbilityType.Clone] = persistent.UpgradeTypeAvailable[(int)AbilityType.Clone];
        UpgradeTypeAvailable[(int)AbilityType.MaxSpeed25] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxSpeed25];
        UpgradeTypeAvailable[(int)AbilityType.MaxAmmo250] = persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo250];
        UpgradeTypeAvailable[(int)AbilityType.FireStrength2] = persistent.UpgradeTypeAvailable[(int)AbilityType.FireStrength2];
        UpgradeTypeAvailable[(int)AbilityType.Missiles] = persistent.UpgradeTypeAvailable[(int)AbilityType.Missiles];
        UpgradeTypeAvailable[(int)AbilityType.FireStrength] = persistent.UpgradeTypeAvailable[(int)AbilityType.FireStrength];
        UpgradeTypeAvailable[(int)AbilityType.IsImmuneToStun] = persistent.UpgradeTypeAvailable[(int)AbilityType.IsImmuneToStun];
        UpgradeTypeAvailable[(int)AbilityType.Shield] = persistent.UpgradeTypeAvailable[(int)AbilityType.Shield];
        UpgradeTypeAvailable[(int)AbilityType.Hack] = persistent.UpgradeTypeAvailable[(int)AbilityType.Hack];
        UpgradeTypeAvailable[(int)AbilityType.RadiationShield] = persistent.UpgradeTypeAvailable[(int)AbilityType.RadiationShield];
        UpgradeTypeAvailable[(int)AbilityType.Bubble] = persistent.UpgradeTypeAvailable[(int)AbilityType.Bubble];
        UpgradeTypeAvailable[(int)AbilityType.Health4] = persistent.UpgradeTypeAvailable[(int)AbilityType.Health4];
    }

    /// <summary>
    /// Removes all five ship-specific bonuses from CurrentBonuses2, then grants the one tied to
    /// SelectedShipIndex: 1 speed, 2 bomb restore, 3 reduced enemy sight, 4 more health drops, 5
    /// enemy splash; 0 and any other index get none. ClearBonus only drops list entries and leaves
    /// fields changed by GiveBonus as they are, so for index 1 each call adds another 0.2 to
    /// SpeedMultiplier.
    /// </summary>
    public void ShipSpecificPowerup() {

        ClearBonus(LevelBonus.MoveTwentyPercentFaster);
        ClearBonus(LevelBonus.RestoreBombsAfterLevel);
        ClearBonus(LevelBonus.EnemyLineOfSightReduced);
        ClearBonus(LevelBonus.MoreHealthDrops);
        ClearBonus(LevelBonus.EnemySplash);
        switch (SelectedShipIndex)
        {
            case 0:
                break;

            case 1:
                GiveBonus(LevelBonus.MoveTwentyPercentFaster);
                break;

            case 2:
                GiveBonus(LevelBonus.RestoreBombsAfterLevel);
                break;

            case 3:
                GiveBonus(LevelBonus.EnemyLineOfSightReduced);
                break;

            case 4:
                GiveBonus(LevelBonus.MoreHealthDrops);
                break;

            case 5:
                GiveBonus(LevelBonus.EnemySplash);
                break;
            
        }
    }    
    
    /// <summary>
    /// Releases the current claim, so the next CanIBeGrabbed call starts with no holder.
    /// </summary>
    public void ClearGrabbed() {
        PickupDistanceToPlayer = float.MaxValue;
        PickupObject = null;
    }

    /// <summary>
    /// Keeps the nearest of several pickups as the one that claims the player. With no holder, the
    /// reach resets to 50. Any other pickup wins only by being strictly closer than the stored
    /// distance, and then also sets PickupTag. Example: A asks at 30 and wins (30 &lt; 50), B asks
    /// at 20 and wins (20 &lt; 30), and when A asks again at 30 it is refused because it no longer
    /// holds the claim and 30 is not below 20.
    /// </summary>
    public bool CanIBeGrabbed(GameObject pickup, float dist, string tag) {

        if(PickupObject == null) {
            //arbitrary max distance
            PickupDistanceToPlayer = 50.0f;
        }

        // if this object was previosuly holding my tag, refresh times
        if(PickupObject == pickup) {
            // Out of reach: the claim is dropped and the call falls through. Since dist is above
            // 50, the closer-than check below also fails and the call returns false.
            if(dist > 50.0f) {                 
                PickupDistanceToPlayer = 50.0f;  
                PickupObject = null;                
            }
            else {
                // The holder refreshes its distance but keeps the earlier PickupTag.
                PickupDistanceToPlayer = dist;
                return true;               
            }       
        }
        
        //check if i'm closer than current closest
        if(dist < PickupDistanceToPlayer) {
            PickupTag = tag;
            PickupDistanceToPlayer = dist;
            PickupObject = pickup;
            return true;
        }
        return false;
    }

    public int GetPlayerLevel() {
       return persistent.PlayerLevel; 
    }

    /// <summary>
    /// Total points needed to reach nextLevel: 500 for level 1, then each level adds level × 400,
    /// so level 2 needs 500 + 800 = 1300 and level 3 needs 1300 + 1200 = 2500. The recursion depth
    /// equals nextLevel, and values below 1 never reach the base case.
    /// </summary>
    public int GetNextLevelup(int nextLevel) {
        if(nextLevel == 1)
            return 500;

        return GetNextLevelup(nextLevel - 1) + nextLevel * 400;
    }

    /// <summary>
    /// Levels 1 to 24 map to their own rank strings. From 25 on, the Rank25 string gets the level
    /// minus 24 appended, so 25 gives Rank25 + "1" and 27 gives Rank25 + "3". Levels below 1 also
    /// reach that last line, so level 0 gets a suffix of -24.
    /// </summary>
    public string GetPlayerLevelName(int level) {
        if(level == 1)
            return Strings.Rank1;
        if(level == 2)
            return Strings.Rank2;
        if(level == 3)
            return Strings.Rank3;
        if(level == 4)
            return Strings.Rank4;
        if(level == 5)
            return Strings.Rank5;
        if(level == 6)
            return Strings.Rank6;
        if(level == 7)
            return Strings.Rank7;
        if(level == 8)
            return Strings.Rank8;
        if(level == 9)
            return Strings.Rank9;
        if(level == 10)
            return Strings.Rank10;
        if(level == 11) 
            return Strings.Rank11;
        if(level == 12)
            return Strings.Rank12;
        if(level == 13)
            return Strings.Rank13;
        if(level == 14)
            return Strings.Rank14;
        if(level == 15)
            return Strings.Rank15;
        if(level == 16)
            return Strings.Rank16;
        if(level == 17)
            return Strings.Rank17;
        if(level == 18)
            return Strings.Rank18;
        if(level == 19)
            return Strings.Rank19;
        if(level == 20)
            return Strings.Rank20;
        if(level == 21)
            return Strings.Rank21;
        if(level == 22)
            return Strings.Rank22;
        if(level == 23)
            return Strings.Rank23;
        if(level == 24)
            return Strings.Rank24;

        return Strings.Rank25 + (level-24).ToString(); 
    }

    /// <summary>
    /// Per-slot fire classes, read through the getters and written by SetCurrentFireClass or
    /// ResetShipStats.
    /// </summary>
    FireClass primaryFireClass;
    FireClass secondaryFireClass;

	public FireClass GetPrimaryFireClass() {
		return primaryFireClass;
	}

    public FireClass GetSecondaryFireClass()
    {
        return secondaryFireClass;
    }

    public FireClass GetCurrentFireClass()
    {
        return IsOnSecondType ? secondaryFireClass : primaryFireClass;
    }

    public FireRate GetPrimaryFireRate() {
		return primaryFireRate;
	}

    public FireRate GetSecondaryFireRate()
    {
        return secondaryFireRate;
    }

    public FireRate GetCurrentFireRate()
    {
        return IsOnSecondType ? secondaryFireRate : primaryFireRate;
    }

    /// <summary>
    /// Returns the per-slot ceiling used by ToggleFireRate and IncFireRate, not the rate currently
    /// in use.
    /// </summary>
    public FireRate GetCurrentMaxFireRate()
    {
        return IsOnSecondType ? maxSecondaryFireRate : maxPrimaryFireRate;
    }

    /// <summary>
    /// Count is not a real class, so it is stored as Heavy instead. The value goes to the slot that
    /// IsOnSecondType selects, and no event is raised.
    /// </summary>
    public void SetCurrentFireClass(FireClass value)
    {
        if (value == FireClass.Count) {
            value = FireClass.Heavy;
        }
        if (IsOnSecondType)
        {
            secondaryFireClass = value;
        }
        else {
            primaryFireClass = value;
        }
        
    }

    /// <summary>
    /// Count is stored as Full instead. Unlike SetCurrentFireRate, this raises no event.
    /// </summary>
    public void SetCurrentMaxFireRate(FireRate value)
    {
        if (value == FireRate.Count) {
            value = FireRate.Full;
        }
        if (IsOnSecondType)
        {
            maxSecondaryFireRate = value;
        }
        else
        {
            maxPrimaryFireRate = value;
        }
        
    }    

    /// <summary>
    /// Raises PlayerChangedFireRate only when the selected slot's rate actually changes, so setting
    /// the same rate twice sends a single event.
    /// </summary>
    public void SetCurrentFireRate(FireRate value)
    {
        if (IsOnSecondType)
        {
            if (secondaryFireRate != value)
            {
                secondaryFireRate = value;
                EventManager.Instance.FireEvent(GameEvent.PlayerChangedFireRate);
            }
        }
        else
        {
            if (primaryFireRate != value) {
                primaryFireRate = value;
                EventManager.Instance.FireEvent(GameEvent.PlayerChangedFireRate);
            }
        }
    }

    /// <summary>
    /// Sends the alternate-fire mode as an index: Bomb 0, ProximityBomb 1, Missile 2, Clone 3,
    /// Bubble 4, Shield 5. Any other value sends nothing.
    /// </summary>
    public void PopAltAmmoUI() {
        switch (AlternateFire) {
            case AlternateFireRate.Bomb:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 0);
                break;
            case AlternateFireRate.ProximityBomb:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 1);
                break;
            case AlternateFireRate.Missile:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 2);
                break;
            case AlternateFireRate.Clone:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 3);
                break;
            case AlternateFireRate.Bubble:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 4);
                break;
            case AlternateFireRate.Shield:
                EventManager.Instance.FireEvent(GameEvent.AltAmmoChange, 5);
                break;
        }
    }

    /// <summary>
    /// With one fire type the UI always gets AmmoBChange. With two, AmmoBChange stands for the
    /// secondary slot and AmmoAChange for the primary.
    /// </summary>
    public void PopAmmoUI()
    {
        if (!CanHaveTwoFireTypes)
        {
            EventManager.Instance.FireEvent(GameEvent.AmmoBChange);
        } else if (IsOnSecondType) {
            EventManager.Instance.FireEvent(GameEvent.AmmoBChange);
        } else {
            EventManager.Instance.FireEvent(GameEvent.AmmoAChange);
        }
    }

	public FireType GetPrimaryFireType() {
        return primaryFireType;
	}

    /// <summary>
    /// Counts both slots, so a player whose current slot is empty but whose other slot has rounds
    /// still counts as having ammo. The infinite modes are not considered here.
    /// </summary>
    public bool PlayerHasAmmo() {
        return secondaryAmmoCount > 0 || primaryAmmoCount > 0;
    }

    //0-3 bonus damage    
    public int AmmoCountMultiplier() {
        // Returns 1 unless AccuracyForDamage is on. When it is on, fewer total rounds give a
        // larger factor: 10 rounds give 4, 30 give 3, 75 give 2, and 100 or more give 1. Both
        // slots count, whichever one is selected.
        if (!AccuracyForDamage) {
            return 1;
        }

        int totalCount = secondaryAmmoCount + primaryAmmoCount;        

        if (totalCount < 25) {
            return 4;
        }
        if (totalCount < 50) {
            return 3;
        }
        if (totalCount < 100) {
            return 2;
        }
        return 1;
    }

    public int GetCurrentAmmoCount()
    {
        // Either infinite mode reports a fixed 100, so callers that check for ammo always find
        // some; otherwise this returns the selected slot's count.
        if (DebugHelper.InfiniteBullets || InfiniteBullets) {
            return 100;
        }            
        return IsOnSecondType ? secondaryAmmoCount : primaryAmmoCount;        
    }

    /// <summary>
    /// Ignores the infinite modes and returns the real sum of both slots.
    /// </summary>
    public int GetTotalAmmoCount()
    {        
        return secondaryAmmoCount + primaryAmmoCount;
    }

    /// <summary>
    /// Adds value to both slots and clamps each to 0..MaxAmmoCount: with MaxAmmoCount 100, counts
    /// of 90 and 10 plus 25 become 100 and 35, and adding -200 empties both. The infinite modes
    /// leave the counts untouched.
    /// </summary>
    public void AddtoBothAmmoCount(int value) {
        if (DebugHelper.InfiniteBullets || InfiniteBullets) {
            return;
        }

        secondaryAmmoCount += value;
        if (secondaryAmmoCount > MaxAmmoCount) {
            secondaryAmmoCount = MaxAmmoCount;
        }
        if (secondaryAmmoCount < 0) {
            secondaryAmmoCount = 0;
        }

        primaryAmmoCount += value;
        if (primaryAmmoCount > MaxAmmoCount) {
            primaryAmmoCount = MaxAmmoCount;
        }
        if (primaryAmmoCount < 0) {
            primaryAmmoCount = 0;
        }
    }

    /// <summary>
    /// Uses the same clamp as AddtoBothAmmoCount but changes only the selected slot; negative
    /// values spend ammo.
    /// </summary>
    public void AddtoCurrentAmmoCount(int value)
    {
        if (DebugHelper.InfiniteBullets || InfiniteBullets) {
            return;
        }
        if (IsOnSecondType)
        {
            secondaryAmmoCount += value;
            if (secondaryAmmoCount > MaxAmmoCount) {
                secondaryAmmoCount = MaxAmmoCount;
            }
            if (secondaryAmmoCount < 0) {
                secondaryAmmoCount = 0;
            }
        }
        else {
            primaryAmmoCount += value;
            if (primaryAmmoCount > MaxAmmoCount) {
                primaryAmmoCount = MaxAmmoCount;
            }
            if (primaryAmmoCount < 0) {
                primaryAmmoCount = 0;
            }
        }
    }

    /// <summary>
    /// Adds to the slot that is not selected: the secondary while the primary is in use, and the
    /// primary while the secondary is. The result is clamped to 0..MaxAmmoCount like the others.
    /// </summary>
    public void AddtoSecondaryAmmoCount(int value)
    {
        if (DebugHelper.InfiniteBullets || InfiniteBullets) {
            return;
        }
        if (!IsOnSecondType)
        {
            secondaryAmmoCount += value;
            if (secondaryAmmoCount > MaxAmmoCount)
            {
                secondaryAmmoCount = MaxAmmoCount;
            }
            if (secondaryAmmoCount < 0)
            {
                secondaryAmmoCount = 0;
            }
        }
        else
        {
            primaryAmmoCount += value;
            if (primaryAmmoCount > MaxAmmoCount)
            {
                primaryAmmoCount = MaxAmmoCount;
            }
            if (primaryAmmoCount < 0)
            {
                primaryAmmoCount = 0;
            }
        }
    }

    public FireType GetSecondaryFireType()
    {
        return secondaryFireType;
    }

    public FireType GetCurrentFireType() {
        return IsOnSecondType ? secondaryFireType : primaryFireType;
    }

    public DamageModifier GetCurrentDamageModifier() {
        return IsOnSecondType ? secondaryDamageModifier : primaryDamageModifier;
    }

    public SpeedModifier GetCurrentSpeedModifier() {
        return IsOnSecondType ? secondarySpeedModifier : primarySpeedModifier;
    }

    public AccuracyModifier GetCurrentAccuracyModifier() {
        return IsOnSecondType ? secondaryAccuracyModifier : primaryAccuracyModifier;
    }

    public void SetCurrentDamageModifier(DamageModifier value) {
        if (IsOnSecondType)
        {
            secondaryDamageModifier = value;
        }
        else {
            primaryDamageModifier = value;
        }
    }

    public void SetCurrentSpeedModifier(SpeedModifier value) {
        if (IsOnSecondType)
        {
            secondarySpeedModifier = value;
        }
        else
        {
            primarySpeedModifier = value;
        }
    }

    public void SetCurrentAccuracyModifier(AccuracyModifier value) {
        if (IsOnSecondType)
        {
            secondaryAccuracyModifier = value;
        }
        else
        {
            primaryAccuracyModifier = value;
        }
    }


    /// <summary>
    /// After the selected slot's type changes, CapCurrentFireRate lowers its rate to the new type's
    /// maximum, which may raise PlayerChangedFireRate.
    /// </summary>
    public void SetCurrentFireType(FireType value) {
        if (IsOnSecondType)
        {
            secondaryFireType = value;
        }
        else {
            primaryFireType = value;
        }
        PlayerManager.Instance.CapCurrentFireRate();
    }

    /// <summary>
    /// Removes only the save file. The in-memory persistent data is left as it is, and the next
    /// Save writes it back.
    /// </summary>
    public void Delete() {
        if (File.Exists(DebugHelper.SaveFileName))
        {
            File.Delete(DebugHelper.SaveFileName);
        }
    }
    
    /// <summary>
    /// Replaces all saved progress with a new PersistentData and writes it out at once, so the file
    /// and memory agree.
    /// </summary>
    public void Reset() {
        persistent = new PersistentData();
        Save();
    }

    /// <summary>
    /// loaded is set before the read, so after a failed read later calls still return early unless
    /// force is true. A missing file leaves persistent as it was, and ValidateLoad then rebuilds
    /// the derived fields from whatever persistent holds.
    /// </summary>
    public void Load(bool force = false) {
        if (loaded && !force) {
            return;
        }
        loaded = true;
        try
        {
            if (File.Exists(DebugHelper.SaveFileName))
            {             
                // Reads back the object graph that Save wrote with the same formatter; the as-cast
                // turns any other type into null instead of throwing.
                BinaryFormatter bf = new BinaryFormatter();
                using (FileStream file = File.Open(DebugHelper.SaveFileName, FileMode.Open))
                {
                    persistent = bf.Deserialize(file) as PersistentData;
                }
            }
        }
        catch (System.Exception) {
            // A read that throws deletes the file, so the next Load does not meet the same data.
            // Because the assignment never ran, persistent keeps its previous object.
            if (File.Exists(DebugHelper.SaveFileName))
            {
                File.Delete(DebugHelper.SaveFileName);
            }
        }
        // Reached only when the deserialized object is not a PersistentData, or when persistent
        // was already null. A missing file or a throwing read keeps the previous object and skips
        // this block.
        if (persistent == null) {
            persistent = new PersistentData();
            StatsManager.Instance.SendReticleCount();
        }

        // Runs on every path past the guard, so the derived counts are rebuilt even when nothing
        // was read.
        ValidateLoad();
    }


    /// <summary>
    /// fill in default values of any persistant data we've added after release
    /// </summary>
    public void ValidateLoad() {

        // Version 1 saves carry a shorter DeathsByFireType array. It is copied into a 42-entry
        // array whose new entries start at 0, and the version becomes 2, so this upgrade runs only
        // once; the copy expects the old array to hold no more than 42 entries.
        if (persistent.SaveVersion == 1)
        {
            int[] deathsByFireType = new int[42];

            for (int i = 0; i < persistent.DeathsByFireType.Length; i++)
            {
                deathsByFireType[i] = persistent.DeathsByFireType[i];
            }
            persistent.DeathsByFireType = deathsByFireType;
            persistent.SaveVersion = 2;
        }
        
        // Recomputed from PlayerLevel on every load rather than taken from the file; level 3 gives
        // 2500.
        persistent.NextLevelUp = GetNextLevelup(PlayerManager.Instance.persistent.PlayerLevel);

        // Derived avatar counts are rebuilt from the unlock flags: three unlocked avatars give
        // AvatarsUnlocked 3 and NextAvatar 90.
        int avatarCount = 0;
        int nextAvatar = 0;
        for (int i = 0; i < persistent.UnlockedAvatar.Length; i++) {
            if (persistent.UnlockedAvatar[i]) {
                ++avatarCount;
                nextAvatar += 30;
                
            }
        }
        persistent.AvatarsUnlocked = avatarCount;
        persistent.NextAvatar = nextAvatar;

        // The same rebuild for reticles at 60 each: two unlocked reticles give ReticlesUnlocked 2
        // and NextReticle 120.
        int reticleCount = 0;
        int nextReticle = 0;
        for (int i = 0; i < persistent.UnlockedReticle.Length; i++) {
            if (persistent.UnlockedReticle[i]) {
                ++reticleCount;
                nextReticle += 60;
            }
        }
        persistent.ReticlesUnlocked = reticleCount;
        persistent.NextReticle = nextReticle;

        LoadUnlocks();        
    }

    public void LoadUnlocks()
    {
    }

    /// <summary>
    /// Calls the other manager's Save first, then serializes persistent over the save file.
    /// FileMode.Create truncates any old content, so the file holds only this write.
    /// </summary>
    public void Save() {
        AHSteamManager.Instance.Save();
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(DebugHelper.SaveFileName, FileMode.Create);        
        bf.Serialize(file, persistent);
        file.Close();
    }

    /// <summary>
    /// Removes only the first matching entry, so after two grants of the same bonus one copy
    /// remains. Fields changed when the bonus was granted are not reverted.
    /// </summary>
    public void ClearBonus(LevelBonus bonus) {

        if (CurrentBonuses2.Contains(bonus))
        {
            CurrentBonuses2.Remove(bonus);
        }
    }

    /// <summary>
    /// Announces the bonus, records it and applies its effect, and BonusChanged fires on every
    /// call, even for None. Repeated grants stack: each call adds another list entry and applies
    /// its change again, so two TenMoreDamage grants take DamgeMultiplier from 1.0 to 1.5.
    /// </summary>
    public void GiveBonus(LevelBonus bonus) {
        EventManager.Instance.FireEvent(GameEvent.BonusChanged, (int)bonus);

        // None and values at or above Count are announced but not recorded, and no case below
        // matches them, so they have no effect.
        if (bonus != LevelBonus.None && bonus < LevelBonus.Count)
        {
            CurrentBonuses2.Add(bonus);  
        }                

        switch (bonus)
        {
            case LevelBonus.HUD:
                {
                    PlayerHasHUD = true;
                    break;
                }
            // Besides setting the flag that ResetForLevel reads, this heals to GetMaxHealth
            // immediately.
            case LevelBonus.RestoreHealthAfterLevel:
                {
                    RestoreHealthAfterLevel = true;
                    Health = GetMaxHealth();
                    break;
                }
            // Fills the primary slot now; the secondary slot is filled only when the player can
            // hold two fire types.
            case LevelBonus.RestoreAmmoAfterLevel:
                {
                    RestoreAmmoAfterLevel = true;
                    primaryAmmoCount = MaxAmmoCount;
                    if (CanHaveTwoFireTypes)
                    {
                        secondaryAmmoCount = MaxAmmoCount;
                    }
                    break;
                }
            case LevelBonus.RestoreBombsAfterLevel:
                {
                    // Refills bombs immediately as well as at each later level change.
                    RestoreBombsAfterLevel = true;
                    BombCount = MaxBombCount;
                    break;
                }
            case LevelBonus.AccuracyForDamage:
                {
                    AccuracyForDamage = true;
                    break;
                }
            case LevelBonus.DoubleXP:
                {
                    DoubleXP = true;
                    break;
                }
            case LevelBonus.DamageForDamage:
                {
                    DamgeForDamage = true;
                    break;
                }
            case LevelBonus.PlayerShield:
                {
                    CanHaveShield = true;
                    break;
                }
            case LevelBonus.FamiliarShooter:
                {
                    CanHaveFamiliar = true;
                    break;
                }
            case LevelBonus.FireCausesSplash:
                {
                    FireCausesSplash = true;
                    break;
                }
            case LevelBonus.InfiniteAmmo:
                {
                    InfiniteBullets = true;
                    break;
                }
            // Both immunity bonuses assign the length rather than adding to it, so the later grant
            // decides: 1 after 3 leaves 1 second.
            case LevelBonus.OneSecondImmuneToDamage:
                {
                    ImmuneToDamageLength = 1.0f;
                    TempImmuneToDamage = true;
                    break;
                }
            case LevelBonus.ThreeSecondImmuneToDamage:
                {
                    ImmuneToDamageLength = 3.0f;
                    TempImmuneToDamage = true;
                    break;
                }
            case LevelBonus.NoKickBack:
                {
                    NoKickBack = true;
                    break;
                }
            case LevelBonus.EnemySplash:
                {
                    EnemyDeathSplash = true;
                    break;
                }
            // Assigns 0.7 instead of scaling, so repeated grants have no further effect.
            case LevelBonus.EnemyLineOfSightReduced:
                {
                    EnemyLineOfSightMultiplier = 0.7f;
                    break;
                }
            // Subtracts from the 1.0 baseline: one grant leaves 0.9, and both fewer-enemy bonuses
            // together leave 0.7.
            case LevelBonus.TenPercentFewerEnemyCount:
                {
                    EnemyCountScaleFactor -= 0.1f;
                    break;
                }
            case LevelBonus.TwentyPercentFewerEnemyCount:
                {
                    EnemyCountScaleFactor -= 0.2f;
                    break;
                }
            case LevelBonus.LargerAmmoDrops:
                {
                    // Doubles the current drop size, including whatever earlier level changes
                    // added; from the starting 40 this gives 80.
                    BulletDropCount *= 2;
                    break;
                }
            case LevelBonus.MoreBombDrops:
                {
                    // From the Initialize value of 2, one grant makes AdditionalBombDrop 5 before
                    // any level change.
                    AdditionalBombDrop += 3;
                    break;
                }
            case LevelBonus.MoreAmmoDrops:
                {
                    // From the Initialize value of 0, one grant makes AdditionalAmmoDrop 2.
                    AdditionalAmmoDrop += 2;
                    break;
                }
            case LevelBonus.MoreHealthDrops:
                {
                    // Ship index 4 also reaches this case through ShipSpecificPowerup; each grant
                    // adds another 2.
                    AdditionalHealthDrop += 2;
                    break;
                }
            case LevelBonus.FiveToTenLessEnemyDamage:
                {
                    // Four bonuses move EnemyDamageMultiplier: this case and
                    // TenToTwentyLessEnemyDamage lower it by 0.1 and 0.2, while
                    // TenLessDamageToEnemies and TwentyLessDamageToEnemies raise it by the same
                    // amounts.
                    EnemyDamageMultiplier -= 0.1f;
                    break;
                }
            case LevelBonus.TenToTwentyLessEnemyDamage:
                {
                    EnemyDamageMultiplier -= 0.2f;
                    break;
                }
            case LevelBonus.AlwaysDark:
                {
                    AlwaysLightsOut = true;
                    break;
                }
            case LevelBonus.ChanceOfInstantDeath:
                {
                    ChanceOfInstantDeath = true;
                    break;
                }
            case LevelBonus.FiveToTenSlowerEnemies:
                {
                    // All enemy-speed bonuses share one multiplier: this case (-0.1) plus
                    // TwentyFasterEnemy (+0.2) leaves 1.1.
                    EnemySpeedMultiplier -= 0.1f;
                    break;
                }
            case LevelBonus.TenToTwentySlowerEnemies:
                {
                    EnemySpeedMultiplier -= 0.2f;
                    break;
                }
            case LevelBonus.TenMoreDamage:
                {
                    // One grant from the 1.0 baseline gives 1.25.
                    DamgeMultiplier += 0.25f;
                    break;
                }
            case LevelBonus.FiftyMoreDamage:
                {
                    DamgeMultiplier += 0.5f;
                    break;
                }
            case LevelBonus.TwoHundredMoreDamage:
                {
                    DamgeMultiplier += 2.0f;
                    break;
                }
            case LevelBonus.FourHundredMoreDamage:
                {
                    DamgeMultiplier += 4.0f;
                    break;
                }
            case LevelBonus.SlowerRadiation:
                {
                    // Lowers RadiationMultiplier by 0.2, so 1.0 becomes 0.8; the faster-radiation
                    // bonuses raise the same field.
                    RadiationMultiplier -= 0.2f;
                    break;
                }
            case LevelBonus.LowerEnemyHealth:
                {
                    EnemyHealthMultiplier -= 0.2f;
                    break;
                }
            case LevelBonus.SlowerEnemyAmmo:
                {
                    // SlowerEnemyAmmo and TwentyFasterEnemyAmmo share EnemyShotSpeedMultiplier, so
                    // -0.15 and +0.2 together give 1.05.
                    EnemyShotSpeedMultiplier -= 0.15f;
                    break;
                }
            case LevelBonus.MoveTwentyPercentFaster:
                {
                    SpeedMultiplier += 0.2f;
                    break;
                }
            case LevelBonus.LoseTwentyPercentAmmo:
                {
                    // Lowers the share of ammo kept at each level change; ResetForLevel multiplies
                    // both counts by this value.
                    AmmoLossPercentage -= 0.2f;
                    break;
                }
            case LevelBonus.LessAmmoAccuracy:
                {
                    // Multiplies rather than adds, so two grants take 1.0 to 1.44.
                    randomnessMultiplier *= 1.2f;
                    break;
                }
            case LevelBonus.TwentyFiveSmallerAmmoDrops:
                {
                    // Keeps 40 percent of the drop size, truncated: 40 becomes 16 and 33 becomes
                    // 13.
                    BulletDropCount = (int)(BulletDropCount * 0.4f);
                    break;
                }
            case LevelBonus.TwentySmallerAmmoDrops:
                {
                    // Keeps 60 percent, truncated: 40 becomes 24 and 33 becomes 19.
                    BulletDropCount = (int)(BulletDropCount * 0.6f);
                    break;
                }
            case LevelBonus.ChanceOfAmmoLossWhenFire:
                {
                    ChanceOfAmmoLossWhenFire = true;
                    break;
                }
            case LevelBonus.PlayerSlowerReload:
                {
                    // Each grant lowers PlayerReloadMultiplier by 0.2, from 1.0 to 0.8 for the
                    // first.
                    PlayerReloadMultiplier -= 0.2f;
                    break;
                }
            case LevelBonus.EnemyFasterReload:
                {
                    // Each grant raises EnemyReloadMultiplier by 0.3. It appears as an optional
                    // bonus on three master cards and one super card.
                    EnemyReloadMultiplier += 0.3f;
                    break;
                }
            case LevelBonus.FireCausesPlayerDamage:
                {
                    FireCausesDamageToPlayer = true;
                    break;
                }
            case LevelBonus.RadiationDamageOnFire:
                {
                    RadiationDamageOnFire = true;
                    break;
                }
            case LevelBonus.FifeteenHealthLoss:
                {
                    // Scales MaxHealth by 0.85 with a floor of 1 and pulls Health down to match: a
                    // MaxHealth of 10 becomes 8.5, and a Health of 9 drops to 8.5.
                    MaxHealth *= 0.85f;
                    if (MaxHealth < 1) {
                        MaxHealth = 1;
                    }
                    if (Health > MaxHealth) {
                        Health = MaxHealth;
                    }
                    break;
                }
            case LevelBonus.ReduceHealthByThree:
                {
                    // Subtracts with the same floor of 1, so a MaxHealth of 3 ends at 1, not 0,
                    // and Health is lowered to fit.
                    MaxHealth -= 3;
                    if (MaxHealth < 1)
                    {
                        MaxHealth = 1;
                    }
                    if (Health > MaxHealth) {
                        Health = MaxHealth;
                    }
                    break;
                }
            case LevelBonus.ReduceHealthByTwo:
                {
                    MaxHealth -= 2;
                    if (MaxHealth < 1)
                    {
                        MaxHealth = 1;
                    }
                    if (Health > MaxHealth) {
                        Health = MaxHealth;
                    }
                    break;
                }
            case LevelBonus.ReduceHealthByFour:
                {
                    MaxHealth -= 4;
                    if (MaxHealth < 1)
                    {
                        MaxHealth = 1;
                    }
                    if (Health > MaxHealth) {
                        Health = MaxHealth;
                    }
                    break;
                }
            case LevelBonus.RadiationOnEachKill:
                {
                    RadiationOnEachKill = true;
                    break;
                }
            case LevelBonus.TenFasterEnemy:
                {
                    EnemySpeedMultiplier += 0.1f;
                    break;
                }
            case LevelBonus.TwentyFasterEnemy:
                {
                    EnemySpeedMultiplier += 0.2f;
                    break;
                }
            case LevelBonus.TenMoreEnemyHealth:
                {
                    EnemyHealthMultiplier += 0.1f;
                    break;
                }
            case LevelBonus.TwentyMoreEnemyHealth:
                {
                    EnemyHealthMultiplier += 0.2f;
                    break;
                }
            case LevelBonus.TenLessDamageToEnemies:
                {
                    EnemyDamageMultiplier += 0.1f;
                    break;
                }
            case LevelBonus.TwentyLessDamageToEnemies:
                {
                    EnemyDamageMultiplier += 0.2f;
                    break;
                }
            case LevelBonus.TwentyMoreEnemies:
                {
                    EnemyCountScaleFactor += 0.2f;
                    break;
                }
            case LevelBonus.TwentyFasterEnemyAmmo:
                {
                    EnemyShotSpeedMultiplier += 0.2f;
                    break;
                }
            case LevelBonus.FasterRadiationAbsoprtion:
                {
                    // The three faster-radiation bonuses add 0.5, 1.0 and 1.5 to the multiplier
                    // that SlowerRadiation lowers by 0.2.
                    RadiationMultiplier += 0.5f;
                    break;
                }
            case LevelBonus.FasterRadiationAbsoprtion2:
                {
                    RadiationMultiplier += 1.0f;
                    break;
                }
            case LevelBonus.FasterRadiationAbsoprtion3:
                {
                    RadiationMultiplier += 1.5f;
                    break;
                }
            case LevelBonus.PlayerTenSlower:
                {
                    // Works against MoveTwentyPercentFaster on the same SpeedMultiplier: both
                    // together leave 1.1.
                    SpeedMultiplier -= 0.1f;
                    break;
                }
            case LevelBonus.PlayerTwentySlower:
                {
                    SpeedMultiplier -= 0.2f;
                    break;
                }
            
        }       
        
    }

    /// <summary>
    /// Caches the main camera's CameraScript and the HUDScript on an object named HealthHUD. While
    /// HealthHUD is missing, each call searches for it again; the camera component is fetched again
    /// only while the cached value is null.
    /// </summary>
    public void GetCameraScript() {
        if (cameraScript == null) {
            cameraScript = Camera.main.GetComponent<CameraScript>();
        }
        if (hudScript == null) {
            GameObject hudObject = GameObject.Find("HealthHUD");
            if (hudObject != null) {
                hudScript = hudObject.GetComponent<HUDScript>();
            }
        }        
    }

    public void UpdateAchievements() {
        // When no award is showing, one is waiting and EnemiesCanMove is true, this shows and
        // dequeues the front award and restarts the timer. Each call advances the timer by
        // Time.deltaTime, and once it passes 4 seconds the next award may start, so awards are at
        // least 4 seconds apart.
        if (!isShowingAchievement && Achievements.Count > 0 && PlayerManager.Instance.EnemiesCanMove)
        {
            isShowingAchievement = true;
            isShowingAchievementTime = 0.0f;            
            ShowAchievement(Achievements[0]);
            // The award leaves the queue even if ShowAchievement finds no PlayerInstance and shows
            // nothing.
            Achievements.RemoveAt(0);
        }

        isShowingAchievementTime += Time.deltaTime;

        if (isShowingAchievementTime > 4) {
            isShowingAchievement = false;
        }
    }

    /// <summary>
    /// This method queues up all the awards to be shown during game play
    /// </summary>
    public void ShowAchievement(AchievementType type, int idx) {

        // Ship unlocks report their statistic immediately, before queuing. Level-ups are queued
        // only at levels 4, 8, 12, 16 and 20, so reaching level 5 queues nothing; every other type
        // is always queued.
        if (type == AchievementType.UnlockShip) {
            UnlockedShip((AbilityType)idx);
        }

        Achievement achievement = new Achievement();
        achievement.type = type;
        achievement.idx = idx;
        if (type == AchievementType.Levelup) {
            if (idx == 4 || idx == 8 || idx == 12 || idx == 16 || idx == 20) {
                Achievements.Add(achievement);
            }
        }
        else {
            Achievements.Add(achievement);
        }        
    }


    /// <summary>
    /// Reports the statistic for the unlocked ship. The first ship has no statistic, and nothing is
    /// reported when the guest flag is set.
    /// </summary>
    private void UnlockedShip(AbilityType ship) {
        if (XBoxManager.Instance.XboxGuest) {
            return;
        }

        switch (ship) {
            case AbilityType.MF350:
            break;
            
            case AbilityType.MF310:
                StatsManager.Instance.SendMF310();
            break;
            
            case AbilityType.CF240:
                StatsManager.Instance.SendCF240();
            break;
            
            case AbilityType.XF480:
                StatsManager.Instance.SendXF480();
            break;
            
            case AbilityType.CF210:
                StatsManager.Instance.SendCF210();
            break;
            
            case AbilityType.XF490:
                StatsManager.Instance.SendXF490();
            break;
        }
    }

    /// <summary>
    /// Shows an award that was queued up during game play
    /// </summary>
    public void ShowAchievement(Achievement award)
    {
        // Without a player object nothing happens, not even the sound. Otherwise a must-hear award
        // sound plays at the player's position at double volume, and the prefab for the award type
        // is spawned at the origin with the queued index passed on. Every AchievementType value
        // has a case, so awardObject is set before its component is read; a new type needs its own
        // case here.
        if (PlayerInstance)
        {
            GameObject awardObject = null;
            AudioClipInfo info = AudioManager.Instance.GetClipInfo();
            info.AlterPitch = false;
            info.Origin = PlayerInstance.transform.position;
            info.SoundEffect = SoundEffects.Award3;
            info.Category = AudioClipCategory.MustHear;
            info.VolumeAdjust = 2.0f;
            AudioManager.Instance.PlayClip(info);

            switch (award.type)
            {
                case AchievementType.UnlockAvatar:
                    awardObject = Object.Instantiate(helperScript.AvatarAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case AchievementType.UnlockReticle:
                    awardObject = Object.Instantiate(helperScript.RetcileAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case AchievementType.UnlockUpgrade:
                    awardObject = Object.Instantiate(helperScript.UpgradeAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case AchievementType.Levelup:
                    awardObject = Object.Instantiate(helperScript.LevelAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;                    
                case AchievementType.UnlockInitialAmmo:
                    awardObject = Object.Instantiate(helperScript.AmmoAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case AchievementType.UnlockShip:
                    awardObject = Object.Instantiate(helperScript.ShipAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
                case AchievementType.Record:
                    awardObject = Object.Instantiate(helperScript.RecordAwardPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    break;
            }

            awardObject.GetComponent<AwardPositionScript>().Index = award.idx;
        }
    }    

    public void CapCurrentFireRate() {
        // Compares FireRate values by enum order. If the selected slot's rate is above the maximum
        // AmmoManager allows for the current type, SetCurrentFireRate lowers it to that maximum
        // and raises the change event; the stored ceiling is not touched.
        FireRate max = AmmoManager.Instance.MaxFireRate(GetCurrentFireType());
        if (GetCurrentFireRate() > max)
        {
            SetCurrentFireRate(max);
        }
    }


    // Increments Fire Rate	
    public void IncFireRate()
    {
        // Raises the ceiling by one step and, when the current rate sat at the old ceiling, moves
        // the rate up with it. Treating rates by their numeric values, with a type maximum of 3,
        // rate 1 and ceiling 1, the ceiling becomes 2 and the rate 2. With rate 0 and ceiling 2,
        // only the ceiling rises, to 3. A rate already at the type maximum returns at once.
        bool decMaxAfter = false;

        GetCameraScript();

        //if we're at fullrate already, cant upgrade
        if (GetCurrentFireRate() == AmmoManager.Instance.MaxFireRate(GetCurrentFireType()))
        {
            return;
        }

        //If we want to decrement max after we increment, store this infomation!
        if (GetCurrentFireRate() == GetCurrentMaxFireRate())
        {
            decMaxAfter = true;
        }

        //check we're not already at peak levels
        if (GetCurrentMaxFireRate() < AmmoManager.Instance.MaxFireRate(GetCurrentFireType()))
        {
            SetCurrentMaxFireRate(GetCurrentMaxFireRate() + 1);
        }

        if (decMaxAfter)
        {
            SetCurrentFireRate(GetCurrentMaxFireRate() );
        }

        // Final guard, so neither path leaves the rate above the type's maximum.
        CapCurrentFireRate();
    }

    public void ToggleAlternateFireRate() {
        // Steps AlternateFire to the next of six values, wrapping with modulo 6, then skips
        // options the player lacks. Each check runs once and in this order, so a skip lands on the
        // next value, which a later check may skip again; a value that an earlier check covers is
        // not checked a second time.
        AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 5); //Altfire tutorial

        if (!AllowProximityBombs && AlternateFire == AlternateFireRate.ProximityBomb) {
            AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        }
        
        if (!AllowMissiles && AlternateFire == AlternateFireRate.Missile) {
            AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        }
        
        if (!AllowClone && AlternateFire == AlternateFireRate.Clone) {
            AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        }
        
        if (!AllowBubble && AlternateFire == AlternateFireRate.Bubble) {
            AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        }
        
        if (!CanHaveShield && AlternateFire == AlternateFireRate.Shield) {
            AlternateFire = (AlternateFireRate)(((int)AlternateFire + 1) % 6);
        }
    }

    public void ToggleFireRate()
    {
        EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 3); //FireRate tutorial
        GetCameraScript();

        // Cycles the rate from its current value up to the ceiling and back to the first rate:
        // with a ceiling of 2 it goes 0, 1, 2, 0.
        FireRate max = GetCurrentMaxFireRate();

        SetCurrentFireRate((FireRate)(((int)GetCurrentFireRate() + 1) % ((int)max + 1)));        
    }

    public void BuildMasterDeck()
    {
        // Builds both decks from scratch on each call and passes each card list to
        // Extensions.Shuffle. Each card pairs one main bonus with up to three optional ones and
        // fills unused slots with None, which GiveBonus only announces. The super deck holds five
        // IsSuper cards and the master deck 23.
        MasterDeck = new Deck();

        SuperMasterDeck = new Deck();
        SuperMasterDeck.Cards = new List<Card>();
        SuperMasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.RestoreAmmoAfterLevel,
            OptionalBonus1 = LevelBonus.RadiationOnEachKill,
            OptionalBonus2 = LevelBonus.TenMoreEnemyHealth,
            OptionalBonus3 = LevelBonus.None,
            IsSuper = true
        });
        SuperMasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FourHundredMoreDamage,
            OptionalBonus1 = LevelBonus.ReduceHealthByThree,
            OptionalBonus2 = LevelBonus.ChanceOfAmmoLossWhenFire,
            OptionalBonus3 = LevelBonus.None,
            IsSuper = true
        });
        SuperMasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TwoHundredMoreDamage,
            OptionalBonus1 = LevelBonus.ReduceHealthByTwo,
            OptionalBonus2 = LevelBonus.ChanceOfAmmoLossWhenFire,
            OptionalBonus3 = LevelBonus.None,
            IsSuper = true
        });
        SuperMasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.PlayerShield,
            OptionalBonus1 = LevelBonus.ReduceHealthByTwo,
            OptionalBonus2 = LevelBonus.FasterRadiationAbsoprtion2,
            OptionalBonus3 = LevelBonus.PlayerTenSlower,
            IsSuper = true
        });
        SuperMasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.InfiniteAmmo,
            OptionalBonus1 = LevelBonus.ReduceHealthByFour,
            OptionalBonus2 = LevelBonus.EnemyFasterReload,
            OptionalBonus3 = LevelBonus.TenMoreEnemyHealth,
            IsSuper = true
        });
        

        // Two master cards carry no optional bonus, six carry two, and the other fifteen carry
        // one; none uses the third slot.
        MasterDeck.Cards = new List<Card>();
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.AlwaysDark,
            OptionalBonus1 = LevelBonus.None,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.DoubleXP,
            OptionalBonus1 = LevelBonus.None,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FiveToTenLessEnemyDamage,
            OptionalBonus1 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FiveToTenSlowerEnemies,
            OptionalBonus1 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.MoreBombDrops,
            OptionalBonus1 = LevelBonus.TenMoreEnemyHealth,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.MoreAmmoDrops,
            OptionalBonus1 = LevelBonus.FireCausesPlayerDamage,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TenMoreDamage,
            OptionalBonus1 = LevelBonus.ChanceOfAmmoLossWhenFire,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.LargerAmmoDrops,
            OptionalBonus1 = LevelBonus.TenMoreEnemyHealth,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FiftyMoreDamage,
            OptionalBonus1 = LevelBonus.FireCausesPlayerDamage,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.OneSecondImmuneToDamage,
            OptionalBonus1 = LevelBonus.LoseTwentyPercentAmmo,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.AccuracyForDamage,
            OptionalBonus1 = LevelBonus.FifeteenHealthLoss,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TenToTwentyLessEnemyDamage,
            OptionalBonus1 = LevelBonus.PlayerTenSlower,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.SlowerEnemyAmmo,
            OptionalBonus1 = LevelBonus.FifeteenHealthLoss,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.NoKickBack,
            OptionalBonus1 = LevelBonus.TwentyLessDamageToEnemies,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TenToTwentySlowerEnemies,
            OptionalBonus1 = LevelBonus.EnemyFasterReload,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FireCausesSplash,
            OptionalBonus1 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TenPercentFewerEnemyCount,
            OptionalBonus1 = LevelBonus.EnemyFasterReload,
            OptionalBonus2 = LevelBonus.PlayerTenSlower,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.TwentyPercentFewerEnemyCount,
            OptionalBonus1 = LevelBonus.ChanceOfAmmoLossWhenFire,
            OptionalBonus2 = LevelBonus.TwentyLessDamageToEnemies,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.LowerEnemyHealth,
            OptionalBonus1 = LevelBonus.PlayerTenSlower,
            OptionalBonus2 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.DamageForDamage,
            OptionalBonus1 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus2 = LevelBonus.None,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.ChanceOfInstantDeath,
            OptionalBonus1 = LevelBonus.ReduceHealthByTwo,
            OptionalBonus2 = LevelBonus.RadiationOnEachKill,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.SlowerRadiation,
            OptionalBonus1 = LevelBonus.ReduceHealthByTwo,
            OptionalBonus2 = LevelBonus.TwentySmallerAmmoDrops,
            OptionalBonus3 = LevelBonus.None
        });
        MasterDeck.Cards.Add(new Card
        {
            MainBonus = LevelBonus.FamiliarShooter,
            OptionalBonus1 = LevelBonus.ReduceHealthByThree,
            OptionalBonus2 = LevelBonus.EnemyFasterReload,
            OptionalBonus3 = LevelBonus.None
        });

        Extensions.Shuffle(MasterDeck.Cards);
        Extensions.Shuffle(SuperMasterDeck.Cards);
    }

    /// <summary>
    /// sets the player statistics to the defaults of the currently selected ship, used when changing mid-level
    /// </summary>
    public void ResetShipStats() {
        // Does nothing when ShipPrefab is unset. Otherwise health, bombs, the ammo ceiling and the
        // primary weapon come from the prefab's PlayerHealthScript and PlayerScript defaults:
        // health and primary ammo start full, and the secondary slot starts empty with Basic type,
        // Light class and Single rate. Bonus flags and multipliers are not touched, but MaxHealth
        // is reloaded, so earlier health-loss bonuses no longer show in it.
        if (ShipPrefab != null) {
            PlayerHealthScript temphealth = ShipPrefab.GetComponent<PlayerHealthScript>();
            MaxHealth = temphealth.MaxHealth;
            Health = MaxHealth;

            PlayerScript tempPlayerScript = ShipPrefab.GetComponent<PlayerScript>();
            BombCount = tempPlayerScript.DefaultBombCount;
            MaxBombCount = tempPlayerScript.DefaultMaxBombCount;
            MaxAmmoCount = tempPlayerScript.DefaultMaxAmmoCount;
            primaryAmmoCount = MaxAmmoCount;
            secondaryAmmoCount = 0;

            // The primary slot's current rate and its ceiling start equal, at the ship's default.
            primaryFireRate = maxPrimaryFireRate = tempPlayerScript.DefaultFireRate;
            primaryFireClass = tempPlayerScript.DefaultFireType;
            primaryFireType = tempPlayerScript.DefaultFireClass;
            secondaryFireType = FireType.Basic;
            secondaryFireClass = FireClass.Light;
            secondaryFireRate = FireRate.Single;
        }   

    }
    /// <summary>
    /// runs once when the game starts (either because app launched or title clicked)
    /// </summary>
    /// 
    /// <param name="tryagain">
    /// if true, player died and is retrying;
    /// if false, fresh game
    /// </param>
    public void Initialize(bool tryagain, bool forceLevel0 = false) {
        // Clears the other managers' per-run data first. Order matters below: ResetShipStats and
        // the resets of flags and multipliers come before any GiveBonus call, so the Daily HUD
        // bonus and the retry bonuses act on fresh 1.0 baselines and on the ship's own MaxHealth.
        AmmoManager.Instance.ClearAmmo();
        TagManager.Instance().Reset();
        LevelManager.Instance.ClearInfo();        

        if (myFont == null) {
            myFont = Resources.Load("Fonts/Aero") as Font;
        }

        // A new list drops every bonus from the previous run; the assignments further down reset
        // the fields those bonuses changed.
        CurrentBonuses2 = new List<LevelBonus>(16);

        BuildMasterDeck();

        //states are: off, animationStart, animationFull, hidden;        
        for (int i = 0; i < 9; ++i) {
            ComputeStates[i] = 0;
        }
        
        ResetShipStats();
        Lives = persistent.MaxLives;
        if (DebugHelper.DefaultLives > 1) {
            Lives = DebugHelper.DefaultLives;
        }
        StarDriveParts = 0;
        DestructStationsActivated = 0;
        CurrentRoom = 0;
        BossCurrentRoom = 0;
        TransferPadPartCount = 0;

        levelsCompleted = 0;
        ScreenShakeTime = 0;
        
        // Starting drop sizes for the run; ResetForLevel adds to them at each level change.
        BulletDropCount = 40;
        AdditionalHealthDrop = 0;
        AdditionalAmmoDrop = 0;
        AdditionalBombDrop = 2;
        OddsOfGreaterDamage = 80;
        ScreenShakeTime = 0;
        NoHealing = 0;

        ///Possible BONUSE abilities:
        EnableRadar = false;
        HideTags = false;
        droppedCore = false;
        grabbedPowerup = false;
        destroyedPowerup = false;
        LifeGiven = false;
        RecordGiven = false;
        PlayerHasHUD = false;
        FireCausesSplash = false;        
        CanHaveFamiliar = false;
        HiddenDoorFound = false;
        ChanceOfInstantDeath = false;
        ChanceOfMoreFireRateDrops = false;        
        AlwaysLightsOut = false;
        ImmuneToRamDamage = false;
        CanHaveTwoFireTypes = false;
        ImmuneToRadiation = false;
        IsOnSecondType = false;
        HasTripleShot = false;
        ImmuneToStun = false;
        RestoreHealthAfterLevel = false;
        RestoreAmmoAfterLevel = false;
        RestoreBombsAfterLevel = false;
        AccuracyForDamage = false;
        DoubleXP = false;
        DamgeForDamage = false;
        KillingEnemiesHealYou = false;
        HackLockedDoors = false;
        ImmuneToExplosiveDamage = false;
        CanHaveHellFire = false;
        largerItemPickupDistance = false;
        spawnOnSwitch = false;
        TempImmuneToDamage = false;
        NoKickBack = false;
        CurrentDoorLocked = true;
        GoingToSecretLevel = false;

        UnlockedShipChanger = false;
        ShowShipChanger = false;
        DisableMagnets = false;

        AllowMissiles = false;
        AllowClone = false;
        AllowBubble = false;
        AllowHacking = false;
        AllowProximityBombs = false;
        CanHaveShield = false;
        EnemyDeathSplash = false;
        InfiniteBullets = false;
        ChanceOfAmmoLossWhenFire = false;
        RadiationDamageOnFire = false;
        RadiationOnEachKill = false;

        PlayerHasCore = false;
        EndGameOnCorePickup = false;
        FireCausesDamageToPlayer = false;
        FireCausesDamageToEnemy = false;
        CanHaveUpgrade = false;

        // Also holds back queued awards, which UpdateAchievements shows only while this is true.
        EnemiesCanMove = false;

        ///SCALE values:
        AbilityCoolDownMultiplier = 1.0f;
        TimeSoFar = 0;
        ReloadMultiplier = 1.0f;
        BombDropOddsMultiplier = 1.0f;
        EnemyLineOfSightMultiplier = 1.0f;
        RadiationMultiplier = 1.0f;
        EnemySpeedMultiplier = 1.0f;
        EnemyShotSpeedMultiplier = 1.0f;
        randomnessMultiplier = 1.0f;
        EnemyHealthMultiplier = 1.0f;
        EnemyDamageMultiplier = 1.0f;
        EnemyCountScaleFactor = 1.0f;
        SpeedMultiplier = 1.0f;
        PropCountScaleFactor = 1.0f;
        RamDamageScaleFactor = 1.0f;
        AbilityLengthMultiplier = 1.0f;
        DamgeMultiplier = 1.0f;
        AdditionalDamage = 0.0f;
        AmmoChargeMultiplier = 1.0f;

        RadiationDamage = 0.0f;
        // At 1.0, all ammo is kept across level changes until a bonus lowers it.
        AmmoLossPercentage = 1.0f;
        PlayerReloadMultiplier = 1.0f;
        EnemyReloadMultiplier = 1.0f;

        ImmuneToDamageLength = 0.0f;
        TimeToSelfDestruct = 1200.0f; //Accounted for in Door1Script onOpen();
        ammoReloadTime = 0.0f; 
        secondaryFireType = FireType.Basic;
        AlternateFire = AlternateFireRate.Bomb;
        
        CurrentLevel = 0;
        // The start level is chosen with the last match winning: 0 by default; 1 when skipping the
        // intro, in Daily mode or on a retry; 700 in Tutorial mode; and 0 again when forceLevel0
        // is set. The retry block below sets 1 once more, after LevelManager.Initialize has run.
        if (SkipIntroLevel || Mode == GameMode.Daily || tryagain)
        {            
            CurrentLevel = 1;
        }
        if (PlayerManager.Instance.Mode == GameMode.Tutorial) {
            CurrentLevel = 700;
        }
        if (forceLevel0) {
            CurrentLevel = 0;
        }
        // Runs after CurrentLevel is chosen, so it sees the selected start level.
        LevelManager.Instance.Initialize();
        TimeToNextSpeed = 0.0f;
        TimeToNextInvisible = 0.0f;
        TimeToNextClone = 0.0f;
        TimeToNextHack = 0.0f;
        TimeToNextNonMag = 0.0f;
        TimeToNextBubble = 0.0f;

        if (CurrentEnemies == null)
        {
            CurrentEnemies = new List<GameObject>(64);
        }
        else {
            CurrentEnemies.Clear();
        }

        // Arena mode sets unlimited ammo and raises enemy sight to 5.0 after the multiplier reset
        // above, so the reset does not undo them.
        if (Mode == GameMode.Arena)
        {            
            InfiniteBullets = true;
            EnemyLineOfSightMultiplier = 5.0f;
        }
        // Daily runs start with a core and the HUD bonus, which also records HUD in
        // CurrentBonuses2.
        if (Mode == GameMode.Daily) {
            PlayerHasCore = true;
            GiveBonus(LevelBonus.HUD); //loose HUD
        }                

        //make this day like the last one
        if (tryagain)
        {            
            // A retry restarts at level 1 with the starting ammo type, part count, bonuses and
            // upgrades kept in InitialAmmo, InitialPartCount, the initialBonus fields and
            // UpgradeSlotUsed.
            CurrentLevel = 1;
            primaryFireType = InitialAmmo;
            TransferPadPartCount = InitialPartCount;
            PlayerHasCore = true; //If we gave starting items, we have a core...
            GiveBonus(initialBonus);
            GiveBonus(initialBonusO1);
            GiveBonus(initialBonusO2);
            GiveBonus(initialBonusO3);

            if (UpgradeSlotUsed != null)
            {
                // Each ability with a used slot is applied once through
                // UpgradeSelectorScript.ApplyUpgrade_Add, whatever count is stored.
                for (int i = 0; i < (int)AbilityType.Count; i++)
                {
                    if (UpgradeSlotUsed[i] > 0)
                    {
                        UpgradeSelectorScript.ApplyUpgrade_Add(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares for entering nextLevel while carrying over the run's bonuses, health and ammo. It
    /// clears other managers and the location history, zeroes the ability cooldowns and room
    /// counters, locks the door, and sets EnemiesCanMove to false. CurrentEnemies must already
    /// exist, which Initialize ensures.
    /// </summary>
    public void ResetForLevel(int nextLevel) {
        ConsoleTopScript.top = -1;
        AmmoManager.Instance.ClearAmmo();
        TagManager.Instance().Reset();
        LevelManager.Instance.ResetForLevel(nextLevel);
        // The location history is kept per level.
        pastLocations.Clear();        
        CurrentLevel = nextLevel;
        ammoReloadTime = 0.0f;
        CurrentDoorLocked = true;
        ScreenShakeTime = 0;
        EnemiesCanMove = false;

        TimeToNextSpeed = 0.0f;
        TimeToNextInvisible = 0.0f;
        TimeToNextClone = 0.0f;
        TimeToNextHack = 0.0f;
        TimeToNextNonMag = 0.0f;
        TimeToNextBubble = 0.0f;

        //Reset any per level stuff here:
        CurrentRoom = 0;
        BossCurrentRoom = 0;

        //standing bonuse
        if (Instance.persistent.Difficulty == Difficulty.Easy)
        {
            // On Easy, BulletDropCount gains 22 per level change (10 here plus the 12 below) and
            // AdditionalHealthDrop gains 3. From the starting 40, one level change gives 62 on
            // Easy.
            BulletDropCount += 10;
            AdditionalHealthDrop += 3;
        }
        AdditionalBombDrop += 1;
        AdditionalAmmoDrop += 1;
        // Drop sizes grow with every level change and never shrink here: outside Easy,
        // BulletDropCount goes from 40 to 52 after one level change, and the bomb and ammo drop
        // bonuses each gain 1.
        BulletDropCount += 12;

        // Levels 4 and 7 each add one more health drop and one more ammo drop on top of the
        // standing increase.
        if (nextLevel == 4) {
            AdditionalHealthDrop += 1;
            AdditionalAmmoDrop += 1;
        }
        else if (nextLevel == 7) {
            AdditionalHealthDrop += 1;
            AdditionalAmmoDrop += 1;
        }

        // The refill happens before the loss below, so restored ammo is still reduced: a
        // MaxAmmoCount of 100 with AmmoLossPercentage 0.8 leaves 80.
        if (RestoreAmmoAfterLevel) {
            primaryAmmoCount = MaxAmmoCount;
            if (CanHaveTwoFireTypes)
            {
                secondaryAmmoCount = MaxAmmoCount;
            }
        }

        // Truncates toward zero: 37 rounds at 0.8 become 29, and at the default 1.0 the counts are
        // unchanged.
        primaryAmmoCount = (int)(primaryAmmoCount * AmmoLossPercentage);
        secondaryAmmoCount = (int)(secondaryAmmoCount * AmmoLossPercentage);

        // Heals to GetMaxHealth, so radiation damage still lowers the refill.
        if (RestoreHealthAfterLevel) {
            Health = GetMaxHealth();
        }

        if (RestoreBombsAfterLevel) {
            BombCount = MaxBombCount;
        }

        CurrentEnemies.Clear();      
    }


    /// <summary>
    /// For player levels 2 to 25, marks one ability as available in the saved data and queues an
    /// upgrade award with index 0; any other level only reports the count and sets HasUpgrades. The
    /// in-game UpgradeTypeAvailable copy is not refreshed and nothing is saved here, so
    /// UpdateUpgradeAvailability and Save are needed for the unlock to take effect and persist.
    /// </summary>
    public void UnlockUpgrade(int level) {
        // Older saves may lack this array, so it is created with room for every ability before any
        // index is written.
        if (persistent.UpgradeTypeAvailable == null) {
            persistent.UpgradeTypeAvailable = new int[(int)AbilityType.Count];
        }
        StatsManager.Instance.SendUpgradeCount(level);
        persistent.HasUpgrades = true;
        switch(level)
        {                        
            case 2:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Radar] = 1;
            break;
            case 3:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxBomb3] = 1;
            break;
            case 4:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo50] = 1;
            break;
            case 5:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxSpeed10] = 1;
            break;
            case 6:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.FireSpeed] = 1;
            break;
            case 7:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.ProximityBombs] = 1;
            break;
            case 8:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Missiles] = 1;
            break;
            case 9:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Health1] = 1;
            break;
            case 10:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.FireStrength2] = 1;
            break;
            case 11:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Health3] = 1;
            break;
            case 12:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo125] = 1;
            break;
            case 13:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.FireSpeed2] = 1;
            break;

            case 14:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.IsImmuneToStun] = 1;
            break;
            case 15:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.FireStrength] = 1;
            break;
            case 16:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.TripleShot] = 1;
            break;
            case 17:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxBomb4] = 1;
            break;
            case 18:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.RadiationShield] = 1;
            break;
            case 19:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxSpeed25] = 1;
            break;
            case 20:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.MaxAmmo250] = 1;
            break;
            case 21:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Health4] = 1;
            break;
            case 22:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Shield] = 1;
            break;
            case 23:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Hack] = 1;
            break;
            case 24:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Clone] = 1;
            break;
            case 25:
            ShowAchievement(AchievementType.UnlockUpgrade, 0);
            persistent.UpgradeTypeAvailable[(int)AbilityType.Bubble] = 1;
            break;
                        
        }
    }
}
