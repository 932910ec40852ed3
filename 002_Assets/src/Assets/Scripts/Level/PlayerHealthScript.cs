/*
 * Keeps the player's health in the shared PlayerManager singleton and runs the path from a hit to
 * death. Each frame, Update regenerates health and builds up radiation at rates set by difficulty,
 * shows lost health through the destroyed effect, and flashes the sprite after a hit. ApplyDamage
 * ignores hits while the player is protected or not in play, scales damage by difficulty, and
 * spends an extra life if one is left. Otherwise a crush calls Die at once, and any other cause
 * starts a burn that Update finishes by calling Die. Start caches the components that the other
 * methods use, so it must run before them.
 */
using UnityEngine;

public class PlayerHealthScript : MonoBehaviour 
{
	public float MaxHealth;
	public bool ImmuneToRedBarrels;
	public bool ImmuneToStun;
	
	public void Start()
	{
		playerScript = GetComponent<PlayerScript>();
		
		DestroyedScript = GetComponent<_2dxFX_DestroyedFX>();
		render = gameObject.GetComponent<SpriteRenderer>();
		
		CreationObject = GameObject.Find("CreationObject");
		
		helperScript = PlayerHelperPrefab.GetComponent<PlayerHelperScript>();
		
		myrigidbody = GetComponent<Rigidbody2D>();
	}
	
	public void Update()
	{
		// Each hit sets this alpha to 1, and it fades by 10 per second, so it clears in about 0.1
		// s.
		if (CameraFilterPack_AAA_SuperHexagon.ChangeAlphaHexa > 0)
		{
			CameraFilterPack_AAA_SuperHexagon.ChangeAlphaHexa -= 0.1f * Time.deltaTime * 100;
			if (CameraFilterPack_AAA_SuperHexagon.ChangeAlphaHexa < 0)
				CameraFilterPack_AAA_SuperHexagon.ChangeAlphaHexa = 0;
			
		}
			
		if (safeFromDamgeTime > 0)
		{
			safeFromDamgeTime -= Time.deltaTime;	
		}

		
		if (PlayerManager.Instance.Health > PlayerManager.Instance.MaxHealth)
			PlayerManager.Instance.Health = PlayerManager.Instance.MaxHealth;
		
		// This catches health that reached zero while no burn is running and records the cause as
		// radiation. Setting burnElapsedTime stops this branch and regeneration from running
		// again.
		if (PlayerManager.Instance.Health <= 0 && burnElapsedTime < 0)
		{
			LevelManager.Instance.CurrentStats.KilledByFireType = EnemyFireType.Radiation;
			PlayerManager.Instance.Health = 0;
			burnElapsedTime = Time.time;
			Die();
		}
		
		// Regeneration stops once a burn has started, while NoHealing is nonzero, and while the
		// player is entering, exiting or gone. For example, Easy restores 0.5 health per second.
		if (burnElapsedTime < 0 && 
			PlayerManager.Instance.NoHealing == 0 &&
			playerScript.levelState != PlayerLevelState.Entering &&
		    playerScript.levelState != PlayerLevelState.Exiting &&
		    playerScript.levelState != PlayerLevelState.Gone)
		{
			//regenerate health over time
			switch (PlayerManager.Instance.persistent.Difficulty)
			{
			case Difficulty.Easy:
				AddHealth(0.5f * Time.deltaTime);
				break;
			case Difficulty.Normal:
				AddHealth(0.3f * Time.deltaTime);
				break;
			case Difficulty.Hard:
				AddHealth(0.1f * Time.deltaTime);
				break;
			}
			

			//Player loses hp if radiation is building up.
			if (PlayerManager.Instance.Mode != GameMode.Arena && 
				PlayerManager.Instance.PlayerHasCore)
			{
				// Outside Arena and only while the player has the core, radiation grows by the
				// base rate times RadiationMultiplier. For example, Normal with a multiplier of 2
				// adds 0.09 per second.
				switch (PlayerManager.Instance.persistent.Difficulty)
				{
				case Difficulty.Easy:
					PlayerManager.Instance.RadiationDamage += 0.035f * PlayerManager.Instance.RadiationMultiplier * Time.deltaTime;
					break;
				case Difficulty.Normal:
					PlayerManager.Instance.RadiationDamage += 0.045f * PlayerManager.Instance.RadiationMultiplier * Time.deltaTime;
					break;
				case Difficulty.Hard:
					PlayerManager.Instance.RadiationDamage += 0.065f * PlayerManager.Instance.RadiationMultiplier * Time.deltaTime;
					break;
				}
			}
			
			if (PlayerManager.Instance.Health > PlayerManager.Instance.GetMaxHealth())
				PlayerManager.Instance.Health = PlayerManager.Instance.GetMaxHealth();
		}
		
		// Below full health the destroyed amount runs from 0.2 to 0.4. For example, healthRate 0.5
		// gives 0.2 + 0.2 × 0.5 = 0.3. At full health it is 0.
		float destroyedAmount = 0;
		float healthRate = PlayerManager.Instance.Health / PlayerManager.Instance.MaxHealth;
		if (healthRate < 1.0f)
		{
			destroyedAmount = 0.2f + 0.2f*(1.0f - healthRate);
		}
		
		// At zero health this write is skipped, so the burn's rising value below is not
		// overwritten.
		if (healthRate > 0)
		{
			Mathf.Clamp(destroyedAmount, 0, 1);
			DestroyedScript.Destroyed = destroyedAmount;
		}
		
		if (burnElapsedTime > 0)
		{
			if (Time.time < burnElapsedTime + 0.6f)
			{ 
				// The effect grows by 0.3 per second, capped at 0.8. Over the 0.6 s burn it adds
				// about 0.18, and then Die runs.
				DestroyedScript.Destroyed += 0.01f * Time.deltaTime * 30.0f;	
				if (DestroyedScript.Destroyed >= 0.8f)
					DestroyedScript.Destroyed = 0.8f;
			}	
			else 
			{
				Die();	
			}
		}
	
		// After a hit the sprite alternates black and yellow every 0.1 s for 0.75 s, then goes
		// back to white. flashIndex keeps counting across hits.
		if (flashElapsedTime > 0)
		{
			nextColorChange -= Time.deltaTime;	
			
			if (Time.time < flashElapsedTime + 0.75f)
			{
				if (nextColorChange <= 0)
				{
					nextColorChange = 0.1f;	
			
					render.color = colors[flashIndex % colors.Length];
					flashIndex++;
				}
			}
			else
			{
				render.color = Color.white;
				flashElapsedTime = -1;
			}
		}

	}
	
	
	Color[] colors = new Color[] {Color.black, Color.yellow};
	
	
	/// <summary>
	/// In seconds
	/// </summary>
	/// <param name="length">Length.</param>
	public void Stun(float length)
	{
		if (ImmuneToStun || PlayerManager.Instance.ImmuneToStun)
			return;
		
		playerScript.StunLength = length;
		playerScript.ChangeToLevelState(PlayerLevelState.Stunned);
	}
	
