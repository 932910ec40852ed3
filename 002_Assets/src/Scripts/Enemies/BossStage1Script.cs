/*
 * Stationary first-stage boss that fires a three-part shot at intervals and dies once all four
 * power cells it spawns are destroyed. Awake spawns the cells. Update flickers the decor dots,
 * keeps firing and plays the charge sound before each shot. DoFire and Die create and clear the
 * shots.
 */
using UnityEngine;

public class BossStage1Script : EnemyBaseScript
{
	public GameObject PowerCellPrefab;
	/// <summary>
	/// The four cells spawned in Awake. Update checks them every frame to decide when the boss
	/// dies.
	/// </summary>
	GameObject PowerCell1;
	GameObject PowerCell2;
	GameObject PowerCell3;
	GameObject PowerCell4;
	/// <summary>
	/// The latest shots from DoFire, destroyed by Die if they still exist.
	/// </summary>
	GameObject shot1;
	GameObject shot2;
	GameObject shot3;

	/// <summary>
	/// Allows one charge sound per shot. It is cleared when the sound plays and set again in
	/// DoFire.
	/// </summary>
	bool playChargeSound = true;

	public void Awake()
	{
		FireOffScreen = true;
		FireBlind = true;
		doNotMove = true;

		// Cells sit at map-unit positions (6,16), (15,16), (6,28) and (15,28), with y negated and
		// MapUnitSize.x used for both axes. Left cells face -90 degrees, right cells +90, and each
		// counts as a created enemy.
		float x = MapGenerator.MapUnitSize.x * 6;
		float y = MapGenerator.MapUnitSize.x * 16;
		PowerCell1 = Instantiate(PowerCellPrefab, new Vector3(x,-y,0f), Quaternion.Euler(0,0,-90));
		LevelManager.Instance.CurrentStats.EnemiesCreated++;

		x = MapGenerator.MapUnitSize.x * 15;
		y = MapGenerator.MapUnitSize.x * 16;
		PowerCell2 = Instantiate(PowerCellPrefab, new Vector3(x,-y,0f), Quaternion.Euler(0,0,90));
		LevelManager.Instance.CurrentStats.EnemiesCreated++;

		x = MapGenerator.MapUnitSize.x * 6;
		y = MapGenerator.MapUnitSize.x * 28;
		PowerCell3 = Instantiate(PowerCellPrefab, new Vector3(x,-y,0f), Quaternion.Euler(0,0,-90));
		LevelManager.Instance.CurrentStats.EnemiesCreated++;

		x = MapGenerator.MapUnitSize.x * 15;
		y = MapGenerator.MapUnitSize.x * 28;
		PowerCell4 = Instantiate(PowerCellPrefab, new Vector3(x,-y,0f), Quaternion.Euler(0,0,90));
		LevelManager.Instance.CurrentStats.EnemiesCreated++;

		onScreenAge = 3.0f;
	}

	public override void Start()
	{
		base.Start();
		nextFire = -1;
	}

	public override void Update()
	{
		if (IsStunned || healthScript != null && healthScript.IsDead())
			return;

		for (int i = 0; i < DotsInfo.Length; i++)
		{
			var nfo = DotsInfo [i];
			// Each dot toggles between dotColor and clear after a random 0.5 to 4 seconds.
			if (nfo.NextChange <= Time.time) 
			{
				nfo.active = !nfo.active;
				nfo.render.color = nfo.active ? this.dotColor : Color.clear;
				nfo.NextChange = Time.time + Random.Range(0.5f, 4f);
			}
		}

		isFacingPlayer = true;
		Fire ();

		// Destroyed cells compare equal to false through Unity's object check, so the boss dies
		// once all four are gone.
		if (PowerCell1 == false && PowerCell2 == false && PowerCell3 == false && PowerCell4 == false)
		{
			Die ();
		}

		// Plays the charge sound once nextFire has fallen to 1.2 or below.
		if (playChargeSound && nextFire <= 1.2f)
		{
			playChargeSound = false;
			var info = AudioManager.Instance.GetClipInfo ();
			info.AlterPitch = false;
			info.Origin = PlayerManager.Instance.PlayerInstance.transform.position;
			info.SoundEffect = SoundEffects.BFLCharge;
			info.Category = AudioClipCategory.MustHear;
			AudioManager.Instance.PlayClip (info);
		}
	}

	void Die()
	{
		if (shot1)
		{
			Destroy(shot1);
		}
		if (shot2)
		{
			Destroy(shot2);
		}
		if (shot3)
		{
			Destroy(shot3);
		}

		EnemyHealthScript health = gameObject.GetComponent<EnemyHealthScript>();
		if (health)
		{
			// Kills the boss through its health script with float.MaxValue explosion damage,
			// rather than destroying it directly.
			health.ApplyEnemyDamage(float.MaxValue, FireType.Explosion);
		}
	}

	protected override void DoFire()
	{
		burstCount--;

		playChargeSound = true;
		var info = AudioManager.Instance.GetClipInfo ();
		info.AlterPitch = false;
		info.Origin = PlayerManager.Instance.PlayerInstance.transform.position;
		info.SoundEffect = SoundEffects.BFLFire;
		info.Category = AudioClipCategory.MustHear;
		AudioManager.Instance.PlayClip (info);

		// The main shot spawns 49 units below the boss, with the secondaries 2.783 units to each
		// side.
		shot1 = Instantiate (helperScript.Boss1MainAmmo, new Vector3 (transform.position.x, transform.position.y - 49, 0), Quaternion.identity);
		shot2 = Instantiate (helperScript.Boss1SecondaryAmmo, 
		                     new Vector3 (transform.position.x - 2.783f, transform.position.y - 49, 0), 
		                     Quaternion.identity);
		shot3 = Instantiate (helperScript.Boss1SecondaryAmmo, 
		                     new Vector3 (transform.position.x + 2.783f, transform.position.y - 49, 0), 
		                     Quaternion.identity);
	}
}
