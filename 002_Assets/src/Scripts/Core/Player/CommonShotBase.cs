using UnityEngine;

/*
* Base of every shot that AmmoManager caches: GetAmmo Start()s a cached shot when it hands it out,
* the shot flies off on its first frame and Release()s itself back when it is done.
*/
public class CommonShotBase : MonoBehaviour {

	public float speed;
	public float randomness;
	public float Damage = 1f;
	public float LifeTime = 5f;
	public bool destroyOnImpact = true;

	protected Rigidbody2D localRigidBody;
	protected SpriteRenderer localSpriteRenderer;
	protected float age;
	protected bool launched;

	public void Awake(){
		localRigidBody = GetComponent<Rigidbody2D>();
		localSpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public virtual void Start(){
		age = 0f;
		launched = false;
	}

	public virtual void Update(){
		if(!launched && localRigidBody){
			launched = true;
			Launch();
		}

		age += Time.deltaTime;
		if(age > LifeTime)
			Release();
	}

	// push the shot along its heading, spread sideways by randomness
	protected virtual void Launch(){
		localRigidBody.AddForce(transform.up * speed);
		localRigidBody.AddForce(transform.right * Random.Range(-randomness, randomness));
	}

	public virtual void Release(){
		if(localRigidBody){
			localRigidBody.velocity = Vector2.zero;
			localRigidBody.angularVelocity = 0f;
		}
		gameObject.SetActive(false);
	}

	// a shot hit something that is neither its target nor a barrier: crates and barrels take the hit
	protected void Collision2DHelper(GameObject other, bool playSound){
		bool crate = DamageProp(other, Damage);

		if(playSound && localSpriteRenderer && localSpriteRenderer.isVisible){
			AudioClipInfo info = AudioManager.Instance.GetClipInfo();
			info.AlterPitch = true;
			info.Origin = transform.position;
			info.SoundEffect = crate ? SoundEffects.CrateHit : SoundEffects.HitbyAmmoSound;
			info.Category = AudioClipCategory.Impact;
			AudioManager.Instance.PlayClip(info);
		}
	}

	// damages a crate or barrel; true when it was a crate
	public static bool DamageProp(GameObject other, float damage){
		CrateHealth crate = other.GetComponent<CrateHealth>();
		if(crate){
			crate.ApplyDamage(damage);
			return true;
		}

		GreenBarrelHealthScript green = other.GetComponent<GreenBarrelHealthScript>();
		if(green)
			green.ApplyDamage(damage);

		RedBarrelHealth red = other.GetComponent<RedBarrelHealth>();	// yellow barrels too
		if(red)
			red.ApplyDamage(damage);

		return false;
	}
}