	/// <summary>
	/// Health is capped at GetMaxHealth, but a negative amount is not floored.
	/// </summary>
	public void AddHealth(float d)
	{
		
		PlayerManager.Instance.Health += d;
		if (PlayerManager.Instance.Health > PlayerManager.Instance.GetMaxHealth())
		{
			PlayerManager.Instance.Health = PlayerManager.Instance.GetMaxHealth();
		}
	}
	
	public void ApplyDamage(float d, EnemyFireType ft, EnemyHealthScript ehs = null)
	{
		if (DebugHelper.Invulnerable)
			return;
		
		if (PlayerManager.Instance.Health <= 0)
			return;
		
		if (safeFromDamgeTime > 0)
			return;
		
		if (playerScript.levelState == PlayerLevelState.Gone)
			return;
		
		if (PlayerManager.Instance.Mode == GameMode.Tutorial)
			return;
		
		if (playerScript.levelState == PlayerLevelState.Exiting)
			return;
		
		XBoxManager.Instance.Vibrate(VibrationStrength.Small);
		
		CameraFilterPack_AAA_SuperHexagon.ChangeAlphaHexa = 1.0f;
		
		// When DamgeForDamage is on, the attacking enemy takes the damage before difficulty
		// scaling, as an explosion.
		if (PlayerManager.Instance.DamgeForDamage && ehs != null)
		{
			ehs.ApplyEnemyDamage(d, FireType.Explosion);
		}
		
		// With temporary immunity, each hit extends the protection window by ImmuneToDamageLength.
		if (PlayerManager.Instance.TempImmuneToDamage)
			safeFromDamgeTime += PlayerManager.Instance.ImmuneToDamageLength;
		else
			safeFromDamgeTime = 0;

		// Easy halves damage and Hard raises it by half, so a 10-point hit costs 5 or 15.
		switch (PlayerManager.Instance.persistent.Difficulty)
		{
		case Difficulty.Easy:
			d /= 2;
			break;
		case Difficulty.Normal:
			break;
		case Difficulty.Hard:
			d *= 1.5f;
			break;
		}


		playerScript.WasDamaged();
		PlayerManager.Instance.Health -= d;
		
		flashElapsedTime = Time.time;
		

		
		// Outside Arena a life is spent on every fatal hit. If lives remain, health is refilled,
		// radiation is cleared and 2 s of protection is added, so the death branch below is
		// skipped.
		if (PlayerManager.Instance.Health <= 0 && PlayerManager.Instance.Mode != GameMode.Arena)
		{
			PlayerManager.Instance.Lives--;
			if (PlayerManager.Instance.Lives > 0)
			{
				AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
				
				clipInfo.AlterPitch = false;
				clipInfo.Origin = transform.position;
				clipInfo.SoundEffect = SoundEffects.ExtraLife;
				clipInfo.Category = AudioClipCategory.MustHear;
				AudioManager.Instance.PlayClip(clipInfo);


				TagManager.Instance().AddFlashingTag(transform.position, "Extra life used!");
				PlayerManager.Instance.Health = PlayerManager.Instance.MaxHealth;
				PlayerManager.Instance.RadiationDamage = 0;
				safeFromDamgeTime += 2;
				
			}
		}
		
		// On death the body stops moving. A crush dies at once, and any other cause plays a
		// crackle and starts the 0.6 s burn that Update completes.
		if (PlayerManager.Instance.Health <= 0)
		{
			myrigidbody.velocity = Vector2.zero;
			myrigidbody.angularVelocity = 0;
			PlayerManager.Instance.Health = 0;
			LevelManager.Instance.CurrentStats.KilledByFireType = ft;
            if (ft == EnemyFireType.Crushed)
            {
                Die();
            }
            else
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();

			    clipInfo.AlterPitch = false;
			    clipInfo.Origin = transform.position;
			    clipInfo.SoundEffect = SoundEffects.FireCrackleSound;
			    clipInfo.Category = AudioClipCategory.Ambient;
			    AudioManager.Instance.PlayClip(clipInfo);

			    burnElapsedTime = Time.time;
            }
		}
	}
	
	private void Die()
	{
		XBoxManager.Instance.Vibrate(VibrationStrength.VeryLarge);
		
		// Deaths are not counted in Arena or on level 0.
		if (PlayerManager.Instance.Mode != GameMode.Arena && PlayerManager.Instance.CurrentLevel != 0)
			StatsManager.Instance.IncrementStat(StatType.Deaths, 1);
		
		AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
		
		clipInfo.AlterPitch = true;
		clipInfo.Origin = transform.position;
		clipInfo.SoundEffect = SoundEffects.ExplodeSound;
		clipInfo.Category = AudioClipCategory.MustHear;
		AudioManager.Instance.PlayClip(clipInfo);
		
		PlayerManager.Instance.Health = 0;
		PlayerManager.Instance.SetShake(40, gameObject.GetComponent<SpriteRenderer>());
		
		
		// After 3 seconds, level 0 restarts and other levels go to the level-lost handling, both
		// invoked by method name.
		if (PlayerManager.Instance.CurrentLevel == 0)
			CreationObject.GetComponent<LevelLostScript>().Invoke("RestartLevel0", 3);
		else
			CreationObject.GetComponent<LevelLostScript>().Invoke("LevelLost", 3);
		
		Instantiate(helperScript.ScortchPrefab, transform.position, 
			             Quaternion.Euler(0, 0, Random.Range(-180,180)));
		Instantiate(helperScript.ExplosionPrefab, transform.position, Quaternion.identity);

		// The core is spawned only under the same condition under which radiation builds up.
		if (PlayerManager.Instance.Mode != GameMode.Arena && 
			PlayerManager.Instance.PlayerHasCore)
		{
			GameObject go = (GameObject)Instantiate(helperScript.CorePrefab, transform.position, Quaternion.identity);
			go.transform.localScale = new Vector3(0.4f, 0.5f, 1);
		}
		
		// A deactivated object gets no more Update calls, so the burn branch does not call Die
		// again.
		gameObject.SetActive(false);
		PlayerManager.Instance.Save();
	}
	
	#region References
	[System.NonSerializedAttribute]
	PlayerHelperScript helperScript;
	GameObject CreationObject;
	
	/// <summary>
	/// This must be assigned in the inspector, because Start reads its PlayerHelperScript, which
	/// Die needs for its prefabs.
	/// </summary>
	public GameObject PlayerHelperPrefab;
	
	
	_2dxFX_DestroyedFX DestroyedScript;
	SpriteRenderer render;
	PlayerScript playerScript;
	#endregion
	
	#region Private Fields
	/// <summary>
	/// A positive value blocks damage and counts down in Update. burnElapsedTime and
	/// flashElapsedTime hold -1 when idle, or the Time.time at which the burn or flash began.
	/// </summary>
	float safeFromDamgeTime = 0;
	float burnElapsedTime = -1;
	float flashElapsedTime = -1;
	int flashIndex = 0;
	
	Rigidbody2D myrigidbody;
	
	float nextColorChange = 0;
	#endregion
}
