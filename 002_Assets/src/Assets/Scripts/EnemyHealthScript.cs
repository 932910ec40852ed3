/*
 * Tracks one enemy's health and drives everything that follows from damage: scaling each hit by
 * difficulty and by a squad-versus-ammo table, the hit flash and swell, stun and bubble states,
 * and the death sequence with its drops, explosions and stats. Start builds the shared ammo table
 * if it is missing, scales health by level and registers the enemy as living. Update applies the
 * class multiplier once, recomputes healthPercent every frame and runs the burn, destruction,
 * flash and swell steps. ApplyEnemyDamage handles hits; at zero health it calls Die at once for an
 * instant kill, or starts a half-second burn that UpdateDestructionEffect ends by calling Die.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;

public class EnemyHealthScript : MonoBehaviour {
    #region Private Variables
    /// <summary>
    /// Set by the reticle triggers and by mouse hover; OnGUI draws the health percentage while this
    /// is true.
    /// </summary>
    private bool showHealth;
    /// <summary>
    /// True from ActivateBubble until EndStun. While it is set, ApplyEnemyDamage ignores every hit,
    /// and it tells EndStun to restore the saved drag values and hide the bubble.
    /// </summary>
    private bool wasBubbleStun;
    private int flashIndex;
    /// <summary>
    /// nerfCount and buffCount are each lowered by one per Update and stop at zero.
    /// </summary>
    private int nerfCount;
    private int buffCount;
    /// <summary>
    /// Full health after all scaling, used as the divisor for healthPercent and as the cap in Heal.
    /// Start sets it, then Update sets it again after the class multiplier.
    /// </summary>
    private float originalHealth;
    /// <summary>
    /// Time.time at which a non-instant death began; -1 means alive. Any positive value switches
    /// UpdateDestructionEffect into its burn-then-Die branch.
    /// </summary>
    private float burnElapsedTime = -1;
    /// <summary>
    /// Time.time of the last non-lethal hit, or -1 when there is no flash. OnGUI also shows the
    /// health label while this is positive.
    /// </summary>
    private float flashElapsedTime = -1;
    /// <summary>
    /// Seconds of stun left. Stun and ActivateBubble add to it; Update subtracts frame time, clamps
    /// it at zero and calls EndStun when it runs out.
    /// </summary>
    private float stunTime;
    /// <summary>
    /// Rigidbody drag and angular drag from before a bubble stun, written back by EndStun.
    /// </summary>
    private float savedDrag;
    private float savedAngularDrag;
    /// <summary>
    /// Gap between HighlightScale and NormalScale, set in Start; a starting x scale of 2 gives 2.5
    /// - 2 = 0.5.
    /// </summary>
    private float scaleDiff;
    /// <summary>
    /// These defaults are replaced in Start by the real scale. AnimationLength is the shrink time
    /// in seconds; the grow phase uses half of it.
    /// </summary>
    private float NormalScale = 1.0f;
    private float HighlightScale = 1.0f;
    private float AnimationLength = 1.0f;
    private EnemyHelperScript helperScript;
    /// <summary>
    /// Dissolve effect on the root object; the second and third hold the effects of
    /// SecondSpritePart and ThirdSpritePart, and all are driven with the same value.
    /// </summary>
    private _2dxFX_DestroyedFX DestroyedScript;
    private _2dxFX_DestroyedFX DestroyedScript2;
    private _2dxFX_DestroyedFX DestroyedScript3;
    private SpriteRenderer render;
    private SpriteRenderer render2;
    private SpriteRenderer render3;
    /// <summary>
    /// The hit flash steps through these by flashIndex modulo the length, so it alternates black,
    /// yellow, black and so on.
    /// </summary>
    private Color[] colors = { Color.black, Color.yellow };
    /// <summary>
    /// Normal, Stunned or Dying. Stun and EndStun move between Normal and Stunned, and a
    /// non-instant lethal hit sets Dying.
    /// </summary>
    private EnemyState state;
    private EnemyBaseScript baseScript;
    private GameObject burningEffect;
    private GameObject bubbleEffect;
    private GameObject stunEffect;
    private GUIStyle guiStyle;
    private GUIStyle guiStyleBuff;
    private GUIStyle guiStyleNerf;
    /// <summary>
    /// Makes the class health multiplier in Update run once, on the first frame that baseScript is
    /// set.
    /// </summary>
    private bool setHealthForClass;
    private float healthPercent;
    /// <summary>
    /// Countdown in seconds to the next flash colour step, reset to 0.1 at each step.
    /// </summary>
    private float nextColorChange;
    private CameraScript cameraScript;
    private Camera mainCamera;
    #endregion

    #region Inspector Variables
    /// <summary>
    /// The drop flags are read by Die, which overwrites them and forces an ammo chest when the
    /// player is low on ammo.
    /// </summary>
    [HideInInspector]
    public bool GiveAmmo;
    [HideInInspector]
    public bool GiveHealth;
    [HideInInspector]
    public bool GiveBomb;
    [HideInInspector]
    public bool died;
    [HideInInspector]
    public bool GiveLife;
    /// <summary>
    /// Scale produced by UpdateHitSwell; this script only writes it and never applies it to the
    /// transform.
    /// </summary>
    [HideInInspector]
    public float HitScale = 1.0f;
    /// <summary>
    /// HitTime marks the start of the grow phase of the hit swell and ShrinkTime the start of the
    /// shrink phase; -1 means that phase is idle.
    /// </summary>
    [HideInInspector]
    public float HitTime = -1.0f;
    [HideInInspector]
    public float ShrinkTime = -1.0f;

    [Header("Health Settings")]
    public float health = 4;
    public bool ImmuneToRedBarrels;
    public bool IsBlocker;
    public bool DestroyHangerWall;
    public MovementManager moveManager;

    public bool immuneToCrushDamage;
    public bool immuneToBubble;
    public EnemySquadType Squad;
    [Header("Misc Settings")]
    public GameObject EnemyHelperPrefab;
    public EnemyExplosionSize ExplosionSize;

    [Header("Create on death")]
    public List<GameObject> SpawnPoints = new List<GameObject>();
    public GameObject SecondSpritePart;
    public GameObject ThirdSpritePart;

    public _2dxFX_DestroyedFX[] OtherDestroyFxArray;

    /// <summary>
    /// Spawned once at each entry of SpawnPoints when this enemy dies; nothing is spawned while it
    /// is null.
    /// </summary>
    public GameObject EnemyPrefab;
    /// <summary>
    /// Die destroys the object when this is true and only deactivates it otherwise.
    /// </summary>
    public bool ActuallyDestroy;
    #endregion

    #region Primary Methods
    /// <summary>
    /// Reads health directly, so it is true as soon as a lethal hit lands, even during the burn
    /// that comes before Die.
    /// </summary>
    public bool IsDead()
    {
        return health <= 0;
    }

    public void InPlayerSight(bool inSight)
    {
        moveManager.InPlayerSight(inSight);
    }

    /// <summary>
    /// Returns the value cached by the last Update, so it lags a hit taken during the current
    /// frame.
    /// </summary>
    public float HealthPercentage()
    {
        return healthPercent;
    }

    /// <summary>
    /// Traps a Normal-class enemy in a bubble for 120 more seconds of stun, lowers its drag, shoves
    /// it backwards and shows a bubble copy of its sprite. EndStun undoes this once stunTime runs
    /// out.
    /// </summary>
    public void ActivateBubble()
    {
        if (baseScript == null || baseScript.enemyClass != EnemyClass.Normal || immuneToBubble) // only little guys can be bubbled
        {
            return;
        }

        // Adds to any stun time already left rather than replacing it.
        stunTime += 120.0f;
        state = EnemyState.Stunned;
        baseScript.IsStunned = true;

        if (baseScript.myrigidBody != null)
        {
            // The old drag values are saved so EndStun can restore them; the low values let the
            // shove below carry the enemy much further.
            savedDrag = baseScript.myrigidBody.drag;
            savedAngularDrag = baseScript.myrigidBody.angularDrag;
            baseScript.myrigidBody.drag = 0.4f;
            baseScript.myrigidBody.angularDrag = 0.005f;

            // Pushes opposite the enemy's up direction with force 800 and adds a random torque in
            // the range -5 to 5.
            baseScript.myrigidBody.AddForce(-gameObject.transform.up * 800.0f);
            baseScript.myrigidBody.AddTorque((UnityEngine.Random.value - 0.5f) * 10.0f);
        }

        wasBubbleStun = true;

        // Made once and reused. It copies the current sprite and is parented so it moves with the
        // enemy.
        if (bubbleEffect == null)
        {
            bubbleEffect = Instantiate(helperScript.BubbleEffectPrefab, transform.position, gameObject.transform.rotation) as GameObject;
            bubbleEffect.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
            bubbleEffect.transform.parent = gameObject.transform;
        }

        bubbleEffect.SetActive(true);
    }

    public bool IsBoss()
    {
        if (baseScript)
        {
            return baseScript.IsBoss;
        }

        return false;
    }

    /// <summary>
    /// Stun time stacks, so two calls with the default each add 2 seconds for 4 in total. Enemies
    /// without a baseScript and bosses are ignored.
    /// </summary>
    public void Stun(int time = 2, bool force = false)
    {
        if (baseScript == null)
        {
            return;
        }

        if (baseScript.IsBoss)
        {
            // can't stun bosses
            return;
        }


        // Only the change from Normal turns off the dissolve effects and sets Stunned; an enemy
        // that is already Stunned or Dying keeps its state but still gets the effect and the extra
        // time.
        if (state == EnemyState.Normal)
        {
            // stop core burning
            if (DestroyedScript != null)
            {
                DestroyedScript.enabled = false;
            }

            // stop body burning
            if (DestroyedScript2 != null)
            {
                DestroyedScript2.enabled = false;
            }

            // stop the drone part (for pulsar)
            if (DestroyedScript3 != null)
            {
                DestroyedScript3.enabled = false;
            }

            foreach (var otherDestroy in OtherDestroyFxArray)
            {
                otherDestroy.enabled = false;
            }

            state = EnemyState.Stunned;
            baseScript.IsStunned = true;
        } 
            
        // The stun overlay is made on the first stun, copies the current sprite and is parented to
        // the enemy.
        if (stunEffect == null)
        {
            stunEffect = Instantiate(helperScript.StunEffectPrefab, transform.position, gameObject.transform.rotation) as GameObject;
            stunEffect.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
            stunEffect.transform.parent = gameObject.transform;
        }

        stunEffect.SetActive(true);
        stunTime += time;
    }

    /// <summary>
    /// Called by Update when stunTime reaches zero. It returns to Normal only from Stunned, so a
    /// Dying enemy stays Dying.
    /// </summary>
    public void EndStun()
    {
        if (baseScript == null)
        {
            return;
        }

        if (stunEffect)
        {
            stunEffect.SetActive(false);
        }
        if (state == EnemyState.Stunned)
        {
            state = EnemyState.Normal;
            baseScript.IsStunned = false;
        }


        if (wasBubbleStun)
        {
            if (baseScript.myrigidBody != null)
            {
                baseScript.myrigidBody.drag = savedDrag;
                baseScript.myrigidBody.angularDrag = savedAngularDrag;
            }

            bubbleEffect.SetActive(false);
            wasBubbleStun = false;
        }
    }

    /// <summary>
    /// Sets up the GUI styles and scales, finds the enemy parts and their effects, scales health by
    /// multiplier and level, makes the hidden burning overlay and registers the enemy as living.
    /// </summary>
    public void Start()
    {
        // The damage table is stored on PlayerManager and shared by all enemies, so only the first
        // enemy to start builds it.
        if (PlayerManager.Instance.ammoMapping == null)
        {
            CreateAmmoMapping();
        }

        // find the camera
        cameraScript = GameObject.Find("Main Camera").GetComponent<CameraScript>();

        // setup the countdown gui style
        guiStyle = new GUIStyle();
        guiStyle.fontSize = PlayerManager.Instance.FontSize;
        guiStyle.font = PlayerManager.Instance.myFont;
        guiStyle.alignment = TextAnchor.MiddleCenter;
        guiStyle.normal.textColor = new Color(0.6f, 0.6f, 0.6f);

        // setup the buff gui style
        guiStyleBuff = new GUIStyle();
        guiStyleBuff.fontSize = PlayerManager.Instance.FontSize * 2;
        guiStyleBuff.font = PlayerManager.Instance.myFont;
        guiStyleBuff.alignment = TextAnchor.MiddleCenter;
        guiStyleBuff.normal.textColor = Color.green;

        // setup the nerf gui style
        guiStyleNerf = new GUIStyle();
        guiStyleNerf.fontSize = PlayerManager.Instance.FontSize * 2;
        guiStyleNerf.font = PlayerManager.Instance.myFont;
        guiStyleNerf.alignment = TextAnchor.MiddleCenter;
        guiStyleNerf.normal.textColor = Color.red;

        // calculate scale diff
        NormalScale = gameObject.transform.localScale.x;
        // The hit swell grows toward 1.25 times the starting x scale; a starting scale of 2 gives
        // a highlight of 2.5.
        HighlightScale = gameObject.transform.localScale.x * 1.25f;
        scaleDiff = HighlightScale - NormalScale;

        // The root dissolve effect is enabled at once; UpdateDestructionEffect then feeds it a
        // value that stays 0 at full health.
        DestroyedScript = gameObject.GetComponent<_2dxFX_DestroyedFX>();

        if (DestroyedScript)
        {
            DestroyedScript.enabled = true;
        }

        baseScript = gameObject.GetComponent<EnemyBaseScript>();

        // When the root has no EnemyBaseScript, the second sprite part supplies it, and only in
        // this case are the effects of the second part, the third part and OtherDestroyFxArray
        // looked up or enabled here.
        if (baseScript == null && SecondSpritePart != null)
        {
            baseScript = SecondSpritePart.GetComponent<EnemyBaseScript>();
            DestroyedScript2 = SecondSpritePart.GetComponent<_2dxFX_DestroyedFX>();

            if (DestroyedScript2)
            {
                DestroyedScript2.enabled = true;
            }

            if (ThirdSpritePart)
            {
                DestroyedScript3 = ThirdSpritePart.GetComponent<_2dxFX_DestroyedFX>();

                if (DestroyedScript3)
                {
                    DestroyedScript3.enabled = true;
                }
            }

            foreach (var destroy in OtherDestroyFxArray)
            {
                destroy.enabled = true;
            }
        }

        render = gameObject.GetComponent<SpriteRenderer>();

        if (SecondSpritePart != null)
        {
            render2 = SecondSpritePart.GetComponent<SpriteRenderer>();
        }

        if (ThirdSpritePart != null)
        {
            render3 = ThirdSpritePart.GetComponent<SpriteRenderer>();
        }

        // The helper prefab holds every effect, drop and explosion prefab used below, so
        // EnemyHelperPrefab must be assigned.
        helperScript = EnemyHelperPrefab.GetComponent<EnemyHelperScript>();
        health *= PlayerManager.Instance.EnemyHealthMultiplier;

        // increase health based on level (tutorial take effect, not matching to level
        int expectedStrength = 0;

        // Each strength maps to the level at which it is expected to appear. Light and Any map to
        // 1, Medium to 4 and Heavy to 7; any other value leaves 0.
        if (baseScript != null)
        {
            switch (baseScript.Strength)
            {
                case EnemyStrength.Light:
                    expectedStrength = 1;
                    break;
                case EnemyStrength.Medium:
                    expectedStrength = 4;
                    break;
                case EnemyStrength.Heavy:
                    expectedStrength = 7;
                    break;
                case EnemyStrength.Any:
                    expectedStrength = 1;
                    break;
                default:
                    break;
            }
        }

        // Example: base health 4 with multiplier 1, level 5, Medium strength. That gives 5 - 4 = 1
        // increment, so health becomes 4 * 1.35 = 5.4. At level 4 or lower it stays 4.
        int incrementCount = PlayerManager.Instance.CurrentLevel - expectedStrength;

        if (incrementCount >= 1 && PlayerManager.Instance.Mode != GameMode.Tutorial)
        {
            health *= 1 + incrementCount * 0.35f;
        }

        // Saved before the class multiplier; Update overwrites it once that multiplier is applied.
        originalHealth = health;
        // Copy of the enemy sprite kept hidden; UpdateBurningEffect shows it when health drops
        // below 65 percent.
        burningEffect = Instantiate(helperScript.BurningEffectPrefab, transform.position, gameObject.transform.rotation) as GameObject;
        burningEffect.GetComponent<SpriteRenderer>().sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
        burningEffect.transform.parent = gameObject.transform;
        burningEffect.SetActive(false);

        // Removed again by ApplyEnemyDamage on a lethal hit, not on destroy.
        LevelManager.Instance.CurrentStats.CurrentLivingEnemies.Add(this.gameObject);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // A reticle inside the trigger shows the health label until it leaves.
        if (other.gameObject.CompareTag("Reticle"))
        {
            showHealth = true;
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Reticle"))
        {
            showHealth = false;
        }
    }

    /// <summary>
    /// Ram damage comes from baseScript.RamDamage. It is skipped after death, for colliders whose
    /// name CustomStartsWith matches "shield", when the player is immune to ram damage, or when
    /// either script is missing.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (died)
        {
            return;
        }


        // only rammers try to run into the player
        if (other.gameObject.CompareTag("Player") && !other.collider.name.CustomStartsWith("shield"))
        {
            var playerHealthScript = other.gameObject.GetComponent<PlayerHealthScript>();

            if (PlayerManager.Instance.ImmuneToRamDamage == false && playerHealthScript != null && baseScript != null)
            {
                playerHealthScript.ApplyDamage(baseScript.RamDamage, EnemyFireType.Ramming, this);
            }

        }       
    }

    /// <summary>
    /// Removes every object tagged HangerWall. Random.Range(0, 2) returns 0 or 1, so about half of
    /// them get a medium explosion, followed by one strong shake and a heavy explosion sound.
    /// </summary>
    private void DestroyHangerWalls()
    {
        var hangerWalls = GameObject.FindGameObjectsWithTag("HangerWall");

        for (int i = 0; i < hangerWalls.Length; i++)
        {
            if (Random.Range(0, 2) == 0)
            {
                Instantiate(helperScript.MediumExplosionPrefab, hangerWalls[i].transform.position, Quaternion.identity);
            }

            Destroy(hangerWalls[i]);
        }

        PlayerManager.Instance.SetShake(40, gameObject.GetComponent<SpriteRenderer>());

        var clipInfo = AudioManager.Instance.GetClipInfo();
        clipInfo.AlterPitch = true;
        clipInfo.Origin = transform.position;
        clipInfo.SoundEffect = SoundEffects.HeavyEnemyExplodeSound;
        clipInfo.Category = AudioClipCategory.Explosion;
        AudioManager.Instance.PlayClip(clipInfo);
    }
    /// <summary>
    /// Runs the death work once: shockwave, tutorial event, spawns, map and player effects, boss
    /// count, sound, scorch, debris, item drops, explosion, then notifies baseScript and removes
    /// the object.
    /// </summary>
    private void Die()
    {
        // Die can be reached both from an instant kill and from the burn in
        // UpdateDestructionEffect, so this guard stops a second run.
        if (died)
        {
            return;
        }

        died = true;


        // Viewport coordinates run from 0 to 1 across the camera view, which is the space
        // ShockWave receives here.
        var viewPortPos = Camera.main.WorldToViewportPoint(transform.position);
        cameraScript.ShockWave(viewPortPos.x, viewPortPos.y);


        EventManager.Instance.FireEvent(GameEvent.TutorialEvent, (int)TutorialEventType.EnemyDeath);

        var colliderA = GetComponent<Collider>();

        if (colliderA)
        {
            colliderA.enabled = false;
        }    

        if (DestroyHangerWall)
        {
            DestroyHangerWalls();
        }

        // Spawns run before the object is removed, since they use the positions of SpawnPoints.
        CreateOnDeathEnemies();
        if (moveManager != null)
        {
            // The cell holds x and y, while the map is indexed by row then column, hence [y, x].
            var cell = this.moveManager.GetCell();
            LevelManager.Instance.CurrentMap.Map[(int)cell.y, (int)cell.x].EnemyCount--;
        }

        // Random.Range(0, 10) returns 0 to 9, so the heal of 0.5 has a 1 in 10 chance.
        if (PlayerManager.Instance.KillingEnemiesHealYou && Random.Range(0, 10) == 0)
        {
            PlayerManager.Instance.Health += 0.5f;
        }

        if (PlayerManager.Instance.RadiationOnEachKill && PlayerManager.Instance.Mode != GameMode.Arena)
        {
            PlayerManager.Instance.RadiationDamage += 0.1f;
        }

        // GetBaseScript is used here instead of the cached baseScript; a boss death lowers the
        // remaining count and resets BossCurrentRoom.
        var enemyBase = EnemyBaseScript.GetBaseScript(gameObject);

        if (enemyBase != null && enemyBase.IsBoss)
        {
            LevelManager.Instance.CurrentStats.BossesRemaining--;
            PlayerManager.Instance.BossCurrentRoom = 0;
        }

        var clipInfo = AudioManager.Instance.GetClipInfo();
        clipInfo.AlterPitch = true;
        clipInfo.Origin = transform.position;
        clipInfo.SoundEffect = SoundEffects.ExplodeSound;

        // Sizes that match no case keep the generic ExplodeSound set above.
        switch (ExplosionSize)
        {
            case EnemyExplosionSize.ExtraSmall:
                clipInfo.SoundEffect = SoundEffects.SmallEnemyExplodeSound;
                break;
            case EnemyExplosionSize.Small:
                clipInfo.SoundEffect = SoundEffects.MediumEnemyExplodeSound;
                break;
            case EnemyExplosionSize.Medium:
            case EnemyExplosionSize.Large:
            case EnemyExplosionSize.ExtraLarge:
                clipInfo.SoundEffect = SoundEffects.HeavyEnemyExplodeSound;
                break;
        }
        clipInfo.Category = AudioClipCategory.Explosion;
        AudioManager.Instance.PlayClip(clipInfo);
        LevelManager.Instance.CurrentStats.EnemiesKilled++;

        // create scorch
        Instantiate(helperScript.ScorchPrefab, transform.position, Quaternion.Euler(0, 0, Random.Range(-180, 180)));


        // create debris
        var debris = Instantiate(helperScript.DebrisPrefab, transform.position, Quaternion.identity) as GameObject;

        // Debris pieces grow with size: 1, 3, 5, 7 and 9 from ExtraSmall to ExtraLarge; any other
        // size keeps the prefab's own count.
        switch (ExplosionSize)
        {
            case EnemyExplosionSize.ExtraSmall:
                debris.GetComponent<DebrisMasterScript>().DebrisCount = 1;
                break;

            case EnemyExplosionSize.Small:
                debris.GetComponent<DebrisMasterScript>().DebrisCount = 3;
                break;

            case EnemyExplosionSize.Medium:
                debris.GetComponent<DebrisMasterScript>().DebrisCount = 5;
                break;

            case EnemyExplosionSize.Large:
                debris.GetComponent<DebrisMasterScript>().DebrisCount = 7;
                break;

            case EnemyExplosionSize.ExtraLarge:
                debris.GetComponent<DebrisMasterScript>().DebrisCount = 9;
                break;
        }

        // Stays true only while nothing has dropped, and gates the fire debris further down.
        var doItemDrop = true;

        // Healer and shield enemies always drop something. A healer flagged GiveLife gives an
        // extra life one time in ten while LifeGiven is false, and otherwise drops a health
        // pickup.
        if (moveManager != null && moveManager.HealerOrShield)
        {
            doItemDrop = false;
            if (Squad == EnemySquadType.Healer && !PlayerManager.Instance.LifeGiven && GiveLife && Random.Range(0, 10) == 0)
            {
                PlayerManager.Instance.LifeGiven = true;
                Instantiate(helperScript.LifePrefab, transform.position, Quaternion.identity);
            }
            else
            {
                Instantiate(helperScript.HealthImprovementPrefab, transform.position, Quaternion.identity);
            }
        }
        else
        {
            // A player with no ammo, or fewer than 25 rounds in total, always gets an ammo chest,
            // and the bomb and health flags are cleared.
            if (!PlayerManager.Instance.PlayerHasAmmo() || PlayerManager.Instance.GetTotalAmmoCount() < 25)
            {
                GiveAmmo = true;
                GiveBomb = false;
                GiveHealth = false;
            }

            // The flags are checked separately, so more than one chest can drop from a single
            // enemy.
            if (GiveAmmo)
            {
                doItemDrop = false;
                Instantiate(helperScript.AmmoChestPrefab, transform.position, Quaternion.identity);
            }
                


            if (GiveBomb)
            {
                doItemDrop = false;
                Instantiate(helperScript.BombChestPrefab, transform.position, Quaternion.identity);
            }
                


            // Health pickups from this flag never drop in Arena mode.
            if (GiveHealth && PlayerManager.Instance.Mode != GameMode.Arena)
            {
                doItemDrop = false;
                Instantiate(helperScript.HealthImprovementPrefab, transform.position, Quaternion.identity);
            }
                

            
        }

        PlayerManager.Instance.SetShake(20, gameObject.GetComponent<SpriteRenderer>());
        // create explosion
        switch (ExplosionSize)
        {
            case EnemyExplosionSize.Small:
            case EnemyExplosionSize.ExtraSmall:
                Instantiate(helperScript.SmallExplosionPrefab, transform.position, Quaternion.identity);
                break;
            case EnemyExplosionSize.Medium:
                Instantiate(helperScript.MediumExplosionPrefab, transform.position, Quaternion.identity);
                break;
            case EnemyExplosionSize.Large:
            case EnemyExplosionSize.ExtraLarge:
                Instantiate(helperScript.LargeExplosionPrefab, transform.position, Quaternion.identity);
                break;
        }

        // Random.Range(0, 3) != 0 holds for 1 and 2, so fire debris appears two times in three
        // when no item dropped.
        if (doItemDrop && Random.Range(0, 3) != 0)
        {
            switch (ExplosionSize)
            {
                case EnemyExplosionSize.ExtraSmall:
                    Instantiate(helperScript.SmallFireDebris, transform.position, Quaternion.identity);
                    break;
                case EnemyExplosionSize.Small:
                case EnemyExplosionSize.Medium:
                    Instantiate(helperScript.MediumFireDebris, transform.position, Quaternion.identity);
                    break;
                case EnemyExplosionSize.Large:
                case EnemyExplosionSize.ExtraLarge:
                    Instantiate(helperScript.FireDebris, transform.position, Quaternion.identity);
                    break;
            }
        }

        // baseScript is told about the death and then disabled so it stops updating.
        if (baseScript)
        {
            baseScript.Destroyed();
            baseScript.enabled = false;
        }

        // When the object is only deactivated, died stays true, so a later Die call on it does
        // nothing.
        if (ActuallyDestroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
    }

    public void BeginShield()
    {
        immuneToCrushDamage = true;
    }

    public void EndShield()
    {
        immuneToCrushDamage = false;
    }

    /// <summary>
    /// Restores 40 percent of full health, capped at full. With a full health of 10 and 8 left,
    /// health rises to 12 and is clamped back to 10.
    /// </summary>
    public void Heal()
    {
        health += originalHealth * 0.4f;

        if (health > originalHealth)
        {
            health = originalHealth;
        }
    }

    private float DamageMultiplier(FireType fireType)
    {
        return 1.0f;
    }

    /// <summary>
    /// XP is the size base times the squad multiplier times the class multiplier, cut to an int. A
    /// Medium rammer champion gives 2 * 40 * 2 = 160; without baseScript the class multiplier stays
    /// 1.
    /// </summary>
    private int GetXP()
    {
        float baseXp = 1.0f;
        float squadMultiplier = 1.0f;
        float classMultiplier = 1.0f;

        switch (ExplosionSize)
        {
            case EnemyExplosionSize.ExtraSmall:
            case EnemyExplosionSize.Small:
                baseXp = 1.0f;
                break;

            case EnemyExplosionSize.Medium:
                baseXp = 2.0f;
                break;

            case EnemyExplosionSize.Large:
                baseXp = 4.0f;
                break;

            case EnemyExplosionSize.ExtraLarge:
                baseXp = 6.0f;
                break;

            default:
                break;
        }

        switch (Squad)
        {
            case EnemySquadType.Runner:
                squadMultiplier = 5.0f;
                break;

            case EnemySquadType.Shield:
            case EnemySquadType.Healer:
                squadMultiplier = 20.0f;
                break;

            case EnemySquadType.Pulsar:
            case EnemySquadType.Drone:
                squadMultiplier = 25.0f;
                break;

            case EnemySquadType.Rammer:
                squadMultiplier = 40.0f;
                break;

            case EnemySquadType.Bomber:
                squadMultiplier = 35.0f;
                break;

            case EnemySquadType.Blocker:
                squadMultiplier = 50.0f;
                break;

            case EnemySquadType.Shooter:
                squadMultiplier = 60.0f;
                break;

            case EnemySquadType.MiniBoss:
                squadMultiplier = 80.0f;
                break;

            case EnemySquadType.Boss:
                squadMultiplier = 100.0f;
                break;

            default:
                break;
        }

        if (baseScript)
        {
            switch (baseScript.enemyClass)
            {
                case EnemyClass.Normal:
                    classMultiplier = 1.0f;
                    break;

                case EnemyClass.Champion:
                    classMultiplier = 2.0f;
                    break;

                case EnemyClass.Elite:
                    classMultiplier = 4.0f;
                    break;

                default:
                    break;
            }
        }

        return (int)(baseXp * squadMultiplier * classMultiplier);
    }

    /// <summary>
    /// Non-empty results end in a space, ready to be placed before the squad name in a kill
    /// message.
    /// </summary>
    public string ClassToString(EnemyClass ec)
    {
        switch (ec)
        {
            case EnemyClass.Normal:
                return string.Empty;

            case EnemyClass.Champion:
                return "champion ";

            case EnemyClass.Elite:
                return "elite ";

            default:
                break;
        }

        return string.Empty;
    }

    public string SquadToString(EnemySquadType est)
    {
        switch (est)
        {
            case EnemySquadType.Rammer:
                return "rammer";

            case EnemySquadType.Runner:
                return "runner";

            case EnemySquadType.Blocker:
                return "blocker";

            case EnemySquadType.Shield:
                return "shield drone";

            case EnemySquadType.Healer:
                return "healing drone";

            case EnemySquadType.Shooter:
                return "fighter";

            case EnemySquadType.Pulsar:
                return "pulsar";

            case EnemySquadType.Bomber:
                return "bomber";

            case EnemySquadType.Drone:
                return "drone";

            // The mini boss name depends on the level: level 3 gives X, level 6 gives X-2 and any
            // other level gives X-3.
            case EnemySquadType.MiniBoss:
                if (PlayerManager.Instance.CurrentLevel == 3)
                {
                    return "ultra fighter X";
                }
                if (PlayerManager.Instance.CurrentLevel == 6)
                {
                    return "ultra fighter X-2";
                }
                return "ultra fighter X-3";

            case EnemySquadType.Boss:
                return "boss stage";

            default:
                break;
        }

        return "enemy";
    }

    /// <summary>
    /// Applies one hit. It ignores dead, dying, bubbled or damage-immune enemies, scales the
    /// damage, subtracts it, and on a lethal hit records the stats, reports the kill and either
    /// dies at once or starts the burn.
    /// </summary>
    public void ApplyEnemyDamage(float d, FireType fireType)
    {
        if (health <= 0 || died || wasBubbleStun)
        {
            return;
        }

        if (baseScript)
        {
            // onScreenAge below ImmuneToDamageLength gives a grace period, such as the 0.55
            // seconds set on enemies spawned at death.
            if (baseScript.DoesNotTakeDamage || 
                baseScript.onScreenAge < baseScript.ImmuneToDamageLength)
            {
                return;
            }
        }

        // The float.MaxValue marker is read before scaling changes it; on Easy, 1.5 times
        // float.MaxValue becomes infinity.
        var instantKill = d == float.MaxValue;

        // scale damage based on diffculty
        switch (PlayerManager.Instance.persistent.Difficulty)
        {
            case Difficulty.Easy:
                d *= 1.5f;
                break;

            case Difficulty.Normal:
                break;

            case Difficulty.Hard:
                d /= 2.0f;
                break;

            default:
                break;
        }

        // scale damage based on fire type
        var ammoScale = GetAmmoScale(Squad, fireType);
        d *= ammoScale;

        if (ammoScale < 1)
        {
            var go = Instantiate(helperScript.NerfPrefab) as GameObject;

            if (go)
            {
                var script = go.GetComponent<FollowPlayerScript>();

                if (script)
                {
                    // Both markers are attached to this enemy's transform through their player
                    // field.
                    script.player = transform;
                }
            }

        }
        else if (ammoScale > 1)
        {
            var go = Instantiate(helperScript.BuffPrefab) as GameObject;

            if (go)
            {
                var script = go.GetComponent<FollowPlayerScript>();

                if (script)
                {
                    script.player = transform;
                }
            }


        }

        // Each hit restarts the grow phase of the swell and cancels any shrink in progress.
        HitTime = Time.time;
        ShrinkTime = -1;
        health -= d;
        LevelManager.Instance.CurrentStats.BulletsHit++;

        // The enemy is appended only when the list already has entries and its last entry is
        // another object, so hits in a row on the same enemy are not added again.
        if (LevelManager.Instance.CurrentStats.LastHitEnemies.Count > 0 && 
            LevelManager.Instance.CurrentStats.LastHitEnemies[LevelManager.Instance.CurrentStats.LastHitEnemies.Count - 1] != gameObject)
        {
            LevelManager.Instance.CurrentStats.LastHitEnemies.Add(gameObject);
        }

        var hitBase = EnemyBaseScript.GetBaseScript(gameObject);

        if (hitBase != null)
        {
            hitBase.WasHit();
        }

        // Later calls return at the health check above, so this block runs only once per enemy.
        if (health <= 0)
        {
            // notify that guy died
            if (baseScript)
            {
                baseScript.Died();
            }

            if (fireType == FireType.Crushed)
            {
                // getting crushed
                LevelManager.Instance.AddInfo(Squad.ToString() + " was crushed", InfoType.General);
            }
            else
            {
                if (baseScript)
                {
                    LevelManager.Instance.AddInfo("Killed " + ClassToString(baseScript.enemyClass) + " " + SquadToString(Squad), InfoType.Kill);
                }
            }

            // make fire type death count
            var ft = fireType;

            if (fireType == FireType.ScatterPellet)
            {
                ft = FireType.Scatter;
            }
            else if (fireType == FireType.ShotgunPellet)
            {
                ft = FireType.Shotgun;
            }

            PlayerManager.Instance.persistent.DeathsByFireType[(int)ft]++;
            var weaponType = fireType;

            if (fireType == FireType.ScatterPellet)
            {
                weaponType = FireType.Scatter;
            }
            else if (fireType == FireType.ShotgunPellet)
            {
                weaponType = FireType.Shotgun;
            }

            // Only fire types ordered before TimedSlowNotUpdated count toward kill, XP and ammo
            // stats. The unlock fires when a weapon's count equals AmmoUnlockCount exactly, so
            // once per weapon, and never for Basic.
            if ((int)weaponType < (int)FireType.TimedSlowNotUpdated)
            {
                StatsManager.Instance.SendAmmoKillCount(fireType, weaponType);
                StatsManager.Instance.IncrementStat(StatType.Kills, 1);
                StatsManager.Instance.IncrementStat(StatType.Experience, GetXP());

                if (PlayerManager.Instance.persistent.DeathsByFireType[(int)weaponType] == PlayerManager.Instance.AmmoUnlockCount && 
                    (int)weaponType < (int)FireType.TimedSlowNotUpdated && weaponType != FireType.Basic)
                {
                    PlayerManager.Instance.persistent.ShowAmmoSelector = true;
                    PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockInitialAmmo, (int)weaponType);
                }
            }

            // play the crackling sound
            var clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = false;
            clipInfo.Origin = transform.position;
            clipInfo.SoundEffect = SoundEffects.FireCrackleSound;
            clipInfo.Category = AudioClipCategory.Ambient;
            AudioManager.Instance.PlayClip(clipInfo);

            // An instant kill skips the burn; any other lethal hit sets Dying and starts the
            // half-second burn in UpdateDestructionEffect.
            if (instantKill)
            {
                Die();
            }
            else
            {
                burnElapsedTime = Time.time;
                state = EnemyState.Dying;

                // The part effects are turned back on only when the root has a dissolve effect.
                if (DestroyedScript)
                {
                    DestroyedScript.enabled = true;

                    if (DestroyedScript2 != null)
                    {
                        DestroyedScript2.enabled = true;
                    }

                    if (DestroyedScript3 != null)
                    {
                        DestroyedScript3.enabled = true;
                    }

                    foreach (var otherDestroy in OtherDestroyFxArray)
                    {
                        otherDestroy.enabled = true;
                    }
                }
                
            }

            LevelManager.Instance.CurrentStats.CurrentLivingEnemies.Remove(this.gameObject); // not using destroy so reduce here
        }
        else
        {
            // A non-lethal hit restarts the 0.75 second colour flash.
            flashElapsedTime = Time.time;
        }
    }

    /// <summary>
    /// The burning overlay shows while health is below 65 percent and hides again if healing lifts
    /// it back to 65 or more.
    /// </summary>
    private void UpdateBurningEffect()
    {
        if (healthPercent < 0.65)
        {
            if (!burningEffect.activeSelf)
            {
                burningEffect.SetActive(true);
            }
        }
        else
        {
            if (burningEffect.activeSelf)
            {
                burningEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// While alive, this sets the dissolve amount of every part from health. During the death burn
    /// it raises that amount for half a second while the enemy grows, and then calls Die.
    /// </summary>
    private void UpdateDestructionEffect()
    {
        if (burnElapsedTime <= 0)
        {
            // update the destroyed thing
            var destroyed = 0.0f;

            // Dissolve rises from 0.2 just below full health to 0.4 at zero; at 50 percent it is
            // 0.2 + 0.2 * 0.5 = 0.3. Full health gives 0.
            if (healthPercent < 1.0f)
            {
                destroyed = 0.2f + 0.2f * (1.0f - healthPercent);
            }

            if (healthPercent > 0.0f)
            {
                if (DestroyedScript != null)
                {
                    DestroyedScript.Destroyed = destroyed;
                }                
            }

            if (DestroyedScript != null)
            {
                DestroyedScript.enabled = true;
                DestroyedScript.Destroyed = destroyed;
            }

            if (DestroyedScript2 != null)
            {
                DestroyedScript2.enabled = true;
                DestroyedScript2.Destroyed = destroyed;
            }

            if (DestroyedScript3 != null)
            {
                DestroyedScript3.enabled = true;
                DestroyedScript3.Destroyed = destroyed;
            }

            foreach (var destroy in OtherDestroyFxArray)
            {
                destroy.enabled = true;
                destroy.Destroyed = destroyed;
            }
        }
        else if (burnElapsedTime > 0)
        {
            // The burn lasts while less than 0.5 seconds have passed. Without a root dissolve
            // effect the else branch runs on the first burn frame, so Die happens at once.
            if (burnElapsedTime + 0.5f > Time.time && DestroyedScript != null)
            {
                var increment = 0.02f;
                if (DestroyedScript.Destroyed < 0.3f)
                {
                    // Below 0.3 the step depends on frame time: at 60 frames per second, 0.2 *
                    // 0.0167 * 100 is about 0.33 per frame. From 0.3 on, each frame adds a fixed
                    // 0.02.
                    increment = 0.2f * Time.deltaTime * 100.0f;
                }
                DestroyedScript.Destroyed += increment;

                if (DestroyedScript2 != null)
                {
                    DestroyedScript2.Destroyed += increment;
                }

                if (DestroyedScript3 != null)
                {
                    DestroyedScript3.Destroyed += increment;
                }

                foreach (var destroy in OtherDestroyFxArray)
                {
                    destroy.Destroyed += increment;
                }

                // All three axes are set from the x scale, which grows by 0.7 per second during
                // the burn.
                var scale = transform.localScale.x + (0.7f * Time.deltaTime);
                transform.localScale = new Vector3(scale, scale, scale);
            }
            else
            {
                Die();
            }
        }
    }

    /// <summary>
    /// For 0.75 seconds after a non-lethal hit, every part alternates through colors every 0.1
    /// seconds; after that all parts go back to white and the flash is cleared.
    /// </summary>
    private void UpdateHitFlash()
    {
        if (flashElapsedTime > 0)
        {
            // The countdown starts at 0 on the first flash, so the first colour change happens on
            // the first frame.
            nextColorChange -= Time.deltaTime;

            if (Time.time < flashElapsedTime + 0.75f)
            {
                if (nextColorChange <= 0)
                {
                    nextColorChange = 0.1f;
                    render.color = colors[flashIndex % colors.Length];
                    if (render2 != null)
                    {
                        render2.color = colors[flashIndex % colors.Length];
                    }

                    if (render3 != null)
                    {
                        render3.color = colors[flashIndex % colors.Length];
                    }


                    flashIndex++;
                }
            }
            else
            {
                render.color = Color.white;

                if (render2 != null)
                {
                    render2.color = Color.white;
                }

                if (render3 != null)
                {
                    render3.color = Color.white;
                }


                flashElapsedTime = -1;
            }
        }
    }

    /// <summary>
    /// Computes the elastic grow-and-shrink for enemies whose base script asks for swellOnHit, and
    /// only while they are not burning. Grow and shrink run one after the other and write their
    /// result to HitScale.
    /// </summary>
    private void UpdateHitSwell()
    {
        var scale = transform.localScale.x;

        if (baseScript && baseScript.swellOnHit)
        {
            if (HitTime > 0 && burnElapsedTime <= 0)
            {
                var scaleStart = scale;
                // The change needed to reach HighlightScale from the current scale. With
                // NormalScale 1, HighlightScale 1.25 and a current scale of 1.1, it is 0.25 - 0.1
                // = 0.15.
                var scaleEnd = scaleDiff - (scale - NormalScale); 
        
                var newScale = (float)Easing.ElasticEaseOut((Time.time - HitTime), scaleStart, scaleEnd, AnimationLength / 2.0f);
                HitScale = newScale;

                // After half of AnimationLength the grow phase ends and the shrink phase starts
                // from HighlightScale.
                if (Time.time - HitTime > AnimationLength / 2.0f)
                {
                    HitTime = -1;
                    ShrinkTime = Time.time;
                }
            }
            else if (ShrinkTime > 0 && burnElapsedTime <= 0)
            {
                // Eases from HighlightScale down by scaleDiff, back to NormalScale, over the full
                // AnimationLength.
                var newScale = (float)Easing.ElasticEaseOut((Time.time - ShrinkTime), HighlightScale, -scaleDiff, AnimationLength);
                HitScale = newScale;

                if (Time.time - ShrinkTime > AnimationLength)
                {
                    ShrinkTime = -1;
                }
            }
        }
    }

    /// <summary>
    /// Per-frame driver: it caches the camera, refreshes healthPercent, applies the class
    /// multiplier once, counts down stun and then runs the four visual updates in order.
    /// </summary>
    public void Update()
    {
        // Everything below stops while time runs slower than normal, including the stun countdown
        // and the death burn.
        if (Time.timeScale < 1.0f)
        {
            return;
        }

        // inefficient but efficient memory wise
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        // Computed before the class multiplier on the first frame, but both values are equal then,
        // so it reads 1.
        healthPercent = (health/originalHealth);

        // Example: health 5.4 on a Champion becomes 21.6 and an Elite 43.2; originalHealth
        // follows, so the percentage stays at 100.
        if (baseScript != null && !setHealthForClass)
        {
            setHealthForClass = true;
            if (baseScript.enemyClass == EnemyClass.Champion)
            {
                health *= 4;
            }
            else if (baseScript.enemyClass == EnemyClass.Elite)
            {
                health *= 8;
            }

            originalHealth = health;
        }

        if (nerfCount > 0)
        {
            nerfCount--;
        }

        if (buffCount > 0)
        {
            buffCount--;
        }

        stunTime -= Time.deltaTime;

        if (stunTime < 0)
        {
            stunTime = 0;
        }

        // Stun ends on the first frame the time left reaches zero.
        if (state == EnemyState.Stunned && stunTime <= 0)
        {
            EndStun();
        }



        // The destruction update can call Die, so the flash and swell steps after it still run on
        // that frame.
        UpdateBurningEffect();
        UpdateDestructionEffect();
        UpdateHitFlash();
        UpdateHitSwell();
    }

    /// <summary>
    /// Hover shows the health label only when the input type is not a controller; for a controller
    /// the reticle trigger does this instead.
    /// </summary>
    public void OnMouseEnter()
    {
        if (PlayerManager.Instance.persistent.inputType != InputType.Controller)
            showHealth = true;
    }

    public void OnMouseOver()
    {
        if (PlayerManager.Instance.persistent.inputType != InputType.Controller)
            showHealth = true;
    }

    public void OnMouseExit()
    {
        if (PlayerManager.Instance.persistent.inputType != InputType.Controller)
            showHealth = false;
    }

    /// <summary>
    /// Draws the health percentage above the enemy while it is hovered or flashing.
    /// </summary>
    public void OnGUI()
    {
        if (showHealth || flashElapsedTime > 0)
        {
            if (mainCamera)
            {
                Vector3 screenPos = Vector3.zero;
                var healthPercentage = (int)(healthPercent * 100);

                // The cast cuts down to a whole number, so anything under 1 percent, or zero
                // health, draws no label.
                if (healthPercentage <= 0)
                {
                    return;
                }

                // change color
                if (healthPercentage <= 15)
                {
                    guiStyle.normal.textColor = new Color(0.81f, 0.26f, 0.26f);
                }
                else if (healthPercentage <= 50)
                {
                    guiStyle.normal.textColor = new Color(0.97f, 0.86f, 0.22f);
                }

                if (screenPos == Vector3.zero)
                {
                    screenPos = mainCamera.WorldToScreenPoint(gameObject.transform.position);
                }
                        

                // A box 80 pixels square, centred on the enemy horizontally and placed 80 pixels
                // above it. The y value is flipped because screen points count from the bottom
                // while GUI rectangles count from the top.
                GUI.Label(new Rect(screenPos.x - 40f, mainCamera.pixelHeight - screenPos.y - 80f, 80f, 80f), string.Format("{0}%", healthPercentage), guiStyle);
            }
        }
    }
    #endregion

    #region Internal
    /// <summary>
    /// Returns the damage multiplier for this squad and fire type, or 1 when the table has no
    /// entry. The squad itself must be a key of the table, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    float GetAmmoScale(EnemySquadType est, FireType ft)
    {
        var scales = PlayerManager.Instance.ammoMapping[est];

        if (scales.ContainsKey(ft))
        {
            return scales[ft];
        }
        
        return 1.0f;
    }

    /// <summary>
    /// Builds the shared table with an empty entry for each listed squad. Each fire type then gets
    /// two squads that take 3.5 times damage and two that take 0.15 times.
    /// </summary>
    void CreateAmmoMapping()
    {
        if (PlayerManager.Instance.ammoMapping == null)
        {
            PlayerManager.Instance.ammoMapping = new Dictionary<EnemySquadType, Dictionary<FireType, float>>();
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Rammer, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Runner, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Blocker, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Shield, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Healer, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Shooter, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Pulsar, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Bomber, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Drone, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.MiniBoss, new Dictionary<FireType, float>());
            PlayerManager.Instance.ammoMapping.Add(EnemySquadType.Boss, new Dictionary<FireType, float>());

            // boost basic
            PlayerManager.Instance.ammoMapping[EnemySquadType.Runner].Add(FireType.Basic, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Bomber].Add(FireType.Basic, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.Basic, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.Basic, 0.15f);

            // boost fireball
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.FireBall, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.FireBall, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Blocker].Add(FireType.FireBall, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Bomber].Add(FireType.FireBall, 0.15f);

            // boost shielded
            PlayerManager.Instance.ammoMapping[EnemySquadType.Shooter].Add(FireType.Shielded, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Blocker].Add(FireType.Shielded, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Runner].Add(FireType.Shielded, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Rammer].Add(FireType.Shielded, 0.15f);

            // boost smart
            PlayerManager.Instance.ammoMapping[EnemySquadType.Rammer].Add(FireType.Smart, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Shooter].Add(FireType.Smart, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.Smart, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.Smart, 0.15f);

            // boost shotgun
            PlayerManager.Instance.ammoMapping[EnemySquadType.Rammer].Add(FireType.ShotgunPellet, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Blocker].Add(FireType.ShotgunPellet, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Shooter].Add(FireType.ShotgunPellet, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Bomber].Add(FireType.ShotgunPellet, 0.15f);

            // boost scatter
            PlayerManager.Instance.ammoMapping[EnemySquadType.MiniBoss].Add(FireType.ScatterPellet, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Bomber].Add(FireType.ScatterPellet, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.ScatterPellet, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.ScatterPellet, 0.15f);

            // boost slug
            PlayerManager.Instance.ammoMapping[EnemySquadType.Shooter].Add(FireType.Slug, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Bomber].Add(FireType.Slug, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Rammer].Add(FireType.Slug, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Blocker].Add(FireType.Slug, 0.15f);

            // boost plasma
            PlayerManager.Instance.ammoMapping[EnemySquadType.Healer].Add(FireType.Plasma, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Shield].Add(FireType.Plasma, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.Plasma, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.Plasma, 0.15f);

            // boost uranium
            PlayerManager.Instance.ammoMapping[EnemySquadType.Rammer].Add(FireType.Uranium, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Blocker].Add(FireType.Uranium, 3.5f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Pulsar].Add(FireType.Uranium, 0.15f);
            PlayerManager.Instance.ammoMapping[EnemySquadType.Drone].Add(FireType.Uranium, 0.15f);
        }
    }
    #endregion

    /// <summary>
    /// Spawns one EnemyPrefab at each spawn point and counts each one as a created enemy. Nothing
    /// spawns when EnemyPrefab is null or the list is empty.
    /// </summary>
    public void CreateOnDeathEnemies()
    {
        if (EnemyPrefab != null)
        {
            for (int i = 0; i < SpawnPoints.Count; i++)
            {
                var spawn = SpawnPoints[i];
                LevelManager.Instance.CurrentStats.EnemiesCreated++;

                var go = Instantiate(EnemyPrefab, spawn.transform.position, Quaternion.identity) as GameObject;
                var enemyBase = EnemyBaseScript.GetBaseScript(go);

                if (enemyBase)
                {
                    // ApplyEnemyDamage skips damage while onScreenAge is below this value, so each
                    // spawned enemy ignores hits for its first 0.55 seconds.
                    enemyBase.ImmuneToDamageLength = 0.55f;
                }
            }
        }
    }
}
