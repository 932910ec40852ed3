/*
 * Runs one enemy's behaviour each frame in a Unity 2D scene. Start gathers sibling components and
 * builds a MovementManager. It also rolls speed, fire interval and a possible Champion or Elite
 * class, and prepares the blinking dot records. Update advances the ages and checks every 0.1 s
 * for a nearby barrel in the facing cone, then runs the fire cycle. It then places an off-screen
 * pointer on the screen edge, toggles the dots and lets the MovementManager move the enemy. Fire
 * counts nextFire down, fades the turret indicators in and spawns bullets in bursts from one or
 * both turrets; collision callbacks report contacts to the MovementManager and detect crushing
 * between barriers. Start must run before Update, which reads DotsInfo, pointer and moveManager
 * without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared enemy base; Start, Update, UpdateThrobbing, Died, Destroyed, DoFire and
/// OnCollisionEnter2D are virtual, so derived enemies can extend each stage.
/// </summary>
public class EnemyBaseScript : MonoBehaviour
{
    /// <summary>
    /// When true, touching an object tagged Player pushes this enemy along its own up or right
    /// axis, with a force equal to speed.
    /// </summary>
    public bool bounceOnRam = true;
    public bool swellOnHit = true;

    // Script is HIDDEN Reference
    [HideInInspector()]
    public Rigidbody2D myrigidBody;

    [HideInInspector()]
    public PlayerScript playerScript;

    [HideInInspector()]
    public float SightDistanceMultiplier = 1.0f;

    /// <summary>
    /// While true, Update still throbs, ages and checks barrels, but skips firing, the pointer, the
    /// dots and movement.
    /// </summary>
    [HideInInspector()]
    public bool IsStunned;

    /// <summary>
    /// Fire returns before shooting while this is false; Fire forces it true when
    /// AlwaysFacingPlayer is set.
    /// </summary>
    [HideInInspector()]
    public bool isFacingPlayer;

    /// <summary>
    /// Refreshed every 0.1 s by CheckIfFacingBarrel; while true the enemy holds its fire.
    /// </summary>
    [HideInInspector()]
    public bool isFacingBarrel;

    /// <summary>
    /// Start copies XScale here, and the throb swings both axes around this value.
    /// </summary>
    [HideInInspector()]
    public float originalScale = 1.0f;

    public bool AllowRandomization = true;
    public bool AllowSpecial = true;
    /// <summary>
    /// Current throb scale per axis; the applied scale multiplies it by the health script's
    /// HitScale.
    /// </summary>
    public float XScale = 1.0f;
    public float YScale = 1.0f;

    /// <summary>
    /// Start lowers this to 3 for members of the Pulsar squad.
    /// </summary>
    [HideInInspector()]
    public float MinDistance2 = 6.0f;

    [HideInInspector()]
    public float MaxDistance2 = 9.0f;

    /// <summary>
    /// Chosen once by SetClass; Champion and Elite raise speed and RamDamage in Start.
    /// </summary>
    [HideInInspector()]
    public EnemyClass enemyClass = EnemyClass.Normal;

    [HideInInspector()]
    public bool DoesNotTakeDamage = false;

    /// <summary>
    /// Selects which turrets fire on the next DoFire; with AlternateFire, Start clears fireRight
    /// and each DoFire flips both flags, so the sides take turns.
    /// </summary>
    protected bool fireLeft = true;
    protected bool fireRight = true;

    #region Variables Added To Inspector

    // Inspector Reference
    [Header("Enemy Type Settings")]
    public float speed = 0;
    public bool IsBoss = false;
    public bool IsBlocker = false;
    public bool IsDrone = false;
    public EnemyPersonality Personality = EnemyPersonality.Normal;
    public EnemyStrength Strength = EnemyStrength.Light;
    [Header("Ammo Settings")]
    public double MaxNextFire = .6; // once applied to nextFire, it becomes counter that counts downs
    /// <summary>
    /// Start scales this by the global damage multiplier, then by 1.5 for Champion or 2 for Elite;
    /// Destroyed also uses it as splash damage.
    /// </summary>
    public float RamDamage = 1;
    public float ImmuneToDamageLength = 0.0f;
    public GameObject BasePart;

    // Inspector Reference (Turret Settings)
    [Header("Turret Settings")]
    public Renderer leftTurret; // turret for firing
    public Renderer rightTurret; // turret for firing
    public float SightDistance = 12f;
    public Animator LeftMuzzleBlast;
    public Animator RightMuzzleBlast;
    /// <summary>
    /// Number of DoFire calls in one burst; shots inside a burst are 0.1 s apart.
    /// </summary>
    public int BurstShots = 1;
    /// <summary>
    /// Bullets spawned from each firing turret per DoFire.
    /// </summary>
    public int BulletCount = 1;
    /// <summary>
    /// Seconds the enemy must be on screen before it may fire, times 1.6 while the lights are off;
    /// the indicator fade-in also follows it.
    /// </summary>
    public float FireAfterAge = 1.0f;
    public SpriteRenderer LeftTurrentFireIndicator;
    public SpriteRenderer RightTurrentFireIndicator;
    public bool AlternateFire = true;
    public bool AllowKickBack = true;
    public EnemyFireType fireType = EnemyFireType.LightBasic;
    public EnemyFireRate FireRate = EnemyFireRate.Normal;

    // Inspector Reference
    [Header("Movement Settings")]
    public float RotationSpeed = 0.01f;
    /// <summary>
    /// Half-width of the throb range around originalScale; ScaleDelta is the step per hundredth of
    /// a second.
    /// </summary>
    public float YScaleOffset = .01f;
    public float XScaleOffset = .01f;
    public float ScaleDelta = .004f;

    // Inspector Reference (Misc Settings)
    [Header("Misc Settings")]
    public GameObject EnemyHelperPrefab;
    /// <summary>
    /// Start turns each dot into a GreenDotInfo, and Update blinks it at random intervals.
    /// </summary>
    public List<GameObject> GreenDots = new List<GameObject>();
    public bool AlwaysFacingPlayer = false;
    public bool DoNotLookAtPlayer = false;
    public bool ShowDebugInfo = false;
    public bool UseWhiteDots;

    #endregion

    #region Variables

    // Not Inspector Or Reference
    protected bool FireOffScreen = false;
    /// <summary>
    /// When true, firing no longer needs moveManager.CanSeePlayer.
    /// </summary>
    protected bool FireBlind = false;
    /// <summary>
    /// Shots left in the current burst; refilled from BurstShots when it is zero at fire time.
    /// </summary>
    protected int burstCount = 0;
    /// <summary>
    /// Seconds until the next shot; once it falls to 1.2 or below, the turret indicators start to
    /// fade in.
    /// </summary>
    protected double nextFire;

    protected EnemyHelperScript helperScript;
    protected MovementManager moveManager;

    //InternalReferences
    protected EnemyHealthScript healthScript;
    protected SpriteRenderer spriteRenderer;

    /// <summary>
    /// Both dot colours are 80% opaque; UseWhiteDots picks the white one.
    /// </summary>
    protected Color dotColor = new Color(0.0f, 0.0f, 0.0f, .8f);
    protected Color dotColorWhite = new Color(1.0f, 1.0f, 1.0f, .8f);
    protected GreenDotInfo[] DotsInfo;

    /// <summary>
    /// Blocks moveManager.Update while true; any trigger exit clears it.
    /// </summary>
    protected bool doNotMove;

    /// <summary>
    /// Sides on which axis-aligned barrier contacts were found; opposite sides set together crush
    /// the enemy.
    /// </summary>
    public bool hitLeft;
    public bool hitRight;
    public bool hitTop;
    public bool hitBottom;
    /// <summary>
    /// Signed throb steps; X starts growing while Y starts shrinking, so the two axes pulse out of
    /// phase.
    /// </summary>
    private float XScaleDelta = .004f;
    private float YScaleDelta = -.004f;
    /// <summary>
    /// OnBecameVisible resets this, so the firing delay restarts every time the enemy comes back on
    /// screen.
    /// </summary>
    public float onScreenAge = 0.0f;
    public float realAge = 0.0f;

    /// <summary>
    /// Hash of the "Fired" animator trigger, computed once in Start.
    /// </summary>
    private int anim_Fired = 0;

    private Vector3 screenPos;

    /// <summary>
    /// Off-screen marker instantiated in Start; it is destroyed in Died, Destroyed or OnDestroy.
    /// </summary>
    private GameObject pointer;

    /// <summary>
    /// White text drawn over the black guiStyle2, which is offset by 2 pixels, gives the debug
    /// labels a drop shadow.
    /// </summary>
    private GUIStyle guiStyle;
    private GUIStyle guiStyle2;
    private GameObject classEffect;
    private GameObject classEffect2;


    /// <summary>
    /// realAge at the last barrel check; checks run every 0.1 s.
    /// </summary>
    private double lastBarrelCheck = 0;

    /// <summary>
    /// Ring of recently fired bullets from the left turret, used only when non-null; trackerIndex
    /// wraps to 0 at MaxTrackerCount.
    /// </summary>
    protected GameObject[] ammoTracker;
    protected int trackerIndex;
    protected int MaxTrackerCount;

    #endregion

    /// <summary>
    /// Found by name on the first Update.
    /// </summary>
    Camera mainCamera;

    /// <summary>
    /// The pointer is instantiated without a parent, so it would outlive the enemy unless it is
    /// destroyed here.
    /// </summary>
    public void OnDestroy()
    {
        if (pointer)
        {
            Destroy(pointer);
            pointer = null;
        }
        if (moveManager != null)
            moveManager.OnDestroyed();
    }

    /// <summary>
    /// Scans red, then yellow, then green barrels for the first one closer than 4 units (squared
    /// range 16). It sets isFacingBarrel to whether that barrel lies within the 45° cone and then
    /// stops, so a second in-range barrel is never tested.
    /// </summary>
    private void CheckIfFacingBarrel()
    {
        var barrelRangeSqr = 16.0f;
        isFacingBarrel = false;

        for (var i = 0; i < LevelManager.Instance.RedBarrels.Length; ++i)
        {
            var Barrel = LevelManager.Instance.RedBarrels[i];

            if (Barrel != null)
            {
                var length = (this.transform.position - Barrel.transform.position).sqrMagnitude;

                if (length < (barrelRangeSqr))
                {
                    isFacingBarrel = CanSeeObject(Barrel);
                    return;
                }
            }
        }

        for (var i = 0; i < LevelManager.Instance.YellowBarrels.Length; ++i)
        {
            var Barrel = LevelManager.Instance.YellowBarrels[i];

            if (Barrel != null)
            {
                var length = (this.transform.position - Barrel.transform.position).sqrMagnitude;

                if (length < (barrelRangeSqr))
                {
                    isFacingBarrel = CanSeeObject(Barrel);
                    return;
                }
            }
        }

        for (var i = 0; i < LevelManager.Instance.GreenBarrels.Length; ++i)
        {
            var Barrel = LevelManager.Instance.GreenBarrels[i];

            if (Barrel != null)
            {
                var length = (this.transform.position - Barrel.transform.position).sqrMagnitude;

                if (length < (barrelRangeSqr))
                {
                    isFacingBarrel = CanSeeObject(Barrel);
                    return;
                }
            }
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // A time scale below 1 freezes all enemy logic, including both ages.
        if (Time.timeScale < 1.0f)
            return;

        if (mainCamera == null)
            mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        UpdateThrobbing();
        realAge += Time.deltaTime;
        onScreenAge += Time.deltaTime;

        // Barrel checks are throttled to one every 0.1 s of realAge.
        if (realAge >= (lastBarrelCheck + 0.1))
        {
            lastBarrelCheck = realAge;
            CheckIfFacingBarrel();
        }

        // Stunned or dead enemies keep throbbing but do not fire, steer the pointer, blink or
        // move.
        if (IsStunned || (healthScript && healthScript.IsDead()))
            return;

        Fire();

        if (healthScript && healthScript.IsDead() && myrigidBody)
        {
            myrigidBody.drag = 2.0f;
            return;
        }

        if (pointer)
        {
            // The pointer grows as the enemy gets closer: at distance 1500 it is 2 + 1500/300 = 7,
            // at 0 it is 12, and at 3000 or more it stays 2.
            var distance = 2.0f;

            var distanceToPlayer = moveManager.movement.DistanceToPlayer();
            if (distanceToPlayer < 3000.0f)
            {
                distance = 2.0f + ((3000.0f - distanceToPlayer) / 300.0f);
            }

            // Hidden while the enemy is still at the origin or younger than 2 s.
            if (this.transform.position != Vector3.zero && realAge > 2.0f)
            {
                screenPos = mainCamera.WorldToScreenPoint(this.transform.position);

                // Clamping the screen point to the screen bounds keeps the pointer on the edge, in
                // the enemy's direction.
                if (screenPos.x < 0)
                    screenPos.x = 0;
                else if (screenPos.x >= Screen.width)
                    screenPos.x = Screen.width;

                if (screenPos.y < 0)
                    screenPos.y = 0;
                else if (screenPos.y >= Screen.height)
                    screenPos.y = Screen.height;

                pointer.transform.position = mainCamera.ScreenToWorldPoint(screenPos);

                pointer.transform.localScale = new Vector3(distance, distance, distance);
                // Shown only while the enemy's sprite is off screen and radar, HUD and enemy
                // movement are all enabled.
                pointer.SetActive(!spriteRenderer.isVisible && PlayerManager.Instance.EnableRadar && PlayerManager.Instance.PlayerHasHUD && PlayerManager.Instance.EnemiesCanMove);
            }
            else
            {
                pointer.SetActive(false);
            }
        }

        if (IsStunned)
            return;

        var end = DotsInfo.Length;
        for (var i = 0; i < end; ++i)
        {
            var info = DotsInfo[i];

            if (info.NextChange <= Time.time)
            {
                Color color = dotColor;
                if (UseWhiteDots)
                    color = dotColorWhite;

                // Each dot flips on or off when its timer runs out, then waits a random 0.5 to 4
                // s.
                info.active = !info.active;
                info.render.color = info.active ? color : Color.clear;

                info.NextChange = Time.time + UnityEngine.Random.Range(0.5f, 4);
            }
        }

        // Movement runs last, after firing and dot updates, and only when not blocked locally or
        // globally.
        if (!doNotMove && PlayerManager.Instance.EnemiesCanMove)
            moveManager.Update();
    }
    
    /// <summary>
    /// Atan2 gives the angle from the +x axis; subtracting 90 measures it from +y, the sprite's
    /// forward at zero rotation. For example, an object straight to the left gives 180 - 90 = 90,
    /// which matches an enemy rotated 90° on z, so the difference is 0 and the object is seen.
    /// </summary>
    bool CanSeeObject(GameObject obj)
    {
        var target = obj.transform.position - this.transform.position;
        target.Normalize();
        var objectsAngle = (Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg) - 90;
        var enemyAngle = this.transform.localRotation.eulerAngles.z;

        // Wraps negative angles into 0 to 360; DeltaAngle then gives the shortest signed
        // difference, and the cone is 45° to either side.
        var checkAngle = (objectsAngle + 360.0f) % 360.0f;

        return Mathf.Abs(Mathf.DeltaAngle(enemyAngle, checkAngle)) < 45.0f;
    }

    /// <summary>
    /// Ping-pongs each axis between original ± offset. With ScaleDelta 0.004 at 60 fps, a step is
    /// 0.004 × (1/60) × 100 ≈ 0.0067, and the direction flips once the scale passes 1.01 or 0.99
    /// for an original of 1 and an offset of 0.01.
    /// </summary>
    protected virtual void UpdateThrobbing()
    {
        if (healthScript && healthScript.health <= 0.0f)
            return;

        // Off-screen enemies keep their current scale until they are visible again.
        if (!spriteRenderer || !spriteRenderer.isVisible)
            return;

        var original = originalScale;

        if (YScale > original + YScaleOffset)
            YScaleDelta = -1 * ScaleDelta;
        else if (YScale < original - YScaleOffset)
            YScaleDelta = ScaleDelta;
        YScale += YScaleDelta * Time.deltaTime * 100.0f;

        if (XScale > original + XScaleOffset)
            XScaleDelta = -1 * ScaleDelta;
        else if (XScale < original - XScaleOffset)
            XScaleDelta = ScaleDelta;
        XScale += XScaleDelta * Time.deltaTime * 100.0f;

        // HitScale from the health script multiplies the throb, so hit effects ride on top of the
        // pulse.
        if(healthScript && healthScript.health > 0.0f && spriteRenderer.isVisible)
            this.transform.localScale = new Vector3(XScale * healthScript.HitScale, YScale * healthScript.HitScale, 1.0f);                
    }

    /// <summary>
    /// Int Random.Range excludes its maximum, so each roll gives one chance in its odds value. With
    /// OddsOfChampion 10 and OddsOfElite 4, 1/40 of enemies become Elite and 3/40 Champion. Only
    /// squadless or Shooter enemies outside Tutorial mode qualify, and AllChampions skips the first
    /// roll.
    /// </summary>
    void SetClass()
    {
        if(this.healthScript && PlayerManager.Instance.Mode != GameMode.Tutorial)
        {
            if(healthScript.Squad == EnemySquadType.NoSquad || healthScript.Squad == EnemySquadType.Shooter)
            {
                if (AllowSpecial)
                {
                    if (UnityEngine.Random.Range(0, PlayerManager.Instance.persistent.OddsOfChampion) == 0 || PlayerManager.Instance.persistent.AllChampions)
                    {
                        if (UnityEngine.Random.Range(0, PlayerManager.Instance.persistent.OddsOfElite) == 0)
                        {
                            this.enemyClass = EnemyClass.Elite;
                            this.classEffect = Instantiate(helperScript.EliteEffectPrefab, this.transform.position, this.gameObject.transform.rotation);
                            if (BasePart != null)
                            {
                                this.classEffect2 = Instantiate(helperScript.EliteEffectPrefab, BasePart.transform.position, BasePart.transform.rotation);
                            }
                        }
                        else
                        {
                            this.enemyClass = EnemyClass.Champion;
                            this.classEffect = Instantiate(helperScript.ChampionEffectPrefab, this.transform.position, this.gameObject.transform.rotation);
                            if (BasePart != null)
                            {
                                this.classEffect2 = Instantiate(helperScript.ChampionEffectPrefab, BasePart.transform.position, BasePart.transform.rotation);
                            }
                        }

                        // The overlay copies the enemy's sprite and is parented to it, so it
                        // follows every move and rotation.
                        this.classEffect.GetComponent<SpriteRenderer>().sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
                        this.classEffect.transform.parent = this.gameObject.transform;

                        if (this.classEffect2)
                        {
                            // When a base part exists, the main overlay gets sorting order 9, and
                            // a second overlay copies and follows the base part.
                            this.classEffect.GetComponent<SpriteRenderer>().sortingOrder = 9; 
                            this.classEffect2.GetComponent<SpriteRenderer>().sprite = BasePart.GetComponent<SpriteRenderer>().sprite;
                            this.classEffect2.transform.parent = BasePart.transform;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Order matters here: helperScript and healthScript must be set before SetClass, and speed is
    /// randomized and class-scaled before SetSpeed. For example, speed 0.5 with multiplier 1 gives
    /// 500, a roll of 1.1 gives 550, and Elite gives 880.
    /// </summary>
    public virtual void Start()
    {
        originalScale = XScale;

        healthScript = this.GetComponent<EnemyHealthScript>();
        if (PlayerManager.Instance.PlayerInstance)
            playerScript = PlayerManager.Instance.PlayerInstance.GetComponent<PlayerScript>();
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        myrigidBody = this.GetComponent<Rigidbody2D>();
        // EnemyHelperPrefab must be assigned; its helper supplies the pointer and class effect
        // prefabs.
        helperScript = EnemyHelperPrefab.GetComponent<EnemyHelperScript>();

        if (healthScript && healthScript.Squad == EnemySquadType.Pulsar)
            MinDistance2 = 3.0f;

        // The first enemy to start registers its helper with AmmoManager; later ones leave it as
        // it is.
        if (AmmoManager.Instance.enemyHelper == null)
        {
            AmmoManager.Instance.enemyHelper = helperScript;
        }

        guiStyle = new GUIStyle();
        guiStyle.fontSize = 10;
        guiStyle.fontStyle = FontStyle.Bold;
        guiStyle.normal.textColor = Color.white;
        guiStyle2 = new GUIStyle();
        guiStyle2.fontSize = 10;
        guiStyle2.fontStyle = FontStyle.Bold;
        guiStyle2.normal.textColor = Color.black;
        guiStyle2.contentOffset = new Vector2(2, 2);

        anim_Fired = Animator.StringToHash("Fired");

        moveManager = new MovementManager();

        pointer = Instantiate(helperScript.EnemyPointer);
        pointer.SetActive(false);

        // Initialize runs after pointer creation and before SetSpeed and the health script
        // hand-off.
        moveManager.Initialize(this);

        speed = speed * 1000 * PlayerManager.Instance.EnemySpeedMultiplier;

        if(AllowRandomization)
            speed *= UnityEngine.Random.Range(0.85f, 1.15f);

        SetClass();

        if (enemyClass == EnemyClass.Champion)
            speed *= 1.1f;
        else if (enemyClass == EnemyClass.Elite)
            speed *= 1.6f;            
        
        moveManager.SetSpeed(speed);

        if (healthScript != null)
            healthScript.moveManager = moveManager;

        if (AllowRandomization)
            MaxNextFire = MaxNextFire * UnityEngine.Random.Range(0.95f, 1.05f);
        nextFire = MaxNextFire;

        RamDamage = RamDamage * PlayerManager.Instance.EnemyDamageMultiplier;

        if (enemyClass == EnemyClass.Champion)
            RamDamage *= 1.5f;
        else if (enemyClass == EnemyClass.Elite)
            RamDamage *= 2.0f;            

        if (IsBoss)
            LevelManager.Instance.CurrentStats.BossesRemaining++;

        // Alternate fire needs both turrets, so it is turned off when either one is missing.
        if (rightTurret == null || leftTurret == null)
            AlternateFire = false;                

        if (AlternateFire)
        {
            fireRight = false;
        }

        {
            // Each dot gets its own random first change time, so the dots do not blink in step.
            var count = GreenDots.Count;
            DotsInfo = new GreenDotInfo[count];
            for (var i = 0; i < count; ++i)
            {
                var gObj = GreenDots[i];

                var dInfo = new GreenDotInfo();

                dInfo.Dot = gObj;
                dInfo.render = gObj.GetComponent<SpriteRenderer>();
                dInfo.NextChange = Time.time + UnityEngine.Random.Range(0.5f, 4);

                DotsInfo[i] = dInfo;

                // A roll of 0 of 0, 1 or 2, one chance in three, sets the dot inactive.
                var ran = UnityEngine.Random.Range(0, 3);
                if (ran == 0)
                    dInfo.active = false;
            }
        }
    }

    /// <summary>
    /// Falls back to the script on the health script's second sprite part when the object has none;
    /// returns null for a null or destroyed object.
    /// </summary>
    public static EnemyBaseScript GetBaseScript(GameObject go)
    {
        EnemyBaseScript script = null;

        if(go)
        {
            script = go.GetComponent<EnemyBaseScript>();

            if (script == null)
            {
                EnemyHealthScript hScript = go.GetComponent<EnemyHealthScript>();
                if (hScript != null && hScript.SecondSpritePart != null)
                {
                    GameObject other = hScript.SecondSpritePart;
                    script = other.GetComponent<EnemyBaseScript>();
                }
            }
        }

        return script;
    }

    /// <summary>
    /// Removes the pointer as soon as the enemy dies, before the object itself is destroyed.
    /// </summary>
    public virtual void Died()
    {
        if (pointer)
        {
            Destroy(pointer);
            pointer = null;
        }
    }

    /// <summary>
    /// Spawns an enemy-owned splash ring sized by RamDamage when death splashes are enabled, then
    /// removes the pointer.
    /// </summary>
    public virtual void Destroyed()
    {
        if (PlayerManager.Instance.EnemyDeathSplash)
            AmmoManager.Instance.GetSplashRing(this.transform.position, Quaternion.identity, RamDamage, true, true, true, false, 1.0f, false, CreatedBy.Enemy);

        if (pointer)
        {
            Destroy(pointer);
            pointer = null;
        }
    }

    /// <summary>
    /// moveManager exists only after Start, hence the null check.
    /// </summary>
    public void WasHit()
    {
        if (moveManager != null)
            moveManager.WasHit();
    }

    public void RanIntoSomething(RanIntoObject o)
    {
        if (moveManager != null)
            moveManager.RanIntoSomething(o);
    }

    /// <summary>
    /// Resetting onScreenAge makes the enemy wait FireAfterAge again before firing on re-entry.
    /// </summary>
    public void OnBecameVisible()
    {
        onScreenAge = 0;
    }

    private void ClearAlpha(SpriteRenderer spr)
    {
        if (spr)
        {
            var color = spr.color;
            color.a = 0.0f;
            spr.color = color;
        }
    }

    /// <summary>
    /// Alpha is 1 - time, clamped to 0..1: nextFire 1.2 or more gives 0, 0.4 gives 0.6, and 0 or
    /// less gives fully opaque.
    /// </summary>
    private void SetAlpha(SpriteRenderer spr, double time)
    {
        if (spr)
        {
            var color = spr.color;
            color.a = Mathf.Clamp((float)(1.0d - time), 0, 1.0f);
            spr.color = color;
        }
    }

    /// <summary>
    /// Counts nextFire down every frame, even while fire is blocked, so a blocked enemy can shoot
    /// as soon as the block ends.
    /// </summary>
    protected void Fire()
    {
        var multiplier = 1.0f;
        if (!LevelManager.Instance.CurrentStats.LightsOn)
            multiplier = 1.6f;

        this.nextFire -= Time.deltaTime;

        if (AlwaysFacingPlayer)
            isFacingPlayer = true;

        if (this.nextFire <= 1.2)
        {
            var time = (float)this.nextFire;
            // During the on-screen delay the fade follows the delay instead. With FireAfterAge 1,
            // lights on and onScreenAge 0.25, time becomes 0.75 and alpha 0.25.
            if (this.onScreenAge < (this.FireAfterAge * multiplier))
            {
                var delta = (this.onScreenAge / (this.FireAfterAge * multiplier));
                time = 1 - delta;
            }

            SetAlpha(LeftTurrentFireIndicator, time);
            SetAlpha(RightTurrentFireIndicator, time);
        }
        else
        {
            ClearAlpha(LeftTurrentFireIndicator);
            ClearAlpha(RightTurrentFireIndicator);
        }

        // No shot while the on-screen delay is running, while not facing the player, or while a
        // barrel is in the cone.
        if ((this.onScreenAge < (this.FireAfterAge  * multiplier))
            || !this.isFacingPlayer || isFacingBarrel)
            return;

        if (nextFire <= 0)
        {
            if (moveManager.CanSeePlayer() || FireBlind)
            {
                if (this.spriteRenderer.isVisible || FireOffScreen)
                {
                    // With BurstShots 3 and MaxNextFire 0.6, the first shot loads 3 and DoFire
                    // leaves 2, so the next two shots follow 0.1 s apart; after the third, the 0.6
                    // s reload stands.
                    if (this.burstCount <= 0)
                        this.burstCount = this.BurstShots;

                    DoFire();
                    this.nextFire = this.MaxNextFire * PlayerManager.Instance.EnemyReloadMultiplier;
                }
            }

            // A burst in progress overrides the reload with a 0.1 s gap.
            if (this.burstCount > 0)
                this.nextFire = 0.1f;
        }
    }

    /// <summary>
    /// Decrements the burst first, then spawns BulletCount bullets from each enabled turret and
    /// plays muzzle, sound, kickback and shell effects.
    /// </summary>
    protected virtual void DoFire()
    {
        this.burstCount--;
        if (this.leftTurret != null && fireLeft)
        {
            for (int i = 0; i < BulletCount; ++i)
            {
                var gObject = AmmoManager.Instance.GetAmmo(this.leftTurret.gameObject, this.leftTurret.transform.position, this.leftTurret.transform.rotation, fireType);

                if (ammoTracker != null)
                {
                    ammoTracker[trackerIndex] = gObject;
                    trackerIndex++;
                    if (trackerIndex == MaxTrackerCount)
                        trackerIndex = 0;
                }

                var s = gObject.GetComponent<EnemyShotScript>();
                if(s != null)
                {
                    s.healthScript = healthScript;
                    s.baseScript = this;
                }

                var rigid = gObject.GetComponent<Rigidbody2D>();
                if (rigid)
                {
                    // Adds a random sideways push along the enemy's right axis (-45 to 44) to
                    // spread the bullets.
                    rigid.AddForce((base.gameObject.transform.right * UnityEngine.Random.Range(-45, 45)));
                }
            }

            if (this.LeftMuzzleBlast != null)
                this.LeftMuzzleBlast.SetTrigger(this.anim_Fired);

            var clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = true;
            clipInfo.Origin = this.leftTurret.transform.position;
            clipInfo.SoundEffect = SoundEffects.EnemyMediumFireSound;
            clipInfo.Category = AudioClipCategory.GunShot;
            AudioManager.Instance.PlayClip(clipInfo);

            if (myrigidBody && AllowKickBack)
            {
                // Kickback pushes the enemy opposite its facing with a quarter of its speed.
                myrigidBody.AddForce((-base.gameObject.transform.up * this.speed * 0.25f));
            }

            ParticleManager.Instance().SpawnShell(leftTurret.transform.position, leftTurret.transform.rotation, true);
        }

        if (this.rightTurret != null && fireRight)
        {
            for (int i = 0; i < BulletCount; ++i)
            {
                var gObject = AmmoManager.Instance.GetAmmo(this.rightTurret.gameObject, this.rightTurret.transform.position, this.rightTurret.transform.rotation, fireType);

                var s = gObject.GetComponent<EnemyShotScript>();
                if (s != null)
                {
                    s.healthScript = healthScript;
                    s.baseScript = this;
                }

                var rigid = gObject.GetComponent<Rigidbody2D>();
                if (rigid)
                {
                    rigid.AddForce((base.gameObject.transform.right * UnityEngine.Random.Range(-45, 45)));
                }
            }

            if (this.RightMuzzleBlast != null)
                this.RightMuzzleBlast.SetTrigger(this.anim_Fired);

            var clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = true;
            clipInfo.Origin = this.rightTurret.transform.position;
            clipInfo.SoundEffect = SoundEffects.EnemyMediumFireSound;
            clipInfo.Category = AudioClipCategory.GunShot;
            AudioManager.Instance.PlayClip(clipInfo);

            if (myrigidBody && AllowKickBack)
            {
                myrigidBody.AddForce((-base.gameObject.transform.up * this.speed * 0.25f));
            }

            ParticleManager.Instance().SpawnShell(rightTurret.transform.position, rightTurret.transform.rotation, false);
        }

        // Flipping both flags swaps the firing side for the next shot.
        if (AlternateFire)
        {
            fireLeft = !fireLeft;
            fireRight = !fireRight;
        }
        // Once the enemy has fired, it no longer needs to be visible to fire again.
        this.FireOffScreen = true;
    }

    /// <summary>
    /// Only exactly axis-aligned contact normals count. Flags build up across calls until
    /// OnCollisionExit2D clears them, so a left contact and then a right contact crush the enemy
    /// with float.MaxValue damage. Enemies immune to crushing just clear the flags.
    /// </summary>
    void BarrierCollision(Collision2D other)
    {
        if(healthScript && healthScript.immuneToCrushDamage)
        {
            hitBottom = false;
            hitTop = false;
            hitRight = false;
            hitLeft = false;
            return;
        }

        var count = other.contacts.Length;
        for (var i = 0; i < count; ++i)
        {
            var contact = other.contacts[i];

            if (contact.normal.x == -1)
                hitLeft = true;
            else if (contact.normal.x == 1)
                hitRight = true;

            if (contact.normal.y == -1)
                hitTop = true;
            else if (contact.normal.y == 1)
                hitBottom = true;
        }

        if ((hitLeft && hitRight) || (hitTop && hitBottom))
        {
            if (healthScript != null)
                healthScript.ApplyEnemyDamage(float.MaxValue, FireType.Crushed);
        }
    }

    /// <summary>
    /// Sorts the collider by name prefix and tag, in this order, and reports the first match to the
    /// MovementManager. Nothing happens when the health script or moveManager is missing or the
    /// enemy is dead.
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (healthScript == null || healthScript.IsDead() || moveManager == null)
            return;

        if (other.gameObject.name.CustomStartsWith("Bar"))
        {
            moveManager.RanIntoSomething(RanIntoObject.Wall);
            BarrierCollision(other);
            return;
        }
        else if (other.gameObject.CompareTag("Player"))
        {
            AmmoManager.Instance.GetImpact(new Vector3(other.contacts[0].point.x, other.contacts[0].point.y, 0.0f), Quaternion.identity);
            if (bounceOnRam)
            {
                // Chooses the push from the sign of the contact point's world coordinates, testing
                // y before x; a point at exactly (0,0) gives no push.
                if (other.contacts[0].point.y > 0)
                {
                    myrigidBody.AddForce((base.gameObject.transform.up * this.speed * 1f));
                }
                else if (other.contacts[0].point.y < 0)
                {
                    myrigidBody.AddForce((-base.gameObject.transform.up * this.speed * 1f));
                }
                else if (other.contacts[0].point.x > 0)
                {
                    myrigidBody.AddForce((base.gameObject.transform.right * this.speed * 1f));
                }
                else if (other.contacts[0].point.x < 0)
                {
                    myrigidBody.AddForce((-base.gameObject.transform.right * this.speed * 1f));
                }
            }

            moveManager.RanIntoSomething(RanIntoObject.Player);
        }
        else if (other.gameObject.CompareTag("Enemy"))
        {
            moveManager.RanIntoSomething(RanIntoObject.AnotherEnemy);
        }
        else if (other.gameObject.CompareTag("Wall"))
        {
            moveManager.RanIntoSomething(RanIntoObject.Wall);
        }
        else if (other.gameObject.name.CustomStartsWith("Flo"))
        {
            moveManager.RanIntoSomething(RanIntoObject.Wall);
        }
        else
        {
            moveManager.RanIntoSomething(RanIntoObject.Thing);
        }
    }

    /// <summary>
    /// Continued barrier contact keeps testing for a crush.
    /// </summary>
    void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.name.CustomStartsWith("Bar"))
        {
            BarrierCollision(other);
        }
    }

    /// <summary>
    /// Leaving a barrier clears all four side flags.
    /// </summary>
    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.name.CustomStartsWith("Bar"))
        {
            hitBottom = false;
            hitTop = false;
            hitRight = false;
            hitLeft = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
    }

    /// <summary>
    /// Any trigger exit lets the enemy move again.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        doNotMove = false;
    }

    /// <summary>
    /// Draws debug labels above the enemy: a black shadow pass with guiStyle2, then the same text
    /// in white.
    /// </summary>
    public void OnGUI2()
    {
        var labelPosition = mainCamera.WorldToScreenPoint(this.transform.position);
        // Screen points start at the bottom, but GUI rectangles start at the top, so y is flipped.
        labelPosition.y = Screen.height - labelPosition.y;

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 30.0F, 80, 80),
            string.Format("{0} {1}", isFacingPlayer ? "F1" : "F0", isFacingBarrel ? "B1" : "B0"), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 20.0F, 80, 80),
            string.Format("{0}", moveManager.CanSeePlayer() ? "P1" : "P0"), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 10.0F, 80, 80),
            string.Format("{0}", moveManager.movement.Name(), moveManager.movement.MovementType(), moveManager.currentMovement), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y, 400, 80),
            string.Format("LK:{0}", moveManager.movement.LastKnownPosition()), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 10.0F, 400, 80),
            string.Format("D: {0}", moveManager.movement.GetDestination()), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 20.0F, 400, 80),
            string.Format("S: {0}", moveManager.movement.ActualSpeed()), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 30.0F, 400, 80),
            string.Format("H: {0} {1} {2} {3}", hitLeft ? "1" : "0", hitTop ? "1" : "0", hitRight ? "1" : "0", hitBottom ? "1" : "0"), guiStyle2);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 30.0F, 80, 80),
            string.Format("{0} {1}", isFacingPlayer ? "F1" : "F0", isFacingBarrel ? "B1" : "B0"), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 20.0F, 80, 80),
            string.Format("{0}", moveManager.CanSeePlayer() ? "P1" : "P0"), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y - 10.0F, 80, 80),
            string.Format("{0}", moveManager.movement.Name(), moveManager.movement.MovementType(), moveManager.currentMovement), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y, 400, 80),
            string.Format("LK:{0}", moveManager.movement.LastKnownPosition()), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 10.0F, 400, 80),
            string.Format("D: {0}", moveManager.movement.GetDestination()), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 20.0F, 400, 80),
            string.Format("S: {0}", moveManager.movement.ActualSpeed()), guiStyle);

        GUI.Label(new Rect(labelPosition.x, labelPosition.y + 30.0F, 400, 80),
            string.Format("H: {0} {1} {2} {3}", hitLeft ? "1" : "0", hitTop ? "1" : "0", hitRight ? "1" : "0", hitBottom ? "1" : "0"), guiStyle);
    }
}
