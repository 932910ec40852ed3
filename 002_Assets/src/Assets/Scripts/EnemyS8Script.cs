/*
 * Enemy that spawns with a random whole-degree tilt from -80 to 79. The first time the player
 * comes within 4 units, it applies float.MaxValue explosion damage to itself. Its destruction
 * releases a splash ring carrying its RamDamage.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents a single enemy AI movement type.
/// </summary>
public class EnemyS8Script : EnemyBaseScript
{
    private bool exploded = false;

    public void Awake()
    {
        transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-80, 80));
    }

    public override void Update()
    {
        base.Update();
        if (PlayerManager.Instance.PlayerInstance)
        {
            float sqrmag = ((PlayerManager.Instance.PlayerInstance.transform.position) - transform.position).sqrMagnitude;
            // Comparing the squared distance with 4 * 4 avoids a square root, and the exploded
            // flag keeps this from firing again on later frames.
            if (sqrmag < 4f * 4f && !exploded)
            {
                exploded = true;
                healthScript.ApplyEnemyDamage(float.MaxValue, FireType.Explosion);
            }
        }
    }

    public override void Destroyed()
    {
        AmmoManager.Instance.GetSplashRing(transform.position, Quaternion.identity, RamDamage, true, true, false, false, 0.25f, false, CreatedBy.Enemy);
        base.Destroyed();
    }
}
