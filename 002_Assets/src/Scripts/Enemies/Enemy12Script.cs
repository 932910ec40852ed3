/*
 * Base enemy with AlternateFire switched on in Awake.
 */
using UnityEngine;

public class Enemy12Script : EnemyBaseScript 
{
	void Awake()
	{
		AlternateFire = true;
	}
}
