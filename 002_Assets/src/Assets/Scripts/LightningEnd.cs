using UnityEngine;

// The moving end of a lightning bolt: stops where it strikes, shocks the enemy it hits and damages a crate or barrel.
public class LightningEnd : MonoBehaviour
{
	public LightningBulletScript bullet;

	private bool stopped;

	public void StopPhysics()
	{
		stopped = true;
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		if (rb)
		{
			rb.velocity = Vector2.zero;
			rb.isKinematic = true;
		}
	}

	public void OnCollisionEnter2D(Collision2D other)
	{
		if (stopped || other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("AmmoShot"))
			return;

		if (other.gameObject.CompareTag("Enemy") && bullet.GiveCredit)
		{
			EnemyHealthScript ehs = other.gameObject.GetComponent<EnemyHealthScript>();
			if (ehs)
				ehs.ApplyEnemyDamage(PlayerShotBase.ScaleDamage(bullet.Damage), FireType.Lightning);

			AudioClipInfo info = AudioManager.Instance.GetClipInfo();
			info.AlterPitch = true;
			info.Origin = transform.position;
			info.SoundEffect = SoundEffects.SimpleZap;
			info.Category = AudioClipCategory.Impact;
			AudioManager.Instance.PlayClip(info);
		}
		CommonShotBase.DamageProp(other.gameObject, bullet.Damage);
		StopPhysics();
	}
}
