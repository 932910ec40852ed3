using UnityEngine;

// The ship's alternate fire (PlayerScript drops or fires it): a bomb blasts when its fuse (LifeTime) is out, a proximity bomb
// when an enemy comes into its trigger, a missile flies ahead and blasts on what it hits; the blast breaks a transfer pad in it.
// A bubble flies ahead and traps the enemy it hits.
public class PlayerAlternateShot : CommonShotBase
{
    public AlternateFireRate Type;
    public GameObject ExplosionPrefab;
    public float BlastRadius = 1.5f;   // a transfer pad this near is in the blast

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only an enemy entering the trigger sets off a proximity bomb; other triggers leave it
        // waiting.
        if (Type == AlternateFireRate.ProximityBomb && other.gameObject.CompareTag("Enemy"))
            Release();
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        GameObject go = other.gameObject;
        // Touching the ship, a clone or another player shot is ignored, so the shot is not
        // released as it spawns.
        if (go.CompareTag("Player") || go.CompareTag("PlayerClone") || go.CompareTag("AmmoShot"))
            return;
        if (Type == AlternateFireRate.Bomb || Type == AlternateFireRate.ProximityBomb)
            return;   // a bomb waits for its fuse, a proximity bomb for an enemy in its trigger

        EnemyHealthScript ehs = go.GetComponent<EnemyHealthScript>();
        // The bubble traps only things with an EnemyHealthScript, but it is spent on any other hit
        // too.
        if (Type == AlternateFireRate.Bubble && ehs)
            ehs.ActivateBubble();
        Release();
    }

    public override void Release()
    {
        base.Release();
        // The bubble makes no blast and breaks no pad.
        if (Type != AlternateFireRate.Bubble)
        {
            Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
            // Compared squared: the default 1.5 gives 2.25.
            foreach (TransferPad pad in FindObjectsOfType<TransferPad>())
                if ((pad.transform.position - transform.position).sqrMagnitude < BlastRadius * BlastRadius)
                    pad.HitWithBomb();
        }
        // Every release destroys the shot, bubble included.
        Destroy(gameObject);
    }
}
