/*
 * Deals one hit of explosion damage to each player, enemy, barrel or crate that enters its
 * trigger, then deactivates itself after one second. hitObjects records who has been hurt, so an
 * object that re-enters the trigger is not damaged twice. Damage is scaled by the current level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
	public int Damage;

	private List<GameObject> hitObjects;

	private void Start()
	{
		Invoke("Die", 1f);
	}

	private void Die()
	{
		base.gameObject.SetActive(false);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (hitObjects == null)
		{
			// Created lazily on the first trigger contact.
			hitObjects = new List<GameObject>(8);
		}
		if (hitObjects.Contains(other.gameObject))
		{
			return;
		}
		// Example: Damage 10 on level 3 gives 10 × 1.2 = 12; on level 0 every hit does zero.
		float levelScale = 0.4f * (float)PlayerManager.Instance.CurrentLevel;
		string otherName = other.gameObject.name;
		// A player who is immune to explosions is not recorded, so it is checked again on each
		// later entry.
		if (other.gameObject.CompareTag("Player") && !PlayerManager.Instance.ImmuneToExplosiveDamage)
		{
			PlayerHealthScript playerHealth = other.gameObject.GetComponent<PlayerHealthScript>();
			if (playerHealth != null)
			{
				playerHealth.ApplyDamage((float)Damage * levelScale, EnemyFireType.Explosion);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (other.gameObject.CompareTag("Enemy"))
		{
			// Objects whose name starts with "shield" are skipped and not recorded.
			if (!other.name.CustomStartsWith("shield"))
			{
				EnemyHealthScript enemyHealth = other.gameObject.GetComponent<EnemyHealthScript>();
				if (enemyHealth != null)
				{
					enemyHealth.ApplyEnemyDamage((float)Damage * levelScale, FireType.PlayerExplosion);
				}
				hitObjects.Add(other.gameObject);
			}
		}
		else if (otherName.CustomStartsWith("Red"))
		{
			// The remaining targets are matched by name prefix, in this order, and recorded even
			// when the expected component is missing.
			RedBarrelHealth redBarrel = other.gameObject.GetComponent<RedBarrelHealth>();
			if (redBarrel != null)
			{
				redBarrel.ApplyDamage((float)Damage * levelScale);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (otherName.CustomStartsWith("Gre"))
		{
			GreenBarrelHealthScript greenBarrel = other.gameObject.GetComponent<GreenBarrelHealthScript>();
			if (greenBarrel != null)
			{
				greenBarrel.ApplyDamage((float)Damage * levelScale);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (otherName.CustomStartsWith("Yel"))
		{
			YellowBarrelHealthScript yellowBarrel = other.gameObject.GetComponent<YellowBarrelHealthScript>();
			if (yellowBarrel != null)
			{
				yellowBarrel.ApplyDamage((float)Damage * levelScale);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (otherName.CustomStartsWith("Cra"))
		{
			CrateHealth crate = other.gameObject.GetComponent<CrateHealth>();
			if (crate != null)
			{
				crate.ApplyDamage((float)Damage * levelScale);
			}
			hitObjects.Add(other.gameObject);
		}
	}
}
