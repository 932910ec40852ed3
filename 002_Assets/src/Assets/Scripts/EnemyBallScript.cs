/*
 * Enemy projectile launched by two forces at Start that turns every frame to face its direction of
 * travel and survives two bounces. Every collision uses up one bounce. A barrier hit only plays a
 * sound. A player hit after the first 0.1 seconds of life damages the player and releases the
 * shot. Any other hit goes to the base collision helper.
 */
using System;
using UnityEngine;

/// <summary>
/// Represents enemy AI shooting.
/// </summary>
public class EnemyBallScript : EnemyShotScript
{
    /// <summary>
    /// Set to 2 in Start and lowered on every collision; the shot is released once it drops below
    /// zero, so the third collision of any kind ends it.
    /// </summary>
    private int wallBounceCount;
    private float life;

    public override void Start()
    {
        base.Start();
        localRigidBody.AddForce(gameObject.transform.up * speed);
        // A sideways push between -randomness and randomness spreads the shots.
        localRigidBody.AddForce(gameObject.transform.right * UnityEngine.Random.Range(-randomness, randomness));
        wallBounceCount = 2;
        life = 0.0f;
    }

    public override void Update()
    {
        life += Time.deltaTime;
        Vector2 velocity = localRigidBody.velocity;
        if (velocity != Vector2.zero)
        {
            // Atan2 measures the heading from +x, and subtracting 90 turns the sprite's up axis
            // onto the velocity; for example, velocity (0, 1) gives 90 - 90 = 0 degrees.
            float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg - 90.0f;
            localRigidBody.MoveRotation(angle);
        }
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        --wallBounceCount;
        if (string.CompareOrdinal(other.gameObject.name, "Barrier") == 0)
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
        }
        else if (other.gameObject.CompareTag("Player") && life > 0.1f)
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
            health.ApplyDamage(this.Damage, this.FireType, this.healthScript);
            Release();
        }
        else
        {
            Collision2DHelper(other.gameObject, true);
        }
        if (wallBounceCount < 0)
        {
            AmmoManager.Instance.GetImpact(this.transform.position, Quaternion.identity);
            Release();
        }
    }
}
