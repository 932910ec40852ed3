/*
 * Boss projectile that deactivates itself five seconds after Start and stays active after hitting.
 * On a trigger contact with a Player-tagged object it plays an impact sound only while its sprite
 * is visible, spawns an impact effect and applies float.MaxValue damage of fire type BFL to that
 * player.
 */
using UnityEngine;

/// <summary>
/// Represents enemy AI shooting.
/// </summary>
public class Boss1MainShot : EnemyShotScript
{
    public override void Start()
    {
        // Die only deactivates the object; nothing here destroys it.
        this.Invoke("Die", 5f);
        this.allowSlowAmmo = true;
        destroyOnImpact = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (localSpriteRenderer && localSpriteRenderer.isVisible)
            {
                AudioClipInfo info = AudioManager.Instance.GetClipInfo();
                info.AlterPitch = true;
                info.Origin = this.transform.position;
                info.SoundEffect = SoundEffects.HitbyAmmoSound;
                info.Category = AudioClipCategory.Impact;
                AudioManager.Instance.PlayClip(info);
            }
            AmmoManager.Instance.GetImpact(this.transform.position, Quaternion.identity);
            PlayerHealthScript health = other.gameObject.GetComponent<PlayerHealthScript>();
            health.ApplyDamage(float.MaxValue, EnemyFireType.BFL, this.healthScript);
        }
    }

    public void Die()
    {
        this.gameObject.SetActive(false);
    }
}
