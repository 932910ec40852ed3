using UnityEngine;

// The SIGC shots (the ammo prefabs' script, absent from the repo): fly along their up, hit the other side and stop at barriers.
public class SigcAmmoScript : MonoBehaviour
{
    public float Speed = 10.0f;
    public bool HitsPlayer;

    void Update()
    {
        transform.position += transform.up * Speed * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        SigcEnemyScript enemy = other.GetComponent<SigcEnemyScript>();
        SigcPlayerScript player = other.GetComponent<SigcPlayerScript>();
        // Only the side named by HitsPlayer counts as a hit, and the other side is passed through.
        // Barriers stop every shot.
        if (HitsPlayer ? player : enemy)
        {
            if (player)
            {
                player.ApplyDamage();
            }
            else
            {
                enemy.ApplyDamage();
            }
            Destroy(gameObject);
        }
        else if (other.GetComponent<SigcBarrier>())
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shots that leave the view are destroyed, so misses do not pile up.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
