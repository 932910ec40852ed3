/*
 * Removes radiation from a player standing in a scrubber's trigger while the level's scrubbers are
 * switched on, and wears the scrubber down a little with each heal. Entering heals at once and
 * starts a half-second timer. Update advances that timer and plays a sound and heals again on each
 * tick. Leaving the trigger stops the healing. When the scrubbers are off, the fan and lights are
 * turned off and no healing happens.
 */
using UnityEngine;

public class RadiationScrubberScript : MonoBehaviour
{
    public GameObject HealthEffect;
    public FanSpin fanScript;
    public GameObject Light1;
    public GameObject Light2;

    bool canHealPlayer = false;
    SimpleHealth health;
    double healtime = 0.0;

    public void Start()
    {
        health = GetComponent<SimpleHealth>();
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            canHealPlayer = true;
            healtime = 0.0;
            Heal();
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
            canHealPlayer = false;
    }

    public void Update()
    {
        if (LevelManager.Instance.CurrentStats.ScrubbersOn)
        {
            fanScript.On = true;
            Light1.SetActive(true);
            Light2.SetActive(true);

            if (canHealPlayer)
            {
                healtime += Time.deltaTime;

                if (healtime >= 0.5)
                {
                    var clip = AudioManager.Instance.GetClipInfo();
                    clip.AlterPitch = false;
                    clip.Origin = transform.position;
                    clip.SoundEffect = SoundEffects.AntiRad;
                    clip.Category = AudioClipCategory.MustHear;
                    clip.VolumeAdjust = 1.1f;
                    AudioManager.Instance.PlayClip(clip);

                    // Subtracting 0.5 instead of zeroing keeps the leftover time, so the ticks
                    // stay on a steady half-second rhythm.
                    healtime -= 0.5;
                    Heal();
                }
            }
        }
        else
        {
            fanScript.On = false;
            Light1.SetActive(false);
            Light2.SetActive(false);
        }
    }

    private void Heal()
    {
        // ScrubbersOn is checked again here because the immediate heal on entry runs outside
        // Update's own check.
        if (LevelManager.Instance.CurrentStats.ScrubbersOn && PlayerManager.Instance.RadiationDamage > 0.0f)
        {
            EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 7);
            health.ApplySelfDamage(0.05f);
            Instantiate(HealthEffect, transform.position, Quaternion.identity);
            // Each heal removes 0.2 and is clamped at zero, so 0.15 becomes 0 rather than -0.05.
            PlayerManager.Instance.RadiationDamage -= 0.2f;
            if (PlayerManager.Instance.RadiationDamage < 0.0f)
                PlayerManager.Instance.RadiationDamage = 0.0f;
        }
    }
}
