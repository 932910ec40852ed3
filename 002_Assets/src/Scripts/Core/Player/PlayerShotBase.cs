using UnityEngine;

/*
* A player's bullet: FireType and FireClass name the AmmoManager cache it goes back to.
* It hurts the enemy it hits, crates and barrels, and splashes when it flew through fire.
*/
public class PlayerShotBase : CommonShotBase {

	public FireType FireType;
	public FireClass FireClass;

	protected bool onFire;

	public override void Start(){
		base.Start();
		onFire = false;
	}

	protected override void Launch(){
		localRigidBody.AddForce(transform.up * speed);
		localRigidBody.AddForce(transform.right * Random.Range(-randomness, randomness) * PlayerManager.Instance.randomnessMultiplier);
	}

	public void CatchFire(){
		onFire = true;
	}

	// a bullet's damage with the player's bonuses
	public static float ScaleDamage(float damage){
		return (damage + PlayerManager.Instance.AdditionalDamage) * PlayerManager.Instance.DamgeMultiplier * PlayerManager.Instance.AmmoChargeMultiplier;
	}

	public virtual void OnCollisionEnter2D(Collision2D other){
		GameObject go = other.gameObject;
		if(go.CompareTag("Player") || go.CompareTag("PlayerClone") || go.CompareTag("AmmoShot"))
			return;

		if(go.CompareTag("Enemy")){
			if(!other.collider.name.CustomStartsWith("shield")){
				EnemyHealthScript ehs = go.GetComponent<EnemyHealthScript>();
				if(ehs)
					ehs.ApplyEnemyDamage(ScaleDamage(Damage), FireType);
			}
		}
		else
			Collision2DHelper(go, true);

		AmmoManager.Instance.GetImpact(transform.position, Quaternion.identity);

		if(onFire){
			onFire = false;
			AmmoManager.Instance.GetSplashRing(transform.position, Quaternion.identity, ScaleDamage(Damage), false, true, false, false, 0.25f, false, CreatedBy.Player);
		}

		if(destroyOnImpact)
			Release();
	}

	public override void Release(){
		base.Release();
		AmmoManager.Instance.ReleaseAmmo(gameObject, FireType, FireClass);
	}
}
