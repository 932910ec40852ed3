/*
 * Drives one SIGC enemy. Each frame it throbs its scale. While the player has lives, it slides in
 * from above after its startAge delay, marches sideways, steps down at each edge and may fire if
 * the camera script marked it. ApplyDamage adds its score, updates the high score, decrements the
 * camera's enemyCount and replaces the enemy with an explosion. Sinking low enough calls the
 * camera's End.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SigcEnemyScript : MonoBehaviour
{
    public float XScale = 1.0f;
    public float YScale = 1.0f;
    public float YScaleOffset = 0.01f;
    public float XScaleOffset = 0.01f;
    public float ScaleDelta = .01f;
    float XScaleDelta = 0.07f;
    float YScaleDelta = -0.09f;
    public GameObject Turret;
    public GameObject AmmoPrefab;
    public GameObject Explosion;
    public bool CanFire;
    public int Score;
    public float startAge;
    float xMoveOffset;
    bool movingLeft;
    int throbDelay;
    Vector3 origPosition;
    float levelSpeed;
    /// <summary>
    /// Height above the grid slot at spawn; it shrinks to zero as the enemy slides into place.
    /// </summary>
    float startOffset = 9.0f;
    bool dead;
    float age;
    bool playedSound;
    
    
    void Start()
    {
        // A random delay of 0 to 49 frames keeps the enemies from throbbing in step.
        throbDelay = Random.Range(0, 50);
        origPosition = transform.position;
        // Speed grows by half per wave: wave 1 gives 1.5 and wave 2 gives 2.
        levelSpeed = 1 + (.5f * PlayerManager.Instance.SigcWave);
    }

    void Update()
    {
        age += Time.deltaTime;
        if (!dead)
        {
            UpdateThrobbing();
            if (PlayerManager.Instance.SigcPlayer > 0)
            {
                UpdateMove();
                UpdateFire();
            }
        }
    }

    public void ApplyDamage()
    {
        // The dead flag makes repeat hits do nothing, so the score and enemyCount change once per
        // enemy.
        if (!dead)
        {
            AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = false;
            clipInfo.Origin = transform.position;
            clipInfo.SoundEffect = SoundEffects.SmallEnemyExplodeSound;
            clipInfo.Category = AudioClipCategory.Explosion;
            AudioManager.Instance.PlayClip(clipInfo);

            dead = true;

            PlayerManager.Instance.SigcScore += Score;
            if(PlayerManager.Instance.SigcScore > 0 && PlayerManager.Instance.persistent.SigcHighScore < PlayerManager.Instance.SigcScore)
            {
                PlayerManager.Instance.persistent.SigcHighScore = PlayerManager.Instance.SigcScore;
            }
            // The camera reloads for the next wave when this count reaches zero.
            Camera.main.GetComponent<SigcCameraScript>().enemyCount--;
            Instantiate(Explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    void UpdateMove()
    {
        if (startOffset > 0 && age >= startAge)
        {
            // At 0.2 per frame, the 9-unit drop takes about 45 frames after startAge.
            startOffset -= .2f;
            if (!playedSound)
            {
                playedSound = true;
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = false;
                clipInfo.Origin = transform.position;
                clipInfo.SoundEffect = SoundEffects.ButtonClick;
                clipInfo.Category = AudioClipCategory.MustHear;
                AudioManager.Instance.PlayClip(clipInfo);

            }
        }
        if(movingLeft)
        {
            // At speed 2 the offset moves 0.01 per frame, so crossing the 6-unit range takes 600
            // frames. Each edge reverses the direction and lowers the row half a unit.
            xMoveOffset -= (.005f) * levelSpeed;
            if (xMoveOffset <= -3)
            {
                xMoveOffset = -3;
                movingLeft = false;
                origPosition.y -= .5f;
            }
        }
        else
        {
            xMoveOffset += (.005f) * levelSpeed;
            if (xMoveOffset >= 3)
            {
                xMoveOffset = 3;
                movingLeft = true;
                origPosition.y -= .5f;
            }
        }

        transform.position = new Vector3(origPosition.x + xMoveOffset, origPosition.y + startOffset);

        // Once the row has stepped down to -7, the game ends through the camera's End.
        if (origPosition.y <= -7)
        {
            Camera.main.GetComponent<SigcCameraScript>().End();
        }
    }

    void UpdateThrobbing()
    {
        if (throbDelay > 0)
        {
            throbDelay--;
            return;
        }

        float EnemyScale = 1.0f;

        // Each axis bounces between 1 plus or minus its offset at ScaleDelta x 100 per second. The
        // starting deltas apply only until the first bound is crossed.
        if (YScale > EnemyScale + YScaleOffset)
        {
            YScaleDelta = -ScaleDelta;
        }
        else if (YScale < EnemyScale - YScaleOffset)
        {
            YScaleDelta = ScaleDelta;
        }

        YScale += (YScaleDelta * Time.deltaTime * 100);

        if (XScale > EnemyScale + XScaleOffset)
        {
            XScaleDelta = -ScaleDelta;
        }
        else if (XScale < EnemyScale - XScaleOffset)
        {
            XScaleDelta = ScaleDelta;
        }

        XScale += (XScaleDelta * Time.deltaTime * 100);

        transform.localScale = new Vector3(XScale, YScale, 1);
	}

    void UpdateFire()
    {
        if (Turret && CanFire)
        {
            if (AmmoPrefab)
            {
                // A 1 in 600 chance per frame, roughly one shot every ten seconds at 60 frames per
                // second. The age check allows no shots in the enemy's first four seconds.
                if (Random.Range(0, 600) == 0)
                {
                    if (age >= 4)
                    {
                        AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                        clipInfo.AlterPitch = true;
                        clipInfo.Origin = transform.position;
                        clipInfo.SoundEffect = SoundEffects.EnemyMediumFireSound;
                        clipInfo.Category = AudioClipCategory.GunShot;
                        AudioManager.Instance.PlayClip(clipInfo);
                        Instantiate(AmmoPrefab, Turret.transform.position, Turret.transform.rotation);
                    }
                }
            }
        }
    }
}
