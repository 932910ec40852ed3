/*
 * Each frame, after the base shot's own update, steers a player shot toward the nearest active
 * enemy in LevelManager's list of living enemies, then turns the shot to face its velocity.
 */
using System.Collections.Generic;
using UnityEngine;

// Smart ammo: after launch it steers towards the nearest living enemy in range.
public class PlayerSmartBulletScript : PlayerShotBase
{
    public float SeekRange = 8f;
    public float SeekForce = 20f;

    public override void Update()
    {
        base.Update();
        if (!gameObject.activeSelf)
            return;

        GameObject target = null;
        // Starting at the squared range keeps only enemies closer than SeekRange: with a range of
        // 8, an enemy at 6 units (36 < 64) is chosen, and one at 9 units (81) is not.
        float best = SeekRange * SeekRange;
        List<GameObject> enemies = LevelManager.Instance.CurrentStats.CurrentLivingEnemies;
        for (int i = 0; i < enemies.Count; i++)
        {
            GameObject enemy = enemies[i];
            if (enemy && enemy.activeSelf)
            {
                float d = (enemy.transform.position - transform.position).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    target = enemy;
                }
            }
        }

        if (target)
        {
            Vector3 dir = target.transform.position - transform.position;
            dir.Normalize();
            localRigidBody.AddForce(dir * SeekForce);
            Vector2 velocity = localRigidBody.velocity;
            // Atan2 measures from +x, so subtracting 90 points the shot's local up along its
            // velocity: moving straight up, (0,1) gives 90 − 90 = 0.
            localRigidBody.MoveRotation(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg - 90.0f);
        }
    }
}
