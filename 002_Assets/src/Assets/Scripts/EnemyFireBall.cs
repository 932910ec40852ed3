/*
 * Enemy shot that, when destroyed, spawns the FireBall prefab and an enemy splash ring carrying
 * its Damage at its own position, then runs the base destruction.
 */
using UnityEngine;

/// <summary>
/// Represents enemy AI shooting.
/// </summary>
public class EnemyFireBall : EnemyShotScript
{
    public GameObject FireBall;

    public override void Destroyed()
    {
        Instantiate(FireBall, transform.position, Quaternion.identity);
        AmmoManager.Instance.GetSplashRing(transform.position, Quaternion.identity, Damage, true, false, false, false, 0.25f, false, CreatedBy.Enemy);
        base.Destroyed();
    }
}
