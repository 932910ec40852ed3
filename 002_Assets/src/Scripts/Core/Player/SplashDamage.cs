using System.Collections.Generic;
using UnityEngine;

/*
* A splash ring: hurts once everything it overlaps during its short life, then goes back to
* AmmoManager (ManagedObject) or is destroyed. AmmoManager.GetSplashRing sets it up and Start()s a reused one.
*/
public class SplashDamage : MonoBehaviour {

	public bool DamageEnemy;
	public bool DamagePlayer;
	public bool damageWall;	// crates and barrels too
	public bool UseLevelMultiplier;
	public bool TripleBlockerDamage;
	public bool ManagedObject;
	public CreatedBy CreatedBy;
	public float Damage = 1f;
	public float LifeTime = 0.5f;

	List<GameObject> hitObjects = new List<GameObject>(8);
	float age;

	public void Start(){
		age = 0f;
		hitObjects.Clear();
	}

	public void Update(){
		age += Time.deltaTime;
		if(age <= LifeTime)
			return;

		if(ManagedObject)
			AmmoManager.Instance.ReleaseSplash(gameObject);
		else
			Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D other){
		GameObject go = other.gameObject;
		if(hitObjects.Contains(go))
			return;
		hitObjects.Add(go);

		float d = Damage;
		if(UseLevelMultiplier)
			d *= 0.4f * PlayerManager.Instance.CurrentLevel;	// as ExplosionDamage scales

		if(go.CompareTag("Player")){
			PlayerHealthScript player = go.GetComponent<PlayerHealthScript>();
			if(DamagePlayer && player && !player.ImmuneToRedBarrels)
				player.ApplyDamage(d, EnemyFireType.Splash, null);
		}
		else if(go.CompareTag("Enemy")){
			EnemyHealthScript enemy = go.GetComponent<EnemyHealthScript>();
			if(DamageEnemy && enemy && !other.name.CustomStartsWith("shield")){
				if(TripleBlockerDamage && enemy.IsBlocker)
					d *= 3f;
				enemy.ApplyEnemyDamage(d, FireType.Explosion);
			}
		}
		else if(damageWall)
			CommonShotBase.DamageProp(go, d);
	}
}
