/*
 * Gives a green barrel health and a burn-then-explode death. ApplyDamage lowers health and hides
 * the Ribbon on any hit. When health reaches zero it counts the barrel in the stats and starts a
 * 0.6 second burn. Update darkens the destroyed effect during the burn, and before it maps
 * remaining health onto that effect. After the burn, Die plays the explosion, shakes the view,
 * spawns debris, explosion, scorch and fire, and deactivates the barrel.
 */
using System;
using UnityEngine;

public class GreenBarrelHealthScript : MonoBehaviour
{
	public float health = 1f;

	public GameObject AmmoHelperPrefab;

	public GameObject FirePrefab;

	public GameObject ExplosionPrefab;

	public GameObject ScorchPrefab;

	public GameObject DebrisPrefab;

	public _2dxFX_DestroyedFX DestroyedScript;

	public GameObject Ribbon;

	private float originalHealth;

	/// <summary>
	/// -1 means not burning; a positive value is the time the burn began.
	/// </summary>
	private float burnElapsedTime = -1f;

	private SpriteRenderer sr;

	public void Start()
	{
		sr = GetComponent<SpriteRenderer>();
		Vector3 position = base.transform.position;
		position.x += 0.0001f;
		base.transform.position = position;
		// Stored so that Update's health ratio starts at 1.
		originalHealth = health;
	}

	public void Update()
	{
		if (burnElapsedTime > 0f)
		{
			if (Time.time < burnElapsedTime + 0.6f)
			{
				if (DestroyedScript)
				{
					// 0.02 × 50 is 1 per second, so the 0.6 second burn adds 0.6 before the cap of
					// 1.
					DestroyedScript.Destroyed += 0.02f * Time.deltaTime * 50f;
					if (DestroyedScript.Destroyed > 1f)
					{
						DestroyedScript.Destroyed = 1f;
					}
				}
			}
			else
			{
				Die();
			}
		}
		else
		{
			float destroyedAmount = 0f;
			float healthRate = health / originalHealth;
			if (healthRate < 1f)
			{
				// Example: a quarter of health left gives 0.2 + 0.2 × 0.75 = 0.35.
				destroyedAmount = 0.2f + 0.2f * (1f - healthRate);
			}
			if (healthRate > 0f)
			{
				Mathf.Clamp(destroyedAmount, 0f, 1f);
				if (DestroyedScript != null)
				{
					DestroyedScript.enabled = true;
					DestroyedScript.Destroyed = destroyedAmount;
				}
			}
		}
	}

	public void OnCollisionEnter2D(Collision2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = true;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.CantFire;
			clipInfo.Category = AudioClipCategory.Interaction;
			clipInfo.VolumeAdjust = 0.8f;
			AudioManager.Instance.PlayClip(clipInfo);
		}
	}

	public void ApplyDamage(float d)
	{
		// Further damage after death is ignored, so stats are counted and the burn started only
		// once.
		if (!(health <= 0f))
		{
			health -= d;
			Ribbon.SetActive(false);
			if (health <= 0f)
			{
				StatsManager.Instance.IncrementStat(StatType.Experience, 5);
				StatsManager.Instance.IncrementStat(StatType.Barrels, 1);
				if (sr && sr.isVisible)
				{
					AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
					clipInfo.AlterPitch = false;
					clipInfo.Origin = base.transform.position;
					clipInfo.SoundEffect = SoundEffects.FireCrackleSound;
					clipInfo.Category = AudioClipCategory.Ambient;
					AudioManager.Instance.PlayClip(clipInfo);
				}
				burnElapsedTime = Time.time;
			}
		}
	}

	public void Die()
	{
		if (sr && sr.isVisible)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = true;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.ExplodeSound;
			clipInfo.Category = AudioClipCategory.Explosion;
			AudioManager.Instance.PlayClip(clipInfo);
		}
		PlayerManager.Instance.SetShake(40, base.gameObject.GetComponent<SpriteRenderer>());
		// Unlike the sound above, these effects spawn whether or not the barrel is on screen.
		UnityEngine.Object.Instantiate(DebrisPrefab, base.transform.position, Quaternion.identity);
		UnityEngine.Object.Instantiate(ExplosionPrefab, base.transform.position, Quaternion.identity);
		UnityEngine.Object.Instantiate(ScorchPrefab, base.transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-180, 180)));
		UnityEngine.Object.Instantiate(FirePrefab, base.transform.position, Quaternion.identity);
		base.gameObject.SetActive(false);
	}
}
