/*
 * Handles anything entering a burning trigger area: the object is sorted by tag into player, enemy
 * or player shot. Each case acts only when its matching PlayerManager fire flag is on.
 */
using UnityEngine;

public class SetFireToAmmo : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (PlayerManager.Instance.FireCausesDamageToPlayer)
            {
                PlayerHealthScript playerHealth = other.gameObject.GetComponent<PlayerHealthScript>();
                if (playerHealth != null)
                {
                    // Players immune to red barrels take nothing. Otherwise each entry deals a
                    // flat 0.5 fire damage, once per trigger entry rather than per frame.
                    if (!playerHealth.ImmuneToRedBarrels)
                        playerHealth.ApplyDamage(.5f, EnemyFireType.Fire, null);
                }
            }
        }
        else if (other.gameObject.CompareTag("Enemy"))
        {
            if (PlayerManager.Instance.FireCausesDamageToEnemy)
            {
                EnemyHealthScript es = other.gameObject.GetComponent<EnemyHealthScript>();
                if (es != null)
                {
                    es.ApplyEnemyDamage(.5f, FireType.FireBall);
                }
            }
        }
		else if(other.gameObject.CompareTag("AmmoShot"))
		{
			// A player shot passing through is set alight instead of being damaged.
			if (PlayerManager.Instance.FireCausesSplash)
            {
                PlayerShotBase ps = other.gameObject.GetComponent<PlayerShotBase>();
                if (ps)
                {
                    ps.CatchFire();
                }
            }
		}
    }
}
