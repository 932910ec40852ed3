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
    float y;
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
        y = transform.position.y;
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
        if (!dead)
        {
            AudioClipInfo a = AudioManager.Instance.GetClipInfo();
            a.AlterPitch = true;
            a.Origin = transform.position;
            a.SoundEffect = SoundEffects.ExplodeSound;
            a.Category = AudioClipCategory.Explosion;
            AudioManager.Instance.PlayClip(a);

            dead = true;

            PlayerManager.Instance.SigcPlayer -= 1;
            Instantiate(Explosion, transform.position, Quaternion.identity);
            GetComponent<SpriteRenderer>().enabled = false;
            if (PlayerManager.Instance.SigcPlayer > 0)
            {
                Invoke("Restart", 2);
            }
        }
    }
    
    protected virtual void UpdateThrobbing()
    {
        float EnemyScale = 1.0f;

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

        transform.localScale = new Vector3(XScale, XScale, XScale);
	}
    
    void UpdateMove()
    {
        Vector2 moveDelta = InputManager.Current.StickValue(InputManager.StickType.MoveDirection);

        rigidBody.AddForce(Vector3.right * moveDelta.x * Time.deltaTime * 3000);
        
        transform.rotation = Quaternion.identity;
        Vector3 temp = transform.position;
        temp.y = y;
        transform.position = temp;
    }

    void UpdateFire()
    {
        bool fireUp = InputManager.Current.IsButtonUp(InputManager.ButtonType.Fire) ||
                      InputManager.Current.IsButtonUp(InputManager.ButtonType.MenuBack);

        bool fireDown = InputManager.Current.IsButtonDown(InputManager.ButtonType.Fire) ||
                        InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack);

        if ( fireDown )
        {
            AudioClipInfo a = AudioManager.Instance.GetClipInfo();
            a.AlterPitch = true;
            a.Origin = transform.position;
            a.SoundEffect = SoundEffects.PlayerFireBasic;
            a.Category = AudioClipCategory.MustHear;
            AudioManager.Instance.PlayClip(a);

            LeftMuzzleBlast.SetTrigger(anim_Fired);
            RightMuzzleBlast.SetTrigger(anim_Fired);
			Instantiate(AmmoPrefab, LeftTurret.transform.position, transform.rotation);
			Instantiate(AmmoPrefab, RightTurret.transform.position, transform.rotation);
        }
    }
}
