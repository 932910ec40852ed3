using UnityEngine;

// Base of the enemies' shots: flies off, hurts the player, and goes back to AmmoManager's cache for its FireType.
public class EnemyShotScript : CommonShotBase
{
    public EnemyFireType FireType;
    public bool allowSlowAmmo = true;   // the player's ammo-speed bonuses apply to it
    public EnemyHealthScript healthScript;
    public EnemyBaseScript baseScript;

    protected override void Launch()
    {
        float scale = allowSlowAmmo ? PlayerManager.Instance.EnemyShotSpeedMultiplier : 1f;
        localRigidBody.AddForce(transform.up * speed * scale);
        localRigidBody.AddForce(transform.right * Random.Range(-randomness, randomness));
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Enemy"))
            return;

        if (other.gameObject.CompareTag("Player"))
        {
            PlayerHealthScript health = other.gameObject.GetComponent<PlayerHealthScript>();
            health.ApplyDamage(Damage, FireType, healthScript);
        }

        Collision2DHelper(other.gameObject, true);

        if (destroyOnImpact)
        {
            AmmoManager.Instance.GetImpact(transform.position, Quaternion.identity);
            Destroyed();
        }
    }

    // the shot ended on impact
    public virtual void Destroyed()
    {
        Release();
    }

    public override void Release()
    {
        base.Release();
        AmmoManager.Instance.ReleaseAmmo(gameObject, FireType, FireClass.Light);
    }
}
