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
			hitObjects = new List<GameObject>(8);
		}
		if (hitObjects.Contains(other.gameObject))
		{
			return;
		}
		float num = 0.4f * (float)PlayerManager.Instance.CurrentLevel;
		string text = other.gameObject.name;
		if (other.gameObject.CompareTag("Player") && !PlayerManager.Instance.ImmuneToExplosiveDamage)
		{
			PlayerHealthScript component = other.gameObject.GetComponent<PlayerHealthScript>();
			if (component != null)
			{
				component.ApplyDamage((float)Damage * num, EnemyFireType.Explosion);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (other.gameObject.CompareTag("Enemy"))
		{
			if (!other.name.CustomStartsWith("shield"))
			{
				EnemyHealthScript component2 = other.gameObject.GetComponent<EnemyHealthScript>();
				if (component2 != null)
				{
					component2.ApplyEnemyDamage((float)Damage * num, FireType.PlayerExplosion);
				}
				hitObjects.Add(other.gameObject);
			}
		}
		else if (text.CustomStartsWith("Red"))
		{
			RedBarrelHealth component3 = other.gameObject.GetComponent<RedBarrelHealth>();
			if (component3 != null)
			{
				component3.ApplyDamage((float)Damage * num);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (text.CustomStartsWith("Gre"))
		{
			GreenBarrelHealthScript component4 = other.gameObject.GetComponent<GreenBarrelHealthScript>();
			if (component4 != null)
			{
				component4.ApplyDamage((float)Damage * num);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (text.CustomStartsWith("Yel"))
		{
			YellowBarrelHealthScript component5 = other.gameObject.GetComponent<YellowBarrelHealthScript>();
			if (component5 != null)
			{
				component5.ApplyDamage((float)Damage * num);
			}
			hitObjects.Add(other.gameObject);
		}
		else if (text.CustomStartsWith("Cra"))
		{
			CrateHealth component6 = other.gameObject.GetComponent<CrateHealth>();
			if (component6 != null)
			{
				component6.ApplyDamage((float)Damage * num);
			}
			hitObjects.Add(other.gameObject);
		}
	}
}
