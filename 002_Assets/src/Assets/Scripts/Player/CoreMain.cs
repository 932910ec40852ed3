using UnityEngine;

// The hub's core holder. Once destroyed (e.g. the core was left unattended) it blows up and is gone;
// the core itself stays where it lay.
public class CoreMain : MonoBehaviour
{
    public float health = 1f;
    public GameObject ExplosionPrefab;

    public void ApplyDamage(float damage)
    {
        // Once at or below zero, further damage is ignored, so the sound and explosion play once;
        // float.MaxValue always destroys it.
        if (health <= 0f)
            return;

        health -= damage;
        if (health > 0f)
            return;

        AudioClipInfo aci = AudioManager.Instance.GetClipInfo();
        aci.AlterPitch = false;
        aci.Origin = transform.position;
        aci.SoundEffect = SoundEffects.DropCore;
        aci.Category = AudioClipCategory.MustHear;
        AudioManager.Instance.PlayClip(aci);

        Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
        // Only this holder is hidden; objects it spawned stay.
        gameObject.SetActive(false);
    }
}
