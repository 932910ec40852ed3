/*
 * Controls the player ship: it reads input to move, aim and fire, runs a level state machine for
 * teleporting in and out, and routes level completion to the next scene. Update is the per-frame
 * entry point. It calls UpdateShip for movement, rotation, the teleport animations, map cell
 * tracking, the velocity cap and the scale pulse, then applies queued bonuses, the health and ammo
 * side effects, the switch buttons and finally UpdateFire. ChangeToLevelState turns the visual
 * effect components on and off for each state. The frame loop moves Entering to Normal and Exiting
 * to Gone, and Gone calls GotoNextLevel. Most game data lives in the PlayerManager, LevelManager
 * and AmmoManager singletons. The two event handlers are subscribed in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Cleared when a shot is taken. UpdateFire sets it again once PlayerManager.ammoReloadTime
    /// counts down to zero, and a fire rate change event also sets it.
    /// </summary>
    private bool canFire = true;
    /// <summary>
    /// Visibility of the left turret indicator. At Single fire rate it is flipped together with
    /// showRight on every shot, so the two indicators take turns.
    /// </summary>
    private bool showLeft = true;
    /// <summary>
    /// Only its PlayerHelperScript is used. It supplies the prefabs for the bombs, shield, tracer,
    /// burning ship and ammo chest.
    /// </summary>
    public GameObject PlayerHelperPrefab;

    [Header("Turret Settings")]
    public Renderer leftTurret;
    public Renderer rightTurret;    
    public Renderer leftInidicator;
    public Renderer rightIndicator;
    /// <summary>
    /// Each animator gets the "Fired" trigger (hashed once in Start) when its turret fires.
    /// </summary>
    public Animator LeftMuzzleBlast;
    public Animator RightMuzzleBlast;
    /// <summary>
    /// Hidden in Start unless the run allows a familiar. A FamiliarShooter bonus shows it again,
    /// and the Exiting state hides it.
    /// </summary>
    public GameObject Familiar;

    [Header("Ammo Settings")]
    public int DefaultMaxAmmoCount;
    public int DefaultMaxBombCount;
    public int DefaultBombCount;
    public FireRate DefaultFireRate;
    public FireClass DefaultFireType;
    public FireType DefaultFireClass;
    /// <summary>
    /// Base per-axis speed limit. CapVelocity adds the current SpeedMultiplier to it.
    /// </summary>
    public float MaxVelocity;

    [Header("Misc Settings")]
    public int UpgradeSlots;
    /// <summary>
    /// Base force scale for movement, turret kickback and the recoil from ramming an enemy.
    /// </summary>
    public float speed;
    public Transform ReticleTransform;
    /// <summary>
    /// Hidden in Start and while Exiting, and shown when the state becomes Normal.
    /// </summary>
    public GameObject ghostEffect;
    public GameObject EngineFlame;
    public AbilityType Ability;
    
    [Header("Selector Stats")]
    public int HealthStat;
    public int SpeedStat;
    public int AmmoStat;
    public int BombStat;
     
    [HideInInspector]
    public float StunLength;
    
    [HideInInspector]
    public float RadiateLength;
    
    [HideInInspector]
    public PlayerLevelState levelState;

    private GameObject reticleObject;
    private bool fireLeft;
    private Rigidbody2D rigidBody;
    private PlayerHelperScript helperScript;
    private PlayerHealthScript healthScript;
    /// <summary>
    /// The five effect components below are switched on and off as a group by ChangeToLevelState,
    /// so that each state shows its own effect.
    /// </summary>
    private _2dxFX_DestroyedFX destroyScript;
    private _2dxFX_BlackHole blackholeScript;
    private _2dxFX_Teleportation teleportScript;
    private _2dxFX_PlasmaShield invisiblityScript;
    private _2dxFX_Lightning StunnedScript;
    /// <summary>
    /// Target level index. ChangeToLevelState stores it when Exiting, OnCellChanged sets it to 11,
    /// and GotoNextLevel reads it to choose the next scene.
    /// </summary>
    private int nextLevel = 0;
    private string nextScene = string.Empty;
    /// <summary>
    /// Point the ship slides toward while Exiting. It is either an unlocked door or the ship's own
    /// position.
    /// </summary>
    private Vector3 exitLocation;   
    private bool showRight; 
    /// <summary>
    /// Last map cell the ship was in, compared each frame to detect a move into another cell.
    /// </summary>
    private Vector2 currentLocation;
    /// <summary>
    /// The four hit flags are set by BarrierCollision from the contact normals and cleared by any
    /// collision exit. Each one blocks movement force toward its side and is used for crush
    /// detection.
    /// </summary>
    private bool hitLeft = false;
    private bool hitRight = false;
    private bool hitTop = false;
    private bool hitBottom = false;
    /// <summary>
    /// Rises by one per barrier contact for each axis that is pinched from both sides, and falls by
    /// one per UpdateShip. The ship is crushed once it reaches 15.
    /// </summary>
    private float crushDamageCounter = 0.0f;
    private GameObject burningEffect;
    private CameraFilterPack_Vision_Aura stunEffect;
    private int anim_Fired;
    private GUIStyle localGuiStyle;
    private CameraScript cs;
    private GameObject shield;
    private AudioSource engineAudio;
    /// <summary>
    /// Fire rate seen at the last UpdateFireIndicators call, used to spot a change.
    /// </summary>
    private FireRate prevFireRate;
    /// <summary>
    /// FIFO queue of bonuses from the BonusChanged event. CreateBonusChanged applies one entry per
    /// Update.
    /// </summary>
    private List<LevelBonus> bonusToGive = new List<LevelBonus>();
    private bool droppedAmmo = false;
    /// <summary>
    /// -1 means the ship has ammo. Otherwise it holds the Time.time at which the ammo ran out,
    /// which starts the 5 second wait before an ammo chest drops.
    /// </summary>
    private double noAmmoDropTime = -1;    
    /// <summary>
    /// Seconds of unpaused play since the ship started, because Update returns early while the time
    /// scale is below 1. Drives the entry delay and the level 0 timeline.
    /// </summary>
    private double age = 0;
    /// <summary>
    /// These three flags make each level 0 timed event happen at most once.
    /// </summary>
    private bool triggeredLevel0CoreDrop = false;
    private bool triggeredLevel0Pickup = false;
    private bool playCoreWarning = false;
    /// <summary>
    /// XScale and YScale swing between 0.98 and 1.02 (1 ± the 0.02 offsets) at 0.001 per hundredth
    /// of a second, giving the ship a pulsing size.
    /// </summary>
    private float XScale = 1.0f;
    private float YScale = 1.0f;
    private float XScaleDelta = 0.004f;
    private float YScaleDelta = 0.004f;
    private float YScaleOffset = 0.02f;
    private float XScaleOffset = 0.02f;
    private float ScaleDelta = 0.001f;
    /// <summary>
    /// Set to CurrentLevel when the Entering state begins.
    /// </summary>
    private int realLevel;
    /// <summary>
    /// Guards so that the level-complete and run-complete stats are sent at most once for this
    /// ship.
    /// </summary>
    private bool sentLevelEvent = false;
    private bool sentGameEndEvent = false;
    private bool calledGotoNextLevel = false;

    #region unity calls

    /// <summary>
    /// Removes the two handlers added in Start, so that the EventManager instance no longer holds
    /// delegates to this destroyed component.
    /// </summary>
    public void OnDestroy()
    {
        EventManager.Instance.BonusChanged -= Instance_BonusChanged;
        EventManager.Instance.PlayerFireRateChanged -= Instance_PlayerFireRateChanged;
    }

    public void Awake()
    {        
        // Done in Awake so that AmmoManager and PlayerManager have the helper before any Start
        // method runs.
        helperScript = PlayerHelperPrefab.GetComponent<PlayerHelperScript>();
        AmmoManager.Instance.helperScript = helperScript;
        PlayerManager.Instance.helperScript = helperScript;         
    }

    public void Start()
    {
        // The familiar stays hidden unless the run permits it; a FamiliarShooter bonus can still
        // enable it later.
        if (!PlayerManager.Instance.CanHaveFamiliar)
            Familiar.SetActive(false);

        // GameObject.Find needs an object named exactly "EngineAudioSource" in the scene.
        // UpdateMovement changes the volume of its AudioSource.
        engineAudio = GameObject.Find("EngineAudioSource").GetComponent<AudioSource>();
        EventManager.Instance.BonusChanged += new EventHandler<LevelBonusEventArgs>(Instance_BonusChanged);
        localGuiStyle = new GUIStyle();
        localGuiStyle.fontSize = 14;
        localGuiStyle.font = PlayerManager.Instance.myFont;
        localGuiStyle.normal.textColor = PlayerManager.Instance.PrimaryFontColor;
        localGuiStyle.alignment = TextAnchor.UpperLeft;

        cs = GameObject.Find("Main Camera").GetComponent<CameraScript>();
        // Hashed once so that the muzzle animators need no string lookup on each shot.
        anim_Fired = Animator.StringToHash("Fired");
        stunEffect = GameObject.Find("Main Camera").GetComponent<CameraFilterPack_Vision_Aura>();
        reticleObject = GameObject.Find("Reticle");
        // The aim reticle is kept only for controller input. UpdateShip moves it only while the
        // object exists and is not null.
        if (PlayerManager.Instance.persistent.inputType != InputType.Controller && reticleObject != null)
            reticleObject.SetActive(false);

        // A reload time of zero, with canFire set, lets the first shot of the level fire at once.
        PlayerManager.Instance.ammoReloadTime = 0;
        canFire = true;
        rigidBody = GetComponent<Rigidbody2D>();
        // Both indicators start hidden until UpdateFireIndicators sets them from the fire rate.
        leftInidicator.gameObject.SetActive(false);
        rightIndicator.gameObject.SetActive(false);

        healthScript = GetComponent<PlayerHealthScript>();
        destroyScript = GetComponent<_2dxFX_DestroyedFX>();
        blackholeScript = GetComponent<_2dxFX_BlackHole>();
        teleportScript = GetComponent<_2dxFX_Teleportation>();
        invisiblityScript = GetComponent<_2dxFX_PlasmaShield>();
        StunnedScript = gameObject.GetComponent<_2dxFX_Lightning>();        

        ghostEffect.gameObject.SetActive(false);
        EngineFlame.SetActive(false);

        // Starts in the teleport-in look. Teleportation at 1.0 is counted down to 0 during
        // Entering, and only then does the ship become Normal.
        destroyScript.enabled = false;
        blackholeScript.enabled = false;
        
        if (invisiblityScript)
            invisiblityScript.enabled = false;
        
        StunnedScript.enabled = false;
        
        teleportScript.enabled = true;
        teleportScript.Teleportation = 1.0f;
        
        TracerManager.TracerPrefab = helperScript.TracerPrefab;
        EventManager.Instance.PlayerFireRateChanged += new EventHandler<EventArgs>(Instance_PlayerFireRateChanged);        
        // The burning overlay copies the ship's sprite and is parented to the ship so it moves
        // with it. Update shows it when health falls below 65%.
        burningEffect = (GameObject)Instantiate(helperScript.BurningShipPrefab, gameObject.transform.position, gameObject.transform.rotation);
        burningEffect.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        burningEffect.transform.parent = gameObject.transform;
        burningEffect.SetActive(false);


        // A shield is created only when the run allows one; it stays inactive until alternate fire
        // with the Shield type.
        if (PlayerManager.Instance.CanHaveShield && shield == null)
        {
            shield = (GameObject)Instantiate(helperScript.ShieldPrefab, gameObject.transform.position, gameObject.transform.rotation);
            shield.transform.parent = gameObject.transform;
            shield.SetActive(false);
        }
    }

    /// <summary>
    /// Only queues the bonus. It is applied in the next Update through CreateBonusChanged.
    /// </summary>
    void Instance_BonusChanged(object sender, LevelBonusEventArgs e)
    {
        bonusToGive.Add(e.Bonus);            
    }

    /// <summary>
    /// Applies the oldest queued bonus, at most one per call. With an empty queue it does nothing.
    /// </summary>
    void CreateBonusChanged()
    {
        if (bonusToGive.Count == 0)
            return;

        switch (bonusToGive[0])
        {
            case LevelBonus.PlayerShield:
                {
                    // Assigns a new inactive shield instance to the shield field, whether or not
                    // one already exists.
                    shield = (GameObject)Instantiate(helperScript.ShieldPrefab, gameObject.transform.position, gameObject.transform.rotation);
                    shield.transform.parent = gameObject.transform;
                    shield.SetActive(false);
                    break;
                }

            case LevelBonus.FamiliarShooter:
                {
                    Familiar.SetActive(true);                    
                    break;
                }

        }

        // The entry is removed after the switch, so bonus types without a case are taken off the
        // queue with no effect.
        bonusToGive.RemoveAt(0);
    }

    /// <summary>
    /// Taking damage ends invisibility by returning the ship to Normal.
    /// </summary>
    public void WasDamaged()
    {
        if (levelState == PlayerLevelState.NormalInvisible)
            ChangeToLevelState(PlayerLevelState.Normal);
    }
     
    void SaveLevelState()
    {
    }

    /// <summary>
    /// Runs when the ship reaches Gone, or when it enters a 'D' map cell. It saves progress,
    /// records stats, and picks the scene from nextLevel: 999 goes to the arena, 1 goes to the
    /// current or end cutscene, 2 to 9 give 100 experience, 10 checks the time unlock, and higher
    /// values go through the secret-level and 701 to 799 cases. Anything else ends the run.
    /// </summary>
    void GotoNextLevel()
    {
        nextScene = PlayerManager.Instance.SceneName;

        // Only levels from 1 onward count toward levelsCompleted.
        if (PlayerManager.Instance.CurrentLevel >= 1)
            PlayerManager.Instance.levelsCompleted++;

        PlayerManager.Instance.Save();

        if (!sentLevelEvent)
        {
            sentLevelEvent = true;
            StatsManager.Instance.SendLevelCompleteEvent();
        }

        //arena is special cased 999 is it's destination
        if (nextLevel == 999)
        {
            LevelManager.Instance.ClearEnemies();
            PlayerManager.Instance.SceneName = "Arena";
            PlayerManager.Instance.Mode = GameMode.Arena;
            DebugHelper.StartLevel = 1;
            PlayerManager.Instance.Initialize(true);
            LevelManager.Instance.FadeBehavior.GotoScene(false, "Arena");
            return;
        }

        // The time spent in the level, end minus start, is added to the run's TimeSoFar before the
        // level is reset.
        LevelManager.Instance.CurrentStats.EndTime = Time.time;
        PlayerManager.Instance.TimeSoFar += LevelManager.Instance.CurrentStats.EndTime - LevelManager.Instance.CurrentStats.StartTime;

        SaveLevelState();
        // The upgrade below depends on killing every enemy created in the level. The value is
        // computed before ResetForLevel is called.
        bool killedAll = (LevelManager.Instance.CurrentStats.EnemiesKilled == LevelManager.Instance.CurrentStats.EnemiesCreated);           
        
        PlayerManager.Instance.ResetForLevel(nextLevel);
       
        if (PlayerManager.Instance.CurrentLevel > 1 && PlayerManager.Instance.Mode == GameMode.Normal)
            PlayerManager.Instance.CanHaveUpgrade = PlayerManager.Instance.CanHaveUpgrade = killedAll;
        else
            PlayerManager.Instance.CanHaveUpgrade = false;

        // Levels 4, 7 and 10 each give 10 experience and set the matching persistent door flag.
        if (PlayerManager.Instance.CurrentLevel == 4)
        {
            StatsManager.Instance.IncrementStat(StatType.Experience, 10);
            PlayerManager.Instance.persistent.Has1To4Door = true;
        }
        else if (PlayerManager.Instance.CurrentLevel == 7)
        {
            StatsManager.Instance.IncrementStat(StatType.Experience, 10);
            PlayerManager.Instance.persistent.Has4To7Door = true;
        }
        else if (PlayerManager.Instance.CurrentLevel == 10)
        {
            StatsManager.Instance.IncrementStat(StatType.Experience, 10);
            PlayerManager.Instance.persistent.Has7to10Door = true;
        }

        // Finishing a level past 1 in Normal mode with no kills unlocks ship index 4, once.
        if (LevelManager.Instance.CurrentStats.EnemiesKilled == 0 && PlayerManager.Instance.CurrentLevel > 1 && PlayerManager.Instance.Mode == GameMode.Normal && !PlayerManager.Instance.persistent.UnlockedShip[4])
        {            
            PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockShip, 4);
            PlayerManager.Instance.persistent.UnlockedShip[4] = true;
            PlayerManager.Instance.persistent.HasUpgrades = true;
        }
        
        if (nextLevel == 1)
        {
            // When EndGameOnCorePickup is set, SceneName becomes "CutScene3", and the next line
            // then copies that into nextScene.
            if (PlayerManager.Instance.EndGameOnCorePickup)
            {
                nextScene = "CutScene3";
                PlayerManager.Instance.SceneName = "CutScene3";
            }
            nextScene = PlayerManager.Instance.SceneName;
            LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
        }
        else if (nextLevel < 10)
        {
            StatsManager.Instance.IncrementStat(StatType.Experience, 100);
            
            // In the Beta stage with ComputeStates[1] equal to 3, the run moves to Gamma and is
            // reset for level 11 instead of nextLevel.
            if (PlayerManager.Instance.Stage == GameStage.Beta && PlayerManager.Instance.ComputeStates[1] == 3)
            {
                PlayerManager.Instance.Stage = GameStage.Gamma;
                nextLevel = 11;
                PlayerManager.Instance.ResetForLevel(nextLevel);
            }
            
            LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
        }
        else
        {
            if (nextLevel == 10)
            {
                // Reaching level 10 within 360 seconds of run time unlocks ship index 1, once.
                if (PlayerManager.Instance.TimeSoFar <= 360 && !PlayerManager.Instance.persistent.UnlockedShip[1])
                {
                    PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockShip, 1);
                    PlayerManager.Instance.persistent.UnlockedShip[1] = true;
                    PlayerManager.Instance.persistent.HasUpgrades = true;
                }
                LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
            }
            else if (nextLevel > 10 && PlayerManager.Instance.GoingToSecretLevel)
            {
                LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
            }
            else if (nextLevel > 700 && nextLevel < 800)
            {
                if (nextLevel == 708)
                    LevelManager.Instance.FadeBehavior.GotoScene(true, "Title");
                else
                    LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
            }
            else
            {
                // The run-end experience, escapes, run counters and total time are recorded only
                // once, even if this branch runs again.
                if (!sentGameEndEvent)
                {
                    sentGameEndEvent = true;
                    StatsManager.Instance.IncrementStat(StatType.Experience, 1000);
                    StatsManager.Instance.IncrementStat(StatType.Escapes, 1);
                    if (LevelManager.Instance.usedShortcut)
                        PlayerManager.Instance.persistent.RunsCompletedWithShortcut++;
                    else
                        PlayerManager.Instance.persistent.RunsCompleted++;
                    StatsManager.Instance.SendRunComplete();
                    PlayerManager.Instance.persistent.TotalTime += PlayerManager.Instance.TimeSoFar;
                } 
                PlayerManager.Instance.persistent.AllowAllChampionsToggle = true;
                PlayerManager.Instance.persistent.GameCompletion = 100;
                
                // A BestTime of 0 counts as unset, so the first completed run always records its
                // time.
                if (PlayerManager.Instance.persistent.BestTime == 0 || PlayerManager.Instance.TimeSoFar < PlayerManager.Instance.persistent.BestTime)
                    PlayerManager.Instance.persistent.BestTime = PlayerManager.Instance.TimeSoFar;
                   
                if (!PlayerManager.Instance.persistent.UnlockedShip[3])
                {
                    PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockShip, 3);
                    PlayerManager.Instance.persistent.UnlockedShip[3] = true;
                    PlayerManager.Instance.persistent.HasUpgrades = true;
                }

                // The cutscene depends on the stage. For any stage not listed, nextScene keeps
                // PlayerManager.SceneName.
                switch (PlayerManager.Instance.Stage)
                {
                    case GameStage.Alpha:
                        PlayerManager.Instance.SceneName = nextScene = "CutScene3";
                        break;
                    case GameStage.Beta:
                        PlayerManager.Instance.SceneName = nextScene = "CutScene3b";
                        break;
                    case GameStage.Gamma:
                        PlayerManager.Instance.SceneName = nextScene = "CutScene3c";
                        break;
                }                  

                LevelManager.Instance.FadeBehavior.GotoScene(true, nextScene);
            }
        }
    }

    /// <summary>
    /// Switches the ship to state pls and sets up the effects, sounds and flags for that state. A
    /// request for the current state does nothing. A request for Exiting from any state other than
    /// Normal is first turned into Normal, with sendStat set. After levelState is stored, the
    /// method calls itself with Exiting and the same metaLevel. Example: from NormalSpeed, it first
    /// removes the +3 speed multiplier, plays GoNormal and stores Normal, and the recursive call
    /// then runs the Exiting case.
    /// </summary>
    public void ChangeToLevelState(PlayerLevelState pls, int metaLevel = -1)
    {
        if (pls == levelState)
            return;

        AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
        // Cancels any pending ReturnToNormal from a stun, so that the timer cannot pull the ship
        // out of the state being entered now.
        CancelInvoke("ReturnToNormal");

        //we are leaving teleport and entering normal so send stat
        bool sendStat = false;
        if (pls == PlayerLevelState.Exiting)
        {
            if(levelState != PlayerLevelState.Normal)
            {
                sendStat = true;
                pls = PlayerLevelState.Normal;
            }           
        }
        
        switch (pls)
        {
            case PlayerLevelState.Entering:
                XBoxManager.Instance.Vibrate(VibrationStrength.Teleport);
                if (PlayerManager.Instance.CurrentLevel == 0)
                    LevelManager.Instance.AddInfo("Entering Hyperion Six station", InfoType.General);
                else
                    LevelManager.Instance.AddInfo("Entering level " + PlayerManager.Instance.CurrentLevel, InfoType.General);
                    
                realLevel = PlayerManager.Instance.CurrentLevel;

                aci.AlterPitch = false;
                aci.Origin = gameObject.transform.position;
                aci.SoundEffect = SoundEffects.TeleportIn;
                aci.Category = AudioClipCategory.Interaction;
                AudioManager.Instance.PlayClip(aci);

                destroyScript.enabled = false;
                blackholeScript.enabled = false;
                if (invisiblityScript != null)
                    invisiblityScript.enabled = false;
                StunnedScript.enabled = false;
                stunEffect.enabled = false;
                teleportScript.enabled = true;
                teleportScript.Teleportation = 1.0f;
                EngineFlame.SetActive(false);
                break;           

            case PlayerLevelState.Normal:
                PlayerManager.Instance.EnemiesCanMove = true;
                cs.Show_Hud();
                // Leaving NormalSpeed removes the 3 that the NormalSpeed case added to
                // SpeedMultiplier. The GoNormal sound plays only when this Normal step is on the
                // way to Exiting.
                if (levelState == PlayerLevelState.NormalInvisible || levelState == PlayerLevelState.NormalSpeed)
                {
                    if(levelState == PlayerLevelState.NormalSpeed)
                        PlayerManager.Instance.SpeedMultiplier -= 3;

                    if (sendStat)
                    {
                        aci.AlterPitch = false;
                        aci.Origin = gameObject.transform.position;
                        aci.SoundEffect = SoundEffects.GoNormal;
                        aci.Category = AudioClipCategory.Ambient;
                        AudioManager.Instance.PlayClip(aci);
                    }
                }

                blackholeScript.enabled = false;
                teleportScript.enabled = false;
                if(invisiblityScript != null)
                    invisiblityScript.enabled = false;
                StunnedScript.enabled = false;
                stunEffect.enabled = false;
                destroyScript.enabled = true;
                EngineFlame.SetActive(true);
                ghostEffect.gameObject.SetActive(true);
                break;

            case PlayerLevelState.Stunned:
                aci.AlterPitch = false;
                aci.Origin = gameObject.transform.position;
                aci.SoundEffect = SoundEffects.PlayerStun;
                aci.Category = AudioClipCategory.Ambient;
                AudioManager.Instance.PlayClip(aci);
                blackholeScript.enabled = false;
                teleportScript.enabled = false;
                if (invisiblityScript != null)
                    invisiblityScript.enabled = false;
                destroyScript.enabled = false;
                StunnedScript.enabled = true;
                
                stunEffect.enabled = true;
                // Static strength of the stun camera effect. Update lowers it by 0.05 per second
                // while stunned, so it falls from 0.2 to zero in 4 seconds.
                CameraFilterPack_Vision_Aura.ChangeValue = 0.2f;
                // Schedules the return to Normal after StunLength seconds. The next state change
                // cancels it through the CancelInvoke above.
                Invoke("ReturnToNormal", StunLength);
                break;
                
            case PlayerLevelState.NormalInvisible:
                aci.AlterPitch = false;
                aci.Origin = gameObject.transform.position;
                aci.SoundEffect = SoundEffects.GoInvisible;
                aci.Category = AudioClipCategory.Ambient;
                AudioManager.Instance.PlayClip(aci);
                destroyScript.enabled = false;
                blackholeScript.enabled = false;
                teleportScript.enabled = false;
                StunnedScript.enabled = false;
                stunEffect.enabled = false;
                if (invisiblityScript != null)
                    invisiblityScript.enabled = true;
                break;

            case PlayerLevelState.NormalSpeed:
                aci.AlterPitch = false;
                aci.Origin = gameObject.transform.position;
                aci.SoundEffect = SoundEffects.ShieldActive;
                aci.Category = AudioClipCategory.Ambient;
                AudioManager.Instance.PlayClip(aci);
                destroyScript.enabled = false;                
                blackholeScript.enabled = false;
                if (invisiblityScript != null)
                    invisiblityScript.enabled = false;
                teleportScript.enabled = false;
                StunnedScript.enabled = false;
                stunEffect.enabled = false;
                // Matched by the -3 in the Normal case when NormalSpeed ends.
                PlayerManager.Instance.SpeedMultiplier += 3;
                break;

            case PlayerLevelState.Exiting:
                PlayerManager.Instance.EnemiesCanMove = false;
                cs.Hide_Hud();
                aci.AlterPitch = false;
                aci.Origin = gameObject.transform.position;
                aci.SoundEffect = SoundEffects.TelePortOut;
                aci.Category = AudioClipCategory.Ambient;
                AudioManager.Instance.PlayClip(aci);
                // metaLevel defaults to -1 when no level is given. The door search below and
                // GotoNextLevel use this value.
                nextLevel = metaLevel;
                destroyScript.enabled = false;
                teleportScript.enabled = false;
                if (invisiblityScript != null)
                    invisiblityScript.enabled = false;
                StunnedScript.enabled = false;
                stunEffect.enabled = false;
                blackholeScript.enabled = true;
                blackholeScript.Distortion = 0.0f;
                blackholeScript._Hole = 0.0f;
                EngineFlame.SetActive(false);
                burningEffect.SetActive(false);
                leftInidicator.gameObject.SetActive(false);
                rightIndicator.gameObject.SetActive(false);
                ghostEffect.gameObject.SetActive(false);
                Familiar.SetActive(false);
                engineAudio.volume = 0;


                GameObject go = null;

                // Chooses the door to fly into by the jump size: one level ahead uses the plain
                // door, ten ahead uses the black door, and anything else tries the green, purple
                // and yellow doors in that order. The plain door is the last fallback.
                if (nextLevel == PlayerManager.Instance.CurrentLevel + 1)
                    go = GameObject.Find("DoorUnlocked(Clone)");
                else if (nextLevel == PlayerManager.Instance.CurrentLevel + 10)
                    go = GameObject.Find("BlackDoorUnlocked(Clone)");
                else
                {
                    go = GameObject.Find("GreenDoorUnlocked(Clone)");
                    if (go == null)
                        go = GameObject.Find("PurpleDoorUnlocked(Clone)");
                    if (go == null)
                        go = GameObject.Find("YellowDoorUnlocked(Clone)");
                }


                if (go == null)
                    go = GameObject.Find("DoorUnlocked(Clone)");
            
                if (reticleObject)
                    reticleObject.SetActive(false);

                // In the end-game core pickup case the ship collapses where it stands instead of
                // flying to a door.
                if (PlayerManager.Instance.EndGameOnCorePickup)
                    exitLocation = this.transform.position;
                else
                    exitLocation = go.transform.position;
                break;

            // Gone hands off to GotoNextLevel, which saves progress and starts the scene change.
            case PlayerLevelState.Gone:
                GotoNextLevel();
                break;
        }

        // Stored after the switch, so the cases above still compare against the previous state.
        levelState = pls;
        if (sendStat)
        {
            ChangeToLevelState(PlayerLevelState.Exiting, metaLevel);
        }
    }

    /// <summary>
    /// Pushes the rigidbody by the move stick. The force on each axis is speed × SpeedMultiplier ×
    /// input × deltaTime × 100, and a side the ship is pressed against takes no push toward it. The
    /// engine volume rises or falls by 0.01 per frame within limits scaled by the sound settings.
    /// With effect volume 1 and master volume 0.5, it stays between 0.05 and 0.3.
    /// </summary>
    void UpdateMovement()
    {
        Vector2 moveInput = InputManager.Current.StickValue(InputManager.StickType.MoveDirection);        
        float adjustedSpeed = speed * PlayerManager.Instance.SpeedMultiplier;
        float minVolume = 0.1f * PlayerManager.Instance.persistent.SoundEffectVolume * PlayerManager.Instance.persistent.MasterVolume;
        float maxVolume = 0.6f * PlayerManager.Instance.persistent.SoundEffectVolume * PlayerManager.Instance.persistent.MasterVolume; ;
        
        if (moveInput != Vector2.zero)
        {
            engineAudio.volume += 0.01f;
            if (engineAudio.volume > maxVolume)
                engineAudio.volume = maxVolume;
        }
        else
        {
            engineAudio.volume -= 0.01f;
            if (engineAudio.volume < minVolume)
                engineAudio.volume = minVolume;
        }

        // Each direction is checked on its own, so the ship can slide along a barrier while the
        // push into it is blocked.
        if (!hitTop && moveInput.y > 0)
            rigidBody.AddForce(Vector3.up * adjustedSpeed * moveInput.y * Time.deltaTime * 100);            

        if (!hitBottom && moveInput.y < 0)            
            rigidBody.AddForce(Vector3.up * adjustedSpeed * moveInput.y * Time.deltaTime * 100);            
        
        if (!hitRight && moveInput.x > 0)            
            rigidBody.AddForce(Vector3.right * adjustedSpeed * moveInput.x * Time.deltaTime * 100);            
        
        if (!hitLeft && moveInput.x < 0)            
            rigidBody.AddForce(Vector3.right * adjustedSpeed * moveInput.x * Time.deltaTime * 100);            

        // Mouse and keyboard without aim get tighter control. Velocity is scaled by 0.82 each
        // frame with no input, and a push at twice the move force is added whenever the input
        // opposes the current velocity on an axis.
        if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
        {
            if (moveInput == Vector2.zero)
                rigidBody.velocity *= 0.82f;

            if (rigidBody.velocity.x > 0 && moveInput.x < 0)
                rigidBody.AddForce(-Vector3.right * adjustedSpeed * 2.0f * Time.deltaTime * 100);
            else if (rigidBody.velocity.x < 0 && moveInput.x > 0)
                rigidBody.AddForce(Vector3.right * adjustedSpeed * 2.0f * Time.deltaTime * 100);

            if (rigidBody.velocity.y > 0 && moveInput.y < 0)
                rigidBody.AddForce(-Vector3.up * adjustedSpeed * 2.0f * Time.deltaTime * 100);
            else if (rigidBody.velocity.y < 0 && moveInput.y > 0)
                rigidBody.AddForce(Vector3.up * adjustedSpeed * 2.0f * Time.deltaTime * 100);
        }
    }

    /// <summary>
    /// Sets the delay before the next shot from the fire rate, scaled by PlayerReloadMultiplier.
    /// With a multiplier of 1, Single and Double wait 0.2 s, SemiSingle 0.2 / 1.5 ≈ 0.133 s,
    /// SemiDouble 0.1 s and Full 0.08 s.
    /// </summary>
    void SetReloadTime()
    {
        switch (PlayerManager.Instance.GetCurrentFireRate())
        {
            case FireRate.Single: PlayerManager.Instance.ammoReloadTime = 0.20 * PlayerManager.Instance.PlayerReloadMultiplier; break;
            case FireRate.Double:  PlayerManager.Instance.ammoReloadTime = 0.20 * PlayerManager.Instance.PlayerReloadMultiplier; break;
            case FireRate.SemiSingle: PlayerManager.Instance.ammoReloadTime = 0.20 / 1.5 * PlayerManager.Instance.PlayerReloadMultiplier; break;
            case FireRate.SemiDouble: PlayerManager.Instance.ammoReloadTime = 0.1* PlayerManager.Instance.PlayerReloadMultiplier; break;
            case FireRate.Full: PlayerManager.Instance.ammoReloadTime = 0.08* PlayerManager.Instance.PlayerReloadMultiplier; break;            
        }
    }

    /// <summary>
    /// A fire rate change clears the reload wait and makes the next Single shot come from the left
    /// turret, because fireLeft is flipped before use.
    /// </summary>
    void Instance_PlayerFireRateChanged(object sender, EventArgs e)
    {
        PlayerManager.Instance.ammoReloadTime = 0.0;
        canFire = true;
        fireLeft = false;

        switch (PlayerManager.Instance.GetCurrentFireRate())
        {
            case FireRate.Single:
                {
                    showLeft = true;
                    showRight = false;                   
                    break;
                }

            case FireRate.Double:
            case FireRate.SemiSingle:
            case FireRate.SemiDouble:                        
            case FireRate.Full:
                {
                    showLeft = true;
                    showRight = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Sets the two turret indicators from the fire rate. When the rate changes, Single resets to
    /// left only and any other rate shows both. Rates other than Single force both on every frame,
    /// while Single keeps the alternation that UpdateFire applies.
    /// </summary>
    void UpdateFireIndicators()
    {
        if (prevFireRate != PlayerManager.Instance.GetCurrentFireRate())
        {
            prevFireRate = PlayerManager.Instance.GetCurrentFireRate();
            if (PlayerManager.Instance.GetCurrentFireRate() != FireRate.Single)
            {
                showLeft = true;
                showRight = true;                        
            }
            else
            {
                showLeft = true;
                showRight = false;
            }
        }

        if (PlayerManager.Instance.GetCurrentFireRate() != FireRate.Single)
        {
            showLeft = true;
            showRight = true;
        }
        
        rightIndicator.gameObject.SetActive(showRight);
        leftInidicator.gameObject.SetActive(showLeft);
    }

    /// <summary>
    /// Handles one frame of firing. It updates the indicators, handles alternate fire, blocks
    /// firing with no ammo, counts down the reload, picks which turrets fire for the fire rate,
    /// then spawns the shots. It spends ammo, applies kickback, and plays the effects and the
    /// sound.
    /// </summary>
    void UpdateFire()
    {
        UpdateFireIndicators();

        bool fire = false, fireLeftTurret = false, fireRightTurret = false;

        bool canFireKey = false;
        bool stopFireKey = false;
        bool canAltFireKey = false;
        bool stopAltFireKey = false;
        
        canFireKey = InputManager.Current.IsButtonDown(InputManager.ButtonType.Fire) || InputManager.Current.IsButtonHeld(InputManager.ButtonType.Fire);
        stopFireKey = InputManager.Current.IsButtonUp(InputManager.ButtonType.Fire);
        
        canAltFireKey = InputManager.Current.IsButtonDown(InputManager.ButtonType.AlternateFire);
        stopAltFireKey = InputManager.Current.IsButtonUp(InputManager.ButtonType.AlternateFire) ;

        // The shield is shown only while alternate fire is held: it appears on press in the Shield
        // case and is hidden when the button is released.
        if (stopAltFireKey)
        {
            if(shield && shield.activeSelf)
                shield.SetActive(false);
        }

        if (canAltFireKey)
        {
            // Each alternate fire press costs one bomb whatever the type, Shield included. Nothing
            // happens at zero bombs. The count is not reduced with debug infinite bullets.
            if (PlayerManager.Instance.BombCount > 0)
            {
                if (!DebugHelper.InfiniteBullets)
                    PlayerManager.Instance.BombCount--;
                
                XBoxManager.Instance.Vibrate(VibrationStrength.AltFire);
                switch (PlayerManager.Instance.AlternateFire)
                {
                    case AlternateFireRate.Bomb:                        
                        AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
                        aci.AlterPitch = false;
                        aci.Origin = gameObject.transform.position;
                        aci.SoundEffect = SoundEffects.DropBomb;
                        aci.Category = AudioClipCategory.GunShot;
                        AudioManager.Instance.PlayClip(aci);
                        // Int Random.Range excludes its upper bound, so the bomb gets a
                        // whole-degree z rotation from -180 to 179.
                        Instantiate(helperScript.BombPrefab, gameObject.transform.position, Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(-180,180))); break;
                    case AlternateFireRate.ProximityBomb:
                        AudioClipInfo aci2 = AudioManager.Instance.GetClipInfo();
                        aci2.AlterPitch = false;
                        aci2.Origin = gameObject.transform.position;
                        aci2.SoundEffect = SoundEffects.DropBomb;
                        aci2.Category = AudioClipCategory.GunShot;
                        AudioManager.Instance.PlayClip(aci2);
                        Instantiate(helperScript.ProximityBombPrefab, gameObject.transform.position, Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(-180, 180))); break;
                    case AlternateFireRate.Missile:
                        AudioClipInfo aci3 = AudioManager.Instance.GetClipInfo();
                        aci3.AlterPitch = false;
                        aci3.Origin = gameObject.transform.position;
                        aci3.SoundEffect = SoundEffects.FireMissile;
                        aci3.Category = AudioClipCategory.GunShot;
                        AudioManager.Instance.PlayClip(aci3);
                        Instantiate(helperScript.MissilePrefab, gameObject.transform.position, gameObject.transform.rotation); break;
                    case AlternateFireRate.Clone:
                        AudioClipInfo aci4 = AudioManager.Instance.GetClipInfo();
                        aci4.AlterPitch = false;
                        aci4.Origin = gameObject.transform.position;
                        aci4.SoundEffect = SoundEffects.DropBomb;
                        aci4.Category = AudioClipCategory.GunShot;
                        AudioManager.Instance.PlayClip(aci4);
                        Instantiate(helperScript.ClonePrefab, gameObject.transform.position, Quaternion.identity);
                        EventManager.Instance.FireEvent(GameEvent.ClonePlaced); break;
                    case AlternateFireRate.Bubble:
                        AudioClipInfo aci5 = AudioManager.Instance.GetClipInfo();
                        aci5.AlterPitch = false;
                        aci5.Origin = gameObject.transform.position;
                        aci5.SoundEffect = SoundEffects.BubbleShot;
                        aci5.Category = AudioClipCategory.GunShot;
                        aci5.VolumeAdjust = 1.5f;
                        AudioManager.Instance.PlayClip(aci5);
                        Instantiate(helperScript.BubblePrefab, gameObject.transform.position, gameObject.transform.rotation);
                        break;                        
                    case AlternateFireRate.Shield:
                        shield.SetActive(true);
                        break;
                        
                }
            }
        }

        // With no ammo, a held fire button plays the CantFire sound every frame. The method
        // returns before the reload countdown.
        if (PlayerManager.Instance.GetCurrentAmmoCount() <= 0 && canFireKey)
        {
            AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
            aci.AlterPitch = false;
            aci.Origin = gameObject.transform.position;
            aci.SoundEffect = SoundEffects.CantFire;
            aci.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayClip(aci);
            return;
        }
        
        // While reloading, the wait is counted down by frame time. When it reaches zero, firing is
        // allowed again this same frame and the wait is refilled for later.
        if (!canFire)
        {

            PlayerManager.Instance.ammoReloadTime -= Time.deltaTime;
            if (PlayerManager.Instance.ammoReloadTime <= 0.0)
            {
                canFire = true;
                SetReloadTime();
            }
            else
                return;
        }
 
        if (canFireKey)
        {
            if (levelState == PlayerLevelState.NormalInvisible)
                ChangeToLevelState(PlayerLevelState.Normal);

            // Single rate fires one turret per shot, taking turns: fireLeft is flipped first, so
            // after a rate change the left turret fires first.
            if (PlayerManager.Instance.GetCurrentFireRate() == FireRate.Single && canFire)
            {
                fireLeft = !fireLeft;
                fireLeftTurret = fireLeft;
                fireRightTurret = !fireLeft;
                canFire = false;
                showLeft = !showLeft;
                showRight = !showRight;
            }
            else if ((PlayerManager.Instance.GetCurrentFireRate() == FireRate.Double ||
                PlayerManager.Instance.GetCurrentFireRate() == FireRate.SemiDouble ||
                PlayerManager.Instance.GetCurrentFireRate() == FireRate.SemiSingle) 
                && canFire)
            {
                fireLeftTurret = true;
                fireRightTurret = true;
                canFire = false;
            }
            else if (PlayerManager.Instance.GetCurrentFireRate() == FireRate.Full && canFire)
            {
                fireLeftTurret = true;
                fireRightTurret = true;
                canFire = false;
            }
        }
            
        // Each turret shot pushes the ship back by speed × 1.8 and sideways by speed × 0.5. The
        // left and right sideways pushes point in opposite directions, so they cancel when both
        // turrets fire.
        float kickbackForceScale = 1.8f;
        float maxTurretEffect = 0.5f;
        float adjustedKickback = 1.0f;
        bool fired = false;

        if (fireLeftTurret && PlayerManager.Instance.GetCurrentAmmoCount() > 0)
        {
            ParticleManager.Instance().SpawnShell(leftTurret.transform.position, leftTurret.transform.rotation, true);

            if (!PlayerManager.Instance.NoKickBack)
            {
                rigidBody.AddForce(-gameObject.transform.up * speed * kickbackForceScale * adjustedKickback);
                rigidBody.AddForce(gameObject.transform.right * speed * maxTurretEffect * adjustedKickback);            
            }


            AmmoManager.Instance.GetAmmo(leftTurret.gameObject, leftTurret.transform.position, leftTurret.transform.rotation);
            // Each turret shot costs 1 ammo, plus 2 more when triple shot applies and more than 2
            // remain. Example: 10 ammo with both turrets firing triple goes 10 → 9 → 7 for the
            // left shot, then 7 → 6 → 4 for the right.
            if (!DebugHelper.InfiniteBullets && !PlayerManager.Instance.InfiniteBullets)
            {
                PlayerManager.Instance.AddtoCurrentAmmoCount(-1);
                if (PlayerManager.Instance.HasTripleShot && AmmoManager.Instance.AllowTripleShot(PlayerManager.Instance.GetCurrentFireType()) && PlayerManager.Instance.GetCurrentAmmoCount() > 2)
                    PlayerManager.Instance.AddtoCurrentAmmoCount(-2);
            }

            LeftMuzzleBlast.SetTrigger(anim_Fired);
            LevelManager.Instance.CurrentStats.BulletsFired += 1;           
         
            fired = true;                        
        }

        if (fireRightTurret && PlayerManager.Instance.GetCurrentAmmoCount() > 0)
        {
            ParticleManager.Instance().SpawnShell(rightTurret.transform.position, rightTurret.transform.rotation, false);

            if (!PlayerManager.Instance.NoKickBack)
            {
                rigidBody.AddForce(-gameObject.transform.up * speed * kickbackForceScale * adjustedKickback); ;
                rigidBody.AddForce(-gameObject.transform.right * speed * maxTurretEffect * adjustedKickback);            
            }

            AmmoManager.Instance.GetAmmo(rightTurret.gameObject, rightTurret.transform.position, rightTurret.transform.rotation);
            if (!DebugHelper.InfiniteBullets && !PlayerManager.Instance.InfiniteBullets)
            {
                PlayerManager.Instance.AddtoCurrentAmmoCount(-1);
                if (PlayerManager.Instance.HasTripleShot && AmmoManager.Instance.AllowTripleShot(PlayerManager.Instance.GetCurrentFireType()) && PlayerManager.Instance.GetCurrentAmmoCount() > 2)
                    PlayerManager.Instance.AddtoCurrentAmmoCount(-2);
            }

            RightMuzzleBlast.SetTrigger(anim_Fired);                
            LevelManager.Instance.CurrentStats.BulletsFired += 1;            
            fired = true;
        }

        if (fired)
        {
            // Random.Range(0, 3) returns 0, 1 or 2, so after a frame with a shot there is a one in
            // three chance of losing 2 more ammo.
            if (PlayerManager.Instance.ChanceOfAmmoLossWhenFire && PlayerManager.Instance.GetCurrentAmmoCount() > 0 && UnityEngine.Random.Range(0, 3) == 0)
            {
                PlayerManager.Instance.AddtoCurrentAmmoCount(-2);
            }

            // Radiation builds by 0.1 for each frame with a shot, except in the arena.
            if (PlayerManager.Instance.RadiationDamageOnFire && PlayerManager.Instance.Mode != GameMode.Arena)
                PlayerManager.Instance.RadiationDamage += 0.1f;

            XBoxManager.Instance.Vibrate(VibrationStrength.Fire);
            AudioClipInfo aci = AudioManager.Instance.GetClipInfo();                
            aci.AlterPitch = true;
            aci.Origin = gameObject.transform.position;
            aci.VolumeAdjust = 0.65f;
            aci.SoundEffect = GetFireSoundType();           
            aci.Category = AudioClipCategory.GunShot;            
            AudioManager.Instance.PlayClip(aci);
            // Sets the wait before the next shot; canFire was already cleared when the turrets
            // were chosen.
            SetReloadTime();
        }
    }

    /// <summary>
    /// Chooses the gunshot sound from the current fire type. StickyGrenade shares the grenade
    /// sound, and any type not listed uses the basic sound.
    /// </summary>
    SoundEffects GetFireSoundType()
    {
        switch (PlayerManager.Instance.GetCurrentFireType())
        {
            case FireType.Basic:
                return SoundEffects.PlayerFireBasic;
            case FireType.Smart:
                return SoundEffects.PlayerFireSmart;
            case FireType.Shielded:
                return SoundEffects.PlayerFireShielded;
            case FireType.Grenade:
                return SoundEffects.PlayerFireGrenade;
            case FireType.Plasma:
                return SoundEffects.PlayerFirePlasma;
            case FireType.FireBall:
                return SoundEffects.PlayerFireFire;
            case FireType.Slug:
                return SoundEffects.PlayerFireSlug;
            case FireType.Scatter:
                return SoundEffects.PlayerFireCluster;
            case FireType.Lightning:
                return SoundEffects.PlayerFireLightning;
            case FireType.Shotgun:
                return SoundEffects.PlayerFireShotgun;
            case FireType.StickyGrenade:
                return SoundEffects.PlayerFireGrenade;
            case FireType.Uranium:
                return SoundEffects.PlayerFireUranium;
            default:
                return SoundEffects.PlayerFireBasic;
        }
    }

    /// <summary>
    /// Returns the object's PlayerSmartBulletScript as a CommonShotBase, or null when the object
    /// has none.
    /// </summary>
    CommonShotBase GetCommonShotBaseScript(GameObject go)
    {
        PlayerSmartBulletScript smartBullet = go.GetComponent<PlayerSmartBulletScript>();
        if (smartBullet != null)
            return smartBullet;

        return null;
    }

    float turnSmoothVelocity = 0;

    /// <summary>
    /// Eases the ship's z rotation toward the aim heading. A NaN heading means there is no aim, and
    /// the rotation is left as it is. The target angle is the heading minus 90 degrees. Zeroing
    /// angular velocity stops physics from adding its own spin.
    /// </summary>
    void UpdateRotation()
    {        
        float heading = InputManager.Current.AimDirection(transform);
        if (float.IsNaN(heading))
            return;
       
        Quaternion currentRotation = transform.localRotation;
        Vector3 rotateToEuler = currentRotation.eulerAngles;
        
        float tmpAngle = Mathf.SmoothDampAngle(rotateToEuler.z, heading - 90, ref turnSmoothVelocity, 2 * Time.deltaTime);
        transform.localRotation = Quaternion.Euler(rotateToEuler.x, rotateToEuler.y, tmpAngle);
        rigidBody.angularVelocity = 0;
    }

    /// <summary>
    /// Per-frame ship work called from Update. It returns early while the ship changer is shown, or
    /// after the reticle update while a map is being generated.
    /// </summary>
    public void UpdateShip()
    {
        if (PlayerManager.Instance.ShowShipChanger)
            return;

        // The crush counter drops by one per frame, so brief pinches do not build up to the crush
        // limit of 15.
        if (crushDamageCounter > 0)
            crushDamageCounter--;

        //update radiation overlay
        CameraFilterPack_AAA_SuperComputer.ChangeAlphaHexa = 0.2f * (PlayerManager.Instance.RadiationDamage / PlayerManager.Instance.MaxHealth);
        
        if (reticleObject != null)
        {
            // The reticle is placed 5.2 units in front of the ship and turned to match it.
            reticleObject.transform.position = this.transform.position + this.transform.up * 5.2f;
            reticleObject.transform.rotation = transform.rotation;
        }

        if (GameSettings.GeneratingMap)
            return;
        
        if (levelState == PlayerLevelState.Entering)
        {
            // Teleportation falls by 0.01 per hundredth of a second, so the fade-in from 1.0 takes
            // about one second before the ship becomes Normal.
            teleportScript.Teleportation -= 0.01f * Time.deltaTime * 100;
            if (teleportScript.Teleportation <= 0.0f)
                ChangeToLevelState(PlayerLevelState.Normal);
        }
        else if (levelState == PlayerLevelState.Exiting)
        {
            // While exiting, the ship is drawn toward exitLocation and the black hole effect
            // grows. Distortion starts at 0 and falls 0.8 per second, so it reaches -1 and the
            // state becomes Gone after about 1.25 seconds.
            gameObject.transform.position = Vector3.Slerp(transform.position, exitLocation, 20 * Time.deltaTime);                
            blackholeScript._Hole += 0.005f * Time.deltaTime * 100;
            blackholeScript.Distortion -= 0.008f * Time.deltaTime * 100;
            if (blackholeScript.Distortion <= -1.0f)
                ChangeToLevelState(PlayerLevelState.Gone);                
        }        
            
        // Input moves and turns the ship only in the three Normal-type states; Entering, Exiting
        // and Stunned ignore it.
        if (levelState == PlayerLevelState.Normal ||
            levelState == PlayerLevelState.NormalInvisible ||
            levelState == PlayerLevelState.NormalSpeed)
        {                        
            UpdateMovement();
            UpdateRotation();
        }
        
        // Moving into another map cell calls OnCellChanged once per change, before currentLocation
        // is updated.
        Vector2 currentCell = MapGenerator.WorldSpaceToMapSpace(transform.position);

        if (currentCell != currentLocation)
        {
            OnCellChanged(currentLocation, currentCell);
            currentLocation = currentCell;
        }

        CapVelocity();
        UpdateThrobbing();

        // All three axes use XScale, so the pulse keeps the ship's proportions.
        transform.localScale = new Vector3(XScale, XScale, XScale);

    }

    /// <summary>
    /// Reacts to the cell the ship has just entered. The map is indexed [y, x]. A 'D' cell goes to
    /// level 11, but only once, and a '#' cell crushes the ship. Each change updates the current
    /// room and adds the cell to pastLocations.
    /// </summary>
    void OnCellChanged(Vector2 oldLocation, Vector2 newLocation)
    {
        if (LevelManager.Instance.CurrentMap.Map[(int)newLocation.y, (int)newLocation.x].Type == 'D' && calledGotoNextLevel == false)
        {
            calledGotoNextLevel = true;
            nextLevel = 11;
            GotoNextLevel();
        }
            
        if (LevelManager.Instance.CurrentMap.Map[(int)newLocation.y, (int)newLocation.x].Type == '#')
        {
            healthScript.ApplyDamage(float.MaxValue, EnemyFireType.Crushed);
        }

        PlayerManager.Instance.CurrentRoom = (int)LevelManager.Instance.CurrentMap.Map[(int)newLocation.y, (int)newLocation.x].RoomNumber;     
        PlayerManager.Instance.pastLocations.Add(newLocation);        
   }

    #endregion

    /// <summary>
    /// Bounces each scale between its upper and lower limits. Example for Y: once YScale passes
    /// 1.02, the step becomes -0.001 per hundredth of a second until it drops below 0.98, where it
    /// turns positive again. Over 0.04 that takes about 0.4 seconds each way.
    /// </summary>
    protected virtual void UpdateThrobbing()
    {
        float scale = 1.0f;
        if (YScale > scale + YScaleOffset)
            YScaleDelta = -ScaleDelta;
        else if (YScale < scale - YScaleOffset)
            YScaleDelta = ScaleDelta;

        YScale += YScaleDelta * Time.deltaTime * 100;

        if (XScale > scale + XScaleOffset)
            XScaleDelta = -ScaleDelta;
        else if (XScale < scale - XScaleOffset)
            XScaleDelta = ScaleDelta;

        XScale += XScaleDelta * Time.deltaTime * 100;
    }

    /// <summary>
    /// Clamps each velocity axis on its own to ±(MaxVelocity + SpeedMultiplier). With MaxVelocity 8
    /// and a multiplier of 1 the limit is ±9 per axis, so diagonal speed can reach about 9 × √2.
    /// </summary>
    private void CapVelocity()
    {
        Vector2 velocity = rigidBody.velocity;        
        float maxVelocity = MaxVelocity + PlayerManager.Instance.SpeedMultiplier;
        
        if (velocity.x < -maxVelocity)
            velocity.x = -maxVelocity;
        else if (velocity.x > maxVelocity)
            velocity.x = maxVelocity;

        if (velocity.y < -maxVelocity)
            velocity.y = -maxVelocity;
        else if (velocity.y > maxVelocity)
            velocity.y = maxVelocity;

        rigidBody.velocity = velocity;
    }

    /// <summary>
    /// Target of the Invoke scheduled by the Stunned state.
    /// </summary>
    public void ReturnToNormal()
    {
        if (levelState != PlayerLevelState.Normal)
            ChangeToLevelState(PlayerLevelState.Normal);
    }

    /// <summary>
    /// Main frame loop; it does nothing while the time scale is below 1 or the ship changer is
    /// shown. The ship update, level 0 events, bonus queue and accuracy bonus run even while
    /// exiting. The health effects, state start, ammo drop, stun decay, switch buttons and firing
    /// run only while the ship is alive and not Exiting or Gone.
    /// </summary>
    public void Update()
    {
        if (Time.timeScale < 1.0f || PlayerManager.Instance.ShowShipChanger)
            return;
        
        age += Time.deltaTime;
        UpdateShip();

        if (PlayerManager.Instance.CurrentLevel == 0)
            Level0Update();

        CreateBonusChanged();

        // Accuracy above 80% doubles AmmoChargeMultiplier. With no bullets hit or fired, the
        // division is 0/0, which gives NaN, and the comparison is false.
        if (PlayerManager.Instance.AccuracyForDamage && LevelManager.Instance.CurrentStats.BulletsHit / (float)LevelManager.Instance.CurrentStats.BulletsFired > .8)
            PlayerManager.Instance.AmmoChargeMultiplier = 2;
        else
            PlayerManager.Instance.AmmoChargeMultiplier = 1;
        
        if (levelState == PlayerLevelState.Gone || levelState == PlayerLevelState.Exiting)
            return;

        if (PlayerManager.Instance.Health <= 0)
        {
            burningEffect.SetActive(false);
            return;
        }

        // The burning overlay shows below 65% health; at 0 health or less it was already hidden
        // above.
        if (PlayerManager.Instance.Health / PlayerManager.Instance.MaxHealth < 0.65)
            burningEffect.SetActive(true);
        else
            burningEffect.SetActive(false);

        if (GameSettings.GeneratingMap)
            return;

        // A stored return position skips the teleport-in and goes straight to Normal, then clears
        // the position so this runs only once.
        if (PlayerManager.Instance.PlayerReturnPostion != Vector2.zero && levelState == default(PlayerLevelState))
        {
            ChangeToLevelState(PlayerLevelState.Normal);
            PlayerManager.Instance.PlayerReturnPostion = Vector2.zero;
        }
        else if (age > 1.5 && levelState == default(PlayerLevelState))
        {
            ChangeToLevelState(PlayerLevelState.Entering);
        }
        
        // After 5 seconds without ammo, one ammo chest is dropped at the player's start position.
        // Having ammo again resets the timer and allows another drop later.
        if (!PlayerManager.Instance.PlayerHasAmmo())
        {
            if (noAmmoDropTime < 0)
            {
                noAmmoDropTime = Time.time;
            }
            else if (Time.time - noAmmoDropTime > 5.0 && !droppedAmmo)
            {
                Instantiate(helperScript.AmmoChestPrefab, PlayerManager.Instance.PlayerStartPostion, Quaternion.identity);
                droppedAmmo = true;
            }
        }
        else
        {
            noAmmoDropTime = -1;
            droppedAmmo = false;
        }

        // While stunned, the camera effect fades and the frame ends here, so the switch buttons
        // and firing are ignored.
        if (levelState == PlayerLevelState.Stunned)
        {
            CameraFilterPack_Vision_Aura.ChangeValue -= 0.05f * Time.deltaTime;
            if  (CameraFilterPack_Vision_Aura.ChangeValue < 0.0f)
                CameraFilterPack_Vision_Aura.ChangeValue = 0.0f;
            return;
        }

        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.SwitchAmmo) && PlayerManager.Instance.CanHaveTwoFireTypes)
        {
            EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 4);
            PlayerManager.Instance.IsOnSecondType = !PlayerManager.Instance.IsOnSecondType;
            PlayerManager.Instance.PopAmmoUI();
            AudioClipInfo aci2 = AudioManager.Instance.GetClipInfo();
            aci2.AlterPitch = false;
            aci2.SoundEffect = SoundEffects.ButtonClick;
            aci2.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayUIClip(aci2);
        }

        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.SwitchAlternateAmmo))
        {
            PlayerManager.Instance.ToggleAlternateFireRate();
            PlayerManager.Instance.PopAltAmmoUI();
            AudioClipInfo aci2 = AudioManager.Instance.GetClipInfo();
            aci2.AlterPitch = false;
            aci2.SoundEffect = SoundEffects.ButtonClick;
            aci2.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayUIClip(aci2);
        }

        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.SwitchFireRate))
        {
            PlayerManager.Instance.ToggleFireRate();
            PlayerManager.Instance.PopAmmoUI();
            
            // Returning to Single resets the indicators to the left turret only.
            if (PlayerManager.Instance.GetCurrentFireRate() == FireRate.Single)
            {
                showLeft = true;
                showRight = false;            
            }

            AudioClipInfo aci2 = AudioManager.Instance.GetClipInfo();
            aci2.AlterPitch = false;
            aci2.SoundEffect = SoundEffects.ButtonClick;
            aci2.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayUIClip(aci2);
        }

        UpdateFire();
    }

    /// <summary>
    /// Any collision ending clears all four side flags, whichever contact ended.
    /// </summary>
    void OnCollisionExit2D(Collision2D other)
    {
        hitBottom = false;
        hitTop = false;
        hitRight = false;
        hitLeft = false;        
    }

    void OnCollisionStay2D(Collision2D other)
    {
        // Only an object named exactly "Barrier" takes part in side blocking and crushing on each
        // stay frame.
        if (String.CompareOrdinal(other.gameObject.name, "Barrier") == 0)
            BarrierCollision(other);
    }

    /// <summary>
    /// Plays the wall hit sound, then sets the side flags from contact normals that are exactly ±1
    /// on an axis; angled contacts set nothing. Pinching on both vertical sides or both horizontal
    /// sides adds to crushDamageCounter, and reaching 15 applies lethal crush damage.
    /// </summary>
    void BarrierCollision(Collision2D other)
    {
        AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
        aci.AlterPitch = true;
        aci.Origin = gameObject.transform.position;
        aci.SoundEffect = SoundEffects.HitWall;
        aci.Category = AudioClipCategory.Impact;
        aci.VolumeAdjust = 0.5f;
        AudioManager.Instance.PlayClip(aci);

        for (int i = 0; i < other.contacts.Length; i++)
        {
            ContactPoint2D cp = other.contacts[i];

            if (cp.normal.x == -1)       //right
                hitRight = true;
            else if (cp.normal.x == 1)   // left    
                hitLeft = true;

            if (cp.normal.y == -1)       //top
                hitTop = true;
            else if (cp.normal.y == 1)   // bottom
                hitBottom = true;
        }

        if (hitBottom == true && hitTop == true)
            crushDamageCounter++;

        if (hitLeft == true && hitRight == true)
            crushDamageCounter++;

        if (crushDamageCounter >= 15)
        {
            healthScript.ApplyDamage(float.MaxValue, EnemyFireType.Crushed);
        }            
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // An impact effect is spawned at the first contact point of every collision.
        AmmoManager.Instance.GetImpact(new Vector3(other.contacts[0].point.x, other.contacts[0].point.y, 0), Quaternion.identity);

        if (other.gameObject.CompareTag("Enemy"))
        {            
            AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
            aci.AlterPitch = true;
            aci.Origin = gameObject.transform.position;
            aci.SoundEffect = SoundEffects.EnemyCollisionSound;
            aci.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayClip(aci);
            // Ramming an enemy pushes the ship backward with 20 times its base speed.
            rigidBody.AddForce(-gameObject.transform.up * speed * 20.0f);

            // Colliders whose name starts with "shield" take the recoil but no ram damage.
            if (!other.collider.name.CustomStartsWith("shield"))
            {
                EnemyHealthScript ehs = other.gameObject.GetComponent<EnemyHealthScript>();
                if (ehs)
                {
                    // Ram damage is (1 + AdditionalDamage) × DamgeMultiplier. For example, 1 extra
                    // damage and a multiplier of 1.5 give 3, which is then scaled by
                    // RamDamageScaleFactor. Against a non-boss, with ChanceOfInstantDeath, a one
                    // in OddsOfGreaterDamage roll makes the hit lethal instead.
                    float damage = (1.0f + PlayerManager.Instance.AdditionalDamage) * PlayerManager.Instance.DamgeMultiplier;
                    if(PlayerManager.Instance.ChanceOfInstantDeath && !ehs.IsBoss() && UnityEngine.Random.Range(0,PlayerManager.Instance.OddsOfGreaterDamage) == 0)
                    {
                        damage = float.MaxValue;                        
                        TagManager.Instance().AddTag(transform.position, Strings.Critical);
                    }
                    else
                    {
                        damage *= PlayerManager.Instance.RamDamageScaleFactor;
                    }

                    ehs.ApplyEnemyDamage(damage, FireType.Ramming);
                }
            }
        }
        else if (other.gameObject.CompareTag("Wall"))
        {
            BarrierCollision(other);            
        }
    }

    /// <summary>
    /// Timed events on level 0, driven by age. At 175 seconds a warning sound plays. At 180 seconds
    /// the core, if one is found, is destroyed. At 360 seconds EndGameOnCorePickup is set, which
    /// makes the next exit collapse in place and leads GotoNextLevel to "CutScene3".
    /// </summary>
    private void Level0Update()
    {
        if (age > 175 && !triggeredLevel0CoreDrop && !playCoreWarning)
        {
            playCoreWarning = true;
            AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
            aci.AlterPitch = false;
            aci.Origin = gameObject.transform.position;
            aci.SoundEffect = SoundEffects.DroppingCore;
            aci.Category = AudioClipCategory.MustHear;
            AudioManager.Instance.PlayClip(aci);            
        }

        if (age > 180 && !triggeredLevel0CoreDrop)
        {
            triggeredLevel0CoreDrop = true;
            GameObject go = GameObject.Find("CoreHolder(Clone)");
            if (go)
            {
                CoreMain cm = go.GetComponent<CoreMain>();
                if (cm)
                {
                    LevelManager.Instance.AddInfo("Core has been left unattended.", InfoType.General);
                    cm.ApplyDamage(float.MaxValue);
                }
            }
        }

        if (age > 360 && !triggeredLevel0Pickup)
        {
            AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
            aci.AlterPitch = false;
            aci.Origin = gameObject.transform.position;
            aci.SoundEffect = SoundEffects.SecretDoorRevealed;
            aci.Category = AudioClipCategory.MustHear;
            AudioManager.Instance.PlayClip(aci);            
            TagManager.Instance().AddTag(transform.position, Strings.LetsGo);
            triggeredLevel0Pickup = true;
            PlayerManager.Instance.EndGameOnCorePickup = true;                      
        }
    }

    private void OnGUI2()
    {
    }
}
