/*
 * One of a pair of bosses. When destroyed, it either sends a spirit to the surviving partner or,
 * if the partner is gone, spawns the third stage.
 */
using UnityEngine;

public class Enemy1Script : EnemyBaseScript
{
	public GameObject 	SecondaryFire;
	public GameObject	SpiritPrefab;
	public GameObject	Stage3;
	[HideInInspector]
	public GameObject	otherBoss;
	double nextSecondaryFire ;

	public override void Start()
	{
		base.Start ();
		// Looks up BossA; if that is this boss, the partner is BossB instead.
		otherBoss = GameObject.Find ("BossA");
		if (otherBoss && EnemyBaseScript.GetBaseScript(otherBoss).GetInstanceID() == EnemyBaseScript.GetBaseScript(gameObject).GetInstanceID())
		{
			otherBoss = GameObject.Find ("BossB");
		}
	}

	public override void Update()
	{
		base.Update ();
		nextSecondaryFire -= Time.deltaTime;
		isFacingPlayer = true;
	}

	public override void Destroyed()
	{
		if (SpiritPrefab != null && otherBoss != null)
		{
			var spirit = Instantiate (SpiritPrefab, transform.position, Quaternion.identity) as GameObject;
			var moveToDest = spirit.GetComponent<MoveSpiritToDestination> ();
			if (moveToDest != null)
			{
				moveToDest.Destination = otherBoss.transform.position;
			}
		}
		// A destroyed partner compares equal to null, so the last of the pair to die spawns
		// Stage3.
		if (otherBoss == null && Stage3 != null)
		{
			Instantiate (Stage3, transform.position, Quaternion.identity);
			LevelManager.Instance.CurrentStats.EnemiesCreated++;
		}
		base.Destroyed ();
	}
}
