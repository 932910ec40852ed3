/*
 * Controls the SIGC player ship. While alive, each Update throbs its scale, pushes it sideways
 * from the move stick and fires on a button press. ApplyDamage spends a life, shows an explosion,
 * hides the sprite and, if lives remain, reloads the SIGC scene after two seconds. With no lives
 * left, the camera script handles game over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SigcPlayerScript : MonoBehaviour
{
    public Animator LeftMuzzleBlast;
    public Animator RightMuzzleBlast;
    public GameObject AmmoPrefab;
    public GameObject LeftTurret;
    public GameObject RightTurret;
    public GameObject Explosion;
    
    Rigidbody2D rigidBody;
    float startY;
    int anim_Fired;
    bool dead;
    float XScale = 1.0f;
    float YScale = 1.0f;
    float XScaleDelta = .004f;
    float YScaleDelta = .004f;
    float YScaleOffset = 0.02f;
    float XScaleOffset = 0.02f;
    float ScaleDelta = .001f;
    
    public void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        startY = transform.position.y;
        anim_Fired = Animator.StringToHash("Fired");
    }
        
    public void Update()
    {
        if (!dead)
        {
            UpdateThrobbing();
            UpdateMove();
            UpdateFire();
        }
    }

    public void Restart()
    {
        SceneManager.LoadScene("SIGC");
    }

    public void ApplyDamage()
    {
        // The dead flag keeps a second hit from costing another life before the reload.
        if (!dead)
        {
            AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = true;
            clipInfo.Origin = transform.position;
            clipInfo.SoundEffect = SoundEffects.ExplodeSound;
            clipInfo.Category = AudioClipCategory.Explosion;
            AudioManager.Instance.PlayClip(clipInfo);

            dead = true;

            PlayerManager.Instance.SigcPlayer -= 1;
            Instantiate(Explosion, transform.position, Quaternion.identity);
            GetComponent<SpriteRenderer>().enabled = false;
            if (PlayerManager.Instance.SigcPlayer > 0)
            {
                // Invoke calls Restart by its name, so renaming that method stops the respawn.
                Invoke("Restart", 2);
            }
        }
    }
    
    protected virtual void UpdateThrobbing()
    {
        float baseScale = 1.0f;

        // At 60 fps, ScaleDelta 0.001 x dt x 100 is about 0.0017 per frame, so a swing across the
        // 0.04 range takes about 24 frames.
        if (YScale > baseScale + YScaleOffset)
        {
            YScaleDelta = -ScaleDelta;
        }
        else if (YScale < baseScale - YScaleOffset)
        {
            YScaleDelta = ScaleDelta;
        }

        YScale += (YScaleDelta * Time.deltaTime * 100);

        if (XScale > baseScale + XScaleOffset)
        {
            XScaleDelta = -ScaleDelta;
        }
        else if (XScale < baseScale - XScaleOffset)
        {
            XScaleDelta = ScaleDelta;
        }
        
        XScale += (XScaleDelta * Time.deltaTime * 100);

        transform.localScale = new Vector3(XScale, XScale, XScale);
	}
    
    void UpdateMove()
    {
        Vector2 moveDelta = InputManager.Current.StickValue(InputManager.StickType.MoveDirection);

        // The force is scaled by frame time and applied only along x; a full stick deflection at
        // 60 fps adds 3000 / 60 = 50 units per frame.
        rigidBody.AddForce(Vector3.right * moveDelta.x * Time.deltaTime * 3000);
        
        // Rotation and height are reset after the physics push so collisions cannot tilt the ship
        // or knock it off its row.
        transform.rotation = Quaternion.identity;
        Vector3 pos = transform.position;
        pos.y = startY;
        transform.position = pos;
    }

    void UpdateFire()
    {
        bool fireUp = InputManager.Current.IsButtonUp(InputManager.ButtonType.Fire) ||
                      InputManager.Current.IsButtonUp(InputManager.ButtonType.MenuBack);

        // Fire and MenuBack both shoot, one pair of shots per press rather than while the button
        // is held.
        bool fireDown = InputManager.Current.IsButtonDown(InputManager.ButtonType.Fire) ||
                        InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack);

        if ( fireDown )
        {
            AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = true;
            clipInfo.Origin = transform.position;
            clipInfo.SoundEffect = SoundEffects.PlayerFireBasic;
            clipInfo.Category = AudioClipCategory.MustHear;
            AudioManager.Instance.PlayClip(clipInfo);

            // Each shot plays both muzzle animations and spawns one projectile from each turret,
            // aimed by the ship's rotation.
            LeftMuzzleBlast.SetTrigger(anim_Fired);
            RightMuzzleBlast.SetTrigger(anim_Fired);
			Instantiate(AmmoPrefab, LeftTurret.transform.position, transform.rotation);
			Instantiate(AmmoPrefab, RightTurret.transform.position, transform.rotation);
        }
    }
}
