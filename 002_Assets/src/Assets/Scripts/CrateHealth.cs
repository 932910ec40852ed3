/*
 * Gives a breakable crate health, a darkening destroyed effect and a delayed death that pays out
 * stats, sound, debris and an optional ammo pickup. ApplyDamage only lowers health. When health
 * reaches zero it records the burn start time and hides the DisableOnDeath objects. Update then
 * runs a 0.6 second burn before calling Die, and until that point it maps remaining health onto
 * the effect's Destroyed amount. GetRandomFireType picks the pickup's fire type from a pool that
 * depends on the current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrateHealth : MonoBehaviour
{
	private _2dxFX_DestroyedFX DestroyedScript;

	public GameObject ExplosionPrefab;

	public GameObject ScorchPrefab;

	public GameObject CrateDebrisPrefab;

	public GameObject[] DisableOnDeath;

	public GameObject DropPrefab;

	public bool GiveAmmoDrop;

	public GameObject AmmoHelperPrefab;

	private AmmoHelper ammoHelperScript;

	public float health = 1f;

	public float originalHealth = 1f;

	private SpriteRenderer sr;

	private bool gaveFireballOnLevelTwo;

	/// <summary>
	/// -1 means not burning; Update treats any positive value as the time the burn began.
	/// </summary>
	private float burnElapsedTime = -1f;

	public void Start()
	{
		if (AmmoHelperPrefab)
		{
			ammoHelperScript = AmmoHelperPrefab.GetComponent<AmmoHelper>();
		}
		DestroyedScript = GetComponent<_2dxFX_DestroyedFX>();
		sr = GetComponent<SpriteRenderer>();
		if (sr)
		{
			// A random grey tint between 70% and full brightness, so neighbouring crates look
			// different.
			float shade = UnityEngine.Random.Range(0.7f, 1f);
			sr.color = new Color(shade, shade, shade);
		}
		// Captured after Inspector values apply, so Update's health ratio starts at 1 for whatever
		// health the prefab sets.
		originalHealth = health;
	}

	private void Die()
	{
		StatsManager.Instance.IncrementStat(StatType.Experience, 2);
		StatsManager.Instance.IncrementStat(StatType.Crates, 1);
		EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 1);
		AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
		clipInfo.AlterPitch = true;
		clipInfo.Origin = base.transform.position;
		clipInfo.SoundEffect = SoundEffects.CrateExplosion;
		clipInfo.Category = AudioClipCategory.Explosion;
		AudioManager.Instance.PlayClip(clipInfo);
		PlayerManager.Instance.SetShake(20, sr);
		// Debris and explosion effects spawn only when the crate is on screen; the scorch mark and
		// drops below spawn regardless.
		if (sr && sr.isVisible)
		{
			UnityEngine.Object.Instantiate(CrateDebrisPrefab, base.transform.position, Quaternion.identity);
			UnityEngine.Object.Instantiate(ExplosionPrefab, base.transform.position, Quaternion.identity);
		}
		UnityEngine.Object.Instantiate(ScorchPrefab, base.transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-180, 180)));
		if (DropPrefab)
		{
			UnityEngine.Object.Instantiate(DropPrefab, base.transform.position, Quaternion.identity);
		}
		if (GiveAmmoDrop)
		{
			// Draws up to 500 times for a type different from the player's current one; if every
			// draw matches, the last draw is used anyway.
			int fireType = 0;
			int currentFireType = (int)PlayerManager.Instance.GetCurrentFireType();
			for (int j = 500; j > 0; j--)
			{
				fireType = (int)GetRandomFireType();
				if (fireType != currentFireType)
				{
					break;
				}
			}
			AmmoHelper.CreatePickupType((FireType)fireType, base.transform.position, ammoHelperScript);
		}
		base.gameObject.SetActive(false);
	}

	public FireType GetRandomFireType()
	{
		// The flag is per crate, so each crate's first draw on level 2 returns Scatter; later
		// draws in Die's loop fall through to the pool.
		if (PlayerManager.Instance.CurrentLevel == 2 && !gaveFireballOnLevelTwo)
		{
			gaveFireballOnLevelTwo = true;
			return FireType.Scatter;
		}
		// The pool is never empty at any level: below 4 gives four types, 4 to 7 give the mid-tier
		// types, and 8 and above always include Uranium. Example: level 8 yields StickyGrenade,
		// Uranium, Uranium, so Uranium comes up two times in three, while level 3 gives six
		// equally likely types.
		List<FireType> list = new List<FireType>(16);
		if (PlayerManager.Instance.CurrentLevel < 4)
		{
			list.Add(FireType.Basic);
			list.Add(FireType.Shielded);
			list.Add(FireType.Smart);
			list.Add(FireType.FireBall);
		}
		if (PlayerManager.Instance.CurrentLevel >= 3 && PlayerManager.Instance.CurrentLevel < 8)
		{
			list.Add(FireType.Scatter);
			list.Add(FireType.Grenade);
		}
		if (PlayerManager.Instance.CurrentLevel >= 4 && PlayerManager.Instance.CurrentLevel < 8)
		{
			list.Add(FireType.Shotgun);
			list.Add(FireType.Slug);
			list.Add(FireType.Plasma);
		}
		if (PlayerManager.Instance.CurrentLevel >= 6)
		{
			list.Add(FireType.StickyGrenade);
			list.Add(FireType.Uranium);
		}
		if (PlayerManager.Instance.CurrentLevel >= 8)
		{
			list.Add(FireType.Uranium);
		}
		if (PlayerManager.Instance.CurrentLevel >= 9)
		{
			list.Add(FireType.Lightning);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public void ApplyDamage(float d)
	{
		// Damage after death is ignored, so the burn start and DisableOnDeath happen once.
		if (!(health <= 0f))
		{
			health -= d;
			if (health <= 0f)
			{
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
				for (int i = 0; i < DisableOnDeath.Length; i++)
				{
					DisableOnDeath[i].SetActive(false);
				}
			}
		}
	}

	public void Update()
	{
		if (burnElapsedTime > 0f)
		{
			if (Time.time < burnElapsedTime + 0.6f)
			{
				if (DestroyedScript)
				{
					// 0.02 × 25 is 0.5 per second, so the 0.6 second burn adds about 0.3 to
					// Destroyed before the cap.
					DestroyedScript.Destroyed += 0.02f * Time.deltaTime * 25f;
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
			float destroyed = 0f;
			// Example: half health gives 0.2 + 0.2 × 0.5 = 0.3, while full health leaves it at 0.
			float healthPercent = health / originalHealth;
			if (healthPercent < 1f)
			{
				destroyed = 0.2f + 0.2f * (1f - healthPercent);
			}
			if (healthPercent > 0f)
			{
				Mathf.Clamp(destroyed, 0f, 1f);
				if (DestroyedScript != null)
				{
					DestroyedScript.enabled = true;
					DestroyedScript.Destroyed = destroyed;
				}
			}
		}
	}

	/// <summary>
	/// Only the player's bumps play a quieter click; other collisions are silent.
	/// </summary>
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
}
