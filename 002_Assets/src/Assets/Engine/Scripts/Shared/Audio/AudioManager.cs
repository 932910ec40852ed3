/*
 * Plays sound effects from a pool of AudioSources and cross-fades music between two sources, from
 * a singleton that is not a MonoBehaviour. PlayClip filters each request by repeat time, by
 * per-category and global counts, and by distance to the player. It then picks a pooled source
 * round-robin and records the effect's end time in three parallel queues. Update must be called
 * each frame to step the music fade and to drain expired queue entries, which lowers the counters.
 * Initialize(AudioHelper) must supply the clip table before any clip lookup,
 * Initialize(GameObject) must build the pool before any effect plays, and the two music sources
 * are assigned from outside.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager
{
	/// <summary>
	/// Created lazily by Instance on first access and not reassigned afterwards.
	/// </summary>
	private static AudioManager instance;
	public AudioHelper audioList;			// Master list of linked AudioClips
	public AudioSource MasterMusicAudioSource;	// Pointer to the two primary audio sources (CrossFade)
	public AudioSource MasterMusicAudioSource2;	// Pointer to the two primary audio sources (CrossFade)
	/// <summary>
	/// Rows are indexed by (int)AudioClipCategory and columns by the round-robin cursor in
	/// soundEffectIdx; Initialize fills rows 1 through 6 only, so row 0 stays null.
	/// </summary>
	public AudioSource[,] SoundEffectAudioSourceArray = new AudioSource[7, 10];	// Pool of audio sources per clip category
	/// <summary>
	/// Per-category cursor into the source pool, advanced by GetSESource and wrapped from 10 back
	/// to 0.
	/// </summary>
	public int[] soundEffectIdx = new int[81];
	/// <summary>
	/// soundEffectCount is indexed by (int)SoundEffects and soundCatergoryCount by
	/// (int)AudioClipCategory; both are raised in PlayClip and lowered in Update once the effect's
	/// end time passes.
	/// </summary>
	public int[] soundEffectCount = new int[81];
	public int[] soundCatergoryCount = new int[81];
	/// <summary>
	/// Time.time of the last accepted play for each effect, read by the repeat guards in PlayClip.
	/// </summary>
	public float[] soundEffectTime = new float[81];
	/// <summary>
	/// Number of effects started by PlayClip whose end time has not yet been reached; capped at 28
	/// for every category but MustHear.
	/// </summary>
	public int soundCount = 0;
	/// <summary>
	/// Set by BeginCrossFade and cleared by Update once the fade completes.
	/// </summary>
	private bool crossFade=false;
	private Music currentClip;
	/// <summary>
	/// Selects which of the two music fields is primary; it flips only at the end of a cross-fade,
	/// so the source that just faded in becomes primary.
	/// </summary>
	private bool onFirstMusicSource = true;

	List<string> MusicClips;

	/// <summary>
	/// The three queues are enqueued and dequeued together, so the same position in each describes
	/// one playing effect.
	/// </summary>
	private Queue<int> effectCategory = new Queue<int>();		// Monitors the sound effect count per category
	private Queue<int> effectIndex = new Queue<int>();		// Monitors the sound effect count per type
	private Queue<float> effectEndtime = new Queue<float>();	// Monitors when sound effect will expire

	/// <summary>
	/// Pool of AudioClipInfo objects handed out by GetClipInfo and refilled by PlayClip.
	/// </summary>
	private List<AudioClipInfo> clipInfo = new List<AudioClipInfo>(64);



	public static AudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AudioManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Builds 6 categories of 10 sources each from the prefab; calling it again creates a fresh set
	/// and overwrites the references.
	/// </summary>
	public void Initialize(GameObject audioSourcePrefab)
	{
		for (int j = 1; j < 7; j++)
		{
			for (int i = 0; i < 10; i++)
			{
				AudioSource src = GameObject.Instantiate(audioSourcePrefab).GetComponent<AudioSource>();
				// Unity treats a lower priority number as more important, so category 1 gets 10
				// and category 6 gets 60.
				src.priority = j * 10;
				// Keeps the pooled sources alive across scene loads, matching the singleton, which
				// is not tied to any scene.
				GameObject.DontDestroyOnLoad(src.gameObject);
				SoundEffectAudioSourceArray[j,i] = src;
			}
		}
	}

	/// <summary>
	/// Takes the oldest pooled object or makes a new one; only VolumeAdjust is reset, so other
	/// fields keep what the previous user set and the caller must assign them.
	/// </summary>
	public AudioClipInfo GetClipInfo()
	{
		if (clipInfo.Count == 0)
		{
			return new AudioClipInfo();
		}
		AudioClipInfo aci = clipInfo[0];
		aci.VolumeAdjust = 1.0f;
		// Taking from the front keeps first-in first-out reuse order.
		clipInfo.RemoveAt(0);
		return aci;
	}

	/// <summary>
	/// Maps each enum value to its clip in audioList; NoEnemies shares the EnemiesCleared clip.
	/// </summary>
	AudioClip GetClip(SoundEffects se)
	{
		switch (se)
		{
			case SoundEffects.EnemyMediumFireSound:
				return audioList.EnemyMediumFireSound;

			case SoundEffects.EnemyHeavyFireSound:
				return audioList.EnemyHeavyFireSound;

			case SoundEffects.LightFireSound:
				return audioList.LightFireSound;

			case SoundEffects.ExplodeSound:
				return audioList.ExplodeSound;

			case SoundEffects.UnlockDoorSound:
				return audioList.UnlockDoorSound;

			case SoundEffects.PickupSound:
				return audioList.PickupSound;

			case SoundEffects.EnemyCollisionSound:
				return audioList.EnemyCollisionSound;

			case SoundEffects.HitbyAmmoSound:
				return audioList.HitbyAmmoSound;

			case SoundEffects.FireCrackleSound:
				return audioList.FireCrackleSound;

			case SoundEffects.TeleportIn:
				return audioList.TeleportIn;

			case SoundEffects.TelePortOut:
				return audioList.TelePortOut;

			case SoundEffects.RunAway:
				return audioList.RunAway;

			case SoundEffects.LightsOut:
				return audioList.LightsOut;

			case SoundEffects.GoNormal:
				return audioList.GoNormal;

			case SoundEffects.GoInvisible:
				return audioList.GoInvisible;

			case SoundEffects.ShieldActive:
				return audioList.ShieldActive;

			case SoundEffects.CantFire:
				return audioList.CantFire;

			case SoundEffects.Negative:
				return audioList.Negative;

			case SoundEffects.SimpleZap:
				return audioList.SimpleZap;

			case SoundEffects.Door:
				return audioList.Door;

			case SoundEffects.DeniedSwitch:
				return audioList.DeniedSwitch;

			case SoundEffects.DropBomb:
				return audioList.DropBomb;

			case SoundEffects.FireMissile:
				return audioList.FireMissile;

			case SoundEffects.ButtonEnter:
				return audioList.ButtonEnter;

			case SoundEffects.ButtonExit:
				return audioList.ButtonExit;

			case SoundEffects.ButtonClick:
				return audioList.ButtonClick;

			case SoundEffects.ItemDrop:
				return audioList.ItemDrop;

			case SoundEffects.HitWall:
				return audioList.PlayerHitWall;

			case SoundEffects.ToggleSwitch:
				return audioList.ToggleSwitch;

			case SoundEffects.WallDoorsClose:
				return audioList.WallDoorsClose;

			case SoundEffects.SmallEnemyExplodeSound:
				return audioList.SmallEnemyExplodeSound;

			case SoundEffects.MediumEnemyExplodeSound:
				return audioList.MediumEnemyExplodeSound;

			case SoundEffects.HeavyEnemyExplodeSound:
				return audioList.HeavyEnemyExplodeSound;

			case SoundEffects.CrateExplosion:
				return audioList.CrateExplosion;

			case SoundEffects.PlayerFireBasic:
				return audioList.PlayerFireBasic;

			case SoundEffects.PlayerFireCluster:
				return audioList.PlayerFireCluster;

			case SoundEffects.PlayerFireFire:
				return audioList.PlayerFireFire;

			case SoundEffects.PlayerFireGrenade:
				return audioList.PlayerFireGrenade;

			case SoundEffects.PlayerFireLightning:
				return audioList.PlayerFireLightning;

			case SoundEffects.PlayerFirePlasma:
				return audioList.PlayerFirePlasma;

			case SoundEffects.PlayerFireShielded:
				return audioList.PlayerFireShielded;

			case SoundEffects.PlayerFireShotgun:
				return audioList.PlayerFireShotgun;

			case SoundEffects.PlayerFireSmart:
				return audioList.PlayerFireSmart;

			case SoundEffects.PlayerFireSlug:
				return audioList.PlayerFireSlug;

			case SoundEffects.PlayerFireUranium:
				return audioList.PlayerFireUranium;

			case SoundEffects.PlayerStun:
				return audioList.PlayerStun;

			case SoundEffects.MinAttribute:
				return audioList.MinAttribute;

			case SoundEffects.MaxAttribute:
				return audioList.MaxAttribute;

			case SoundEffects.EnemiesCleared:
				return audioList.EnemiesCleared;

			case SoundEffects.Creepy1:
				return audioList.Creepy1;

			case SoundEffects.Creepy2:
				return audioList.Creepy2;

			case SoundEffects.BubbleShot:
				return audioList.BubbleShot;

			case SoundEffects.CloneDrop:
				return audioList.DropClone;

			case SoundEffects.ConsoleClose:
				return audioList.ConsoleClose;

			case SoundEffects.MovingDoor:
				return audioList.MovingDoor;

			case SoundEffects.EngineNoise:
				return audioList.EngineNoise;

			case SoundEffects.CrateHit:
				return audioList.CrateHit;

			case SoundEffects.LeakDetection:
				return audioList.RadiationLeak;

			case SoundEffects.LowHealth:
				return audioList.LowHealth;
				
			case SoundEffects.LowAmmo:
				return audioList.LowAmmo;

			case SoundEffects.NoAmmo:
				return audioList.NoAmmo;

			case SoundEffects.RadiationHigh:
				return audioList.RadiationHigh;

			case SoundEffects.NoEnemies:
				return audioList.EnemiesCleared;

			case SoundEffects.AigcStart:
				return audioList.AigcStart;
				
			case SoundEffects.AigcEnd:
				return audioList.AigcEnd;

			case SoundEffects.MenuCell:
				return audioList.MenuCell;

			case SoundEffects.ValueChange:
				return audioList.ValueChange;
				
			case SoundEffects.DropCore:
				return audioList.DropCore;
				
			case SoundEffects.BFLCharge:
				return audioList.BFLCharge;
				
			case SoundEffects.BFLFire:
				return audioList.BFLFire;

			case SoundEffects.AntiRad:
				return audioList.AntiRad;

			case SoundEffects.Award1:
				return audioList.Award1;

			case SoundEffects.Award2:
				return audioList.Award2;

			case SoundEffects.Award3:
				return audioList.Award3;

			case SoundEffects.LightningWallOn:
				return audioList.LightningWallOn;

			case SoundEffects.SecretDoorRevealed:
				return audioList.SecretDoorRevealed;

			case SoundEffects.DroneFoundPlayer:
				return audioList.DroneFoundPlayer;

			case SoundEffects.EnterRadiationRing:
				return audioList.EnterRadiationRing;

			case SoundEffects.ExtraLife:
				return audioList.ExtraLife;

			case SoundEffects.DroppingCore:
				return audioList.DroppingCore;


			case SoundEffects.NotSet:
			default:
				// NotSet or an unmapped value pauses the editor player and falls through to return
				// null.
				Debug.Break();
				break;
		}

		return null;
	}

	/// <summary>
	/// Stores the clip table and zeroes the counters and timestamps; the source cursors in
	/// soundEffectIdx are left as they are.
	/// </summary>
	public void Initialize(AudioHelper helper)
	{
		audioList = helper;
		for (int i = 0; i < 81; i++)
		{
			soundEffectCount[i] = 0;
			soundEffectTime[i] = 0;
			soundCatergoryCount[i] = 0;
		}
	}




	// play a UI clip on one of the interaction sources
	public void PlayUIClip(AudioClipInfo aci, float pitch = 1f)
	{
		// Uses an Interaction pool source and skips every repeat, count and distance check; the
		// AudioClipInfo is not returned to the pool here.
		AudioSource SFX = GetSESource(AudioClipCategory.Interaction);
		if (SFX == null)
		{
			return;
		}

		if (aci.SoundEffect == SoundEffects.NotSet || aci.Category == AudioClipCategory.NotSet)
		{
			return;
		}

		AudioClip ac = GetClip(aci.SoundEffect);
		SFX.enabled = true;

		SFX.pitch = pitch;
		// The source volume carries the player's settings and PlayOneShot's scale multiplies it,
		// e.g. effect volume 0.8 and master 0.5 give 0.4 before VolumeAdjust.
		SFX.volume = PlayerManager.Instance.persistent.SoundEffectVolume * PlayerManager.Instance.persistent.MasterVolume;
		SFX.PlayOneShot(ac, aci.VolumeAdjust);
	}

	void AudioTrace(string s)
	{
	}

	/// <summary>
	/// Converts a count of map cells, 3.84 meters each, into a squared distance so it can be
	/// compared with sqrMagnitude without a square root; 5 cells give 19.2 m, or 368.64.
	/// </summary>
	public float DistanceFromCellsSqr(float squares)
	{
		float cellLength = 3.84f;
		float meters = cellLength * squares;
		return meters * meters;
	}

	/// <summary>
	/// Effect requests pass through a chain of early returns; only a request that passes all of
	/// them changes counters or starts audio.
	/// </summary>
	public void PlayClip(AudioClipInfo aci)
	{
		if (GameSettings.GeneratingMap)
		{
			return;
		}

		// The object goes back to the pool before any check, so callers should not keep or reuse
		// it after this call, even when the clip is rejected.
		clipInfo.Add(aci);

		// A zero Origin is treated like an unset one and the request is dropped.
		if (aci.SoundEffect == SoundEffects.NotSet || aci.Category == AudioClipCategory.NotSet || aci.Origin == Vector3.zero)
		{
			AudioTrace("NotSet");
			return;
		}

		// don't play the same clip within 50ms of itself
		if ((Time.time - soundEffectTime[(int)aci.SoundEffect]) <= 0.05f && 
			aci.Category != AudioClipCategory.MustHear && 
			aci.Category != AudioClipCategory.Ambient)
		{
			// All three guards read the same per-effect timestamp, so a MovingDoor request 0.3 s
			// after the last one is stopped by the 500 ms check whatever its category.
			return;
		}

		// ambient clips will wait 100ms before repeating
		if ((Time.time - soundEffectTime[(int)aci.SoundEffect]) <= 0.1f && aci.Category == AudioClipCategory.Ambient)
		{
			return;
		}

		// moving door sounds only play once every 500ms
		if ((Time.time - soundEffectTime[(int)aci.SoundEffect]) <= 0.5f && aci.SoundEffect == SoundEffects.MovingDoor)
		{
			return;
		}

		// limit the number of sounds playing per category
		int MaxSameClipCount = 10;
		// Categories not listed keep the default of 10.
		switch (aci.Category)
		{
			case AudioClipCategory.MustHear:
				MaxSameClipCount = 20;
				break;

			case AudioClipCategory.GunShot:
				MaxSameClipCount = 20;
				break;

			case AudioClipCategory.Interaction:
				MaxSameClipCount = 8;
				break;

			case AudioClipCategory.Explosion:
				MaxSameClipCount = 10;
				break;

			case AudioClipCategory.Impact:
				MaxSameClipCount = 6;
				break;

			case AudioClipCategory.Ambient:
				MaxSameClipCount = 4;
				break;

		}
		// The test is strictly greater, so a category can reach its limit plus one: Impact,
		// limited to 6, still accepts an effect while six are counted.
		if (soundCatergoryCount[(int)aci.Category] > MaxSameClipCount)
		{
			AudioTrace(aci.SoundEffect.ToString() + "  prevented by count");
			return;
		}

		// no more than 28 sounds, regardless of category
		// does not apply to MustHear
		if (soundCount >= 28 && aci.Category != AudioClipCategory.MustHear)
		{
			AudioTrace(aci.SoundEffect.ToString() + "  prevented by max count");
			return;
		}



		float volumeMultiplier = 0; ;
		float dist = float.MaxValue;

		// Without a player instance the distance is zero, which the interpolation below turns into
		// full volume.
		if (PlayerManager.Instance.PlayerInstance)
		{
			dist = (aci.Origin - PlayerManager.Instance.PlayerInstance.transform.position).sqrMagnitude;
		}
		else
		{
			dist = 0;
		}

		// farther away, weaker it gets
		float min = DistanceFromCellsSqr(0.0f);
		float max = DistanceFromCellsSqr(5.0f);
		if (dist < min)
		{
			volumeMultiplier = 1.0f;
		}
		else if (dist > max)
		{
			volumeMultiplier = 0;
		}
		else
		{
			// Falloff is linear in squared distance rather than distance: a point about 13.58 m
			// away has a squared distance near 184.32, half of 368.64, and gets 0.5.
			volumeMultiplier = 1.0f - ((dist - min) / (max - min));
		}


		// set a minimum volume for weapon fire
		if (aci.Category == AudioClipCategory.GunShot && volumeMultiplier < 0.4f)
		{
			volumeMultiplier = 0.4f;
		}

		// VolumeAdjust is applied after the gunshot floor, so a gunshot held at 0.4 with
		// VolumeAdjust 0.2 ends at 0.08 and is dropped by the next check.
		volumeMultiplier = volumeMultiplier * aci.VolumeAdjust;


		// don't even bother with sounds that aren't very distinct
		if (volumeMultiplier < 0.1f)
		{
			AudioTrace(aci.SoundEffect.ToString() + "  prevented by volume");
			return;
		}

		// Counters are raised only after this point, so rejected requests leave no queue entries
		// behind.
		AudioSource SFX = GetSESource(aci.Category);

		if (aci.AlterPitch)
		{
			SFX.pitch = Random.Range(0.7f, 1.3f);
		}
		else
		{
			SFX.pitch = 1.0f;
		}

		AudioClip ac = GetClip(aci.SoundEffect);
		// These entries let Update undo the counter increments below once the clip length has
		// elapsed.
		effectCategory.Enqueue((int)aci.Category);
		effectIndex.Enqueue((int)aci.SoundEffect);
		// End times use realtimeSinceStartup while the repeat guards use Time.time, so counter
		// release follows real time regardless of the time scale.
		effectEndtime.Enqueue(Time.realtimeSinceStartup + ac.length);
		soundEffectCount[(int)aci.SoundEffect]++;
		soundCatergoryCount[(int)aci.Category]++;
		soundEffectTime[(int)aci.SoundEffect] = Time.time;
		++soundCount;
		SFX.enabled = true;

		SFX.volume = PlayerManager.Instance.persistent.SoundEffectVolume * PlayerManager.Instance.persistent.MasterVolume;
		SFX.PlayOneShot(ac, volumeMultiplier);
	}

	/// <summary>
	/// Cycles through the ten sources of a category: with the cursor at 9 it returns source 9 and
	/// resets the cursor to 0, so the eleventh request reuses the first source.
	/// </summary>
	private AudioSource GetSESource(AudioClipCategory acc)
	{
		int idx = soundEffectIdx[(int)acc];

		soundEffectIdx[(int)acc]++;

		if (soundEffectIdx[(int)acc] == 10)
		{
			soundEffectIdx[(int)acc] = 0;
		}

		return SoundEffectAudioSourceArray[(int)acc, idx];
	}

	public void PlayButtonClick()
	{
		// Goes through PlayOneShot below, so button clicks bypass the counters and distance
		// falloff of PlayClip.
		PlayOneShot(audioList.ButtonClick, false);
	}

	public void PlayOneShot(AudioClip ac, bool alterPitch = false)
	{
		// Pitch varies a little wider here than in PlayClip: 0.65 to 1.35 against 0.7 to 1.3.
		AudioSource SFX = GetSESource(AudioClipCategory.Interaction);
		if (SFX != null)
		{
			if (alterPitch)
			{
				SFX.pitch = Random.Range(0.65f, 1.35f);
			}
			else
			{
				SFX.pitch = 1.0f;
			}

			SFX.enabled = true;
			SFX.volume = PlayerManager.Instance.persistent.SoundEffectVolume * PlayerManager.Instance.persistent.MasterVolume;
			SFX.PlayOneShot(ac);
		}
	}

	/// <summary>
	/// Stops both sources but leaves currentClip set, so a later PlayMusic with the same value
	/// returns early unless it is RandomLevel.
	/// </summary>
	public void StopMusic()
	{
		GetPrimarySource().Stop();
		GetSecondarySource().Stop();
	}




	/// <summary>
	/// music playing all the time from GameScreen until pause, death or win, etc
	/// </summary>
	/// <param name="clip">Clip.</param>
	public void PlayMusic(Music clip)
	{
		if (clip != Music.RandomLevel) // always allow random music to play in succession
		{
			if (clip == currentClip) // this clip is already playing
			{
				return;
			}
		}

		// Recorded before loading, so it is set even if Resources.Load finds no clip.
		currentClip = clip;

		switch (clip)
		{
			case Music.RandomLevel:

				// Level 0 means the first boot, before any level has been played.
				if (PlayerManager.Instance.CurrentLevel==0) // first boot into Level Start screen
				{
					PlayMusic(Resources.Load("MenuMusic/FutureWorld_Loading_Loop") as AudioClip);
				}
				else
				{
						PlayMusic(GetAudioClipForTheme());
				}
				break;

			case Music.MainMenu:
				PlayMusic(Resources.Load("MenuMusic/FutureWorld_Loading_Loop") as AudioClip);
				break;

			case Music.LostLevel:
				PlayMusic(Resources.Load("MenuMusic/FutureWorld_Loading_Loop") as AudioClip);
				break;

			case Music.WonLevel:
				PlayMusic(Resources.Load("MenuMusic/FutureWorld_NewsReel_Loop") as AudioClip);
				break;

			case Music.None:
				// A null clip starts nothing on the secondary source, so the cross-fade only fades
				// the primary out.
				PlayMusic((AudioClip)null);
				break;

		}
	}

	/// <summary>
	/// Builds the list of resource paths once and picks uniformly at random, so the same track can
	/// come up twice in a row.
	/// </summary>
	private AudioClip GetAudioClipForTheme()
	{
		if (MusicClips == null)
		{
			// a list of all the level music clips
			MusicClips = new List<string>(16);
			MusicClips.Add("MainLevelMusic/Engage");
			MusicClips.Add("MainLevelMusic/For glory");
			MusicClips.Add("MainLevelMusic/Retribution");
			MusicClips.Add("MainLevelMusic/Darkness");
			MusicClips.Add("MainLevelMusic/Revenge");
			MusicClips.Add("MainLevelMusic/Exist");
			MusicClips.Add("MainLevelMusic/Nova");
			MusicClips.Add("MainLevelMusic/The getaway");
			MusicClips.Add("MainLevelMusic/Solar");
			MusicClips.Add("MainLevelMusic/Lost star");
			MusicClips.Add("MainLevelMusic/Let's make a deal");
			MusicClips.Add("MainLevelMusic/New home");
			MusicClips.Add("MainLevelMusic/Allies or enemies");
			MusicClips.Add("MainLevelMusic/Long way back");
			MusicClips.Add("MainLevelMusic/We all have secrets");
		}


		// The int overload of Random.Range excludes the upper bound, so idx stays within 0 to
		// Count - 1.
		int idx = UnityEngine.Random.Range(0, MusicClips.Count);

		return Resources.Load(MusicClips[idx]) as AudioClip;
	}

	/// <summary>
	/// Starts the new clip on the secondary source at whatever volume that source has; Update then
	/// raises it while lowering the primary.
	/// </summary>
	private void PlayMusic(AudioClip clip)
	{
		// during a crossfade the new clip takes the place of the one fading in
		// if the clip is null then playing it will stop playing the current loaded clip
		GetSecondarySource().clip = clip;
		if (clip != null)
		{
			GetSecondarySource().Play();
		}

		BeginCrossFade();
	}

	/// <summary>
	/// Must be called once per frame by the owner; fade steps are per call, not per second.
	/// </summary>
	public void Update()
	{
		float MaxVolume = PlayerManager.Instance.persistent.MusicVolume * PlayerManager.Instance.persistent.MasterVolume;

		if (crossFade)
		{
			// At 0.002 per call, fading in to a MaxVolume of 0.5 takes 250 calls, while a primary
			// starting at 1.0 needs 500; the fade ends only when both are done.
			GetSecondarySource().volume += 0.002f;

			if (GetSecondarySource().volume > MaxVolume)
			{
				GetSecondarySource().volume = MaxVolume;
			}

			GetPrimarySource().volume -= 0.002f;

			if (GetPrimarySource().volume <= 0)
			{
				GetPrimarySource().volume = 0;
			}

			if (GetSecondarySource().volume >= MaxVolume && GetPrimarySource().volume <= 0)
			{
				crossFade = false;
				// The faded-in source becomes primary, so the next PlayMusic loads into the one
				// just silenced.
				onFirstMusicSource = !onFirstMusicSource;
			}
		}
		// every ended effect is released, a long one queued earlier does not hold back the ones behind it
		for (int i = effectEndtime.Count; i > 0; i--)
		{
			// The loop runs exactly the starting count of times, so each entry is examined once
			// per call and re-enqueued entries keep their relative order.
			float endTime = effectEndtime.Dequeue();
			int index = effectIndex.Dequeue();
			int category = effectCategory.Dequeue();
			if (Time.realtimeSinceStartup >= endTime)
			{
				soundEffectCount[index]--;
				soundCatergoryCount[category]--;
				soundCount--;
			}
			else
			{
				effectEndtime.Enqueue(endTime);
				effectIndex.Enqueue(index);
				effectCategory.Enqueue(category);
			}
		}
	}

	public void BeginCrossFade()
	{
		crossFade = true;
	}

	public AudioSource GetPrimarySource()
	{
		// The primary source is the one currently playing or fading out.
		return onFirstMusicSource ? MasterMusicAudioSource : MasterMusicAudioSource2;
	}

	private AudioSource GetSecondarySource()
	{
		return onFirstMusicSource ? MasterMusicAudioSource2 : MasterMusicAudioSource;
	}
}
