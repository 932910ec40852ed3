/*
 * Base enemy with AlternateFire set to false in its constructor.
 */
using UnityEngine;

public class Enemy22Script : EnemyBaseScript 
{
	public Enemy22Script()
	{
		AlternateFire = false;
	}
}
