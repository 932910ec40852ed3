/*
 * Makes a ring sprite on an enemy a radiation hazard. Entering it hurts the player and adds to a
 * radiation tally, and staying inside keeps adding to it. Each frame the ring cycles its hue and
 * cancels its parent's rotation and scale. Start reads the damage and scale values from the
 * parent's EnemyBaseScript, so the ring must be an enemy's child.
 */
using UnityEngine;


public class RadiationRingScript : MonoBehaviour
{
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        baseScript = EnemyBaseScript.GetBaseScript(this.gameObject.transform.parent.gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!PlayerManager.Instance.ImmuneToRadiation)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                if (PlayerManager.Instance.Mode != GameMode.Arena)
                {
                    XBoxManager.Instance.Vibrate(VibrationStrength.Small);

                    var playerHealth = other.gameObject.GetComponent<PlayerHealthScript>();
                    playerHealth.ApplyDamage(baseScript.RamDamage, EnemyFireType.Radiation, null);
                    PlayerManager.Instance.RadiationDamage++;

                    var clip = AudioManager.Instance.GetClipInfo();
                    clip.AlterPitch = true;
                    clip.Origin = transform.position;
                    clip.SoundEffect = SoundEffects.EnterRadiationRing;
                    clip.Category = AudioClipCategory.Interaction;
                    AudioManager.Instance.PlayClip(clip);
                }
            }
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (!PlayerManager.Instance.ImmuneToRadiation)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                if (PlayerManager.Instance.Mode != GameMode.Arena)
                {
                    // At 0.8 per second, 2.5 seconds inside adds 2 on top of the 1 added on
                    // entering.
                    PlayerManager.Instance.RadiationDamage += 0.8f * Time.deltaTime;
                }
            }
        }
    }

    void LateUpdate()
    {
        // At 0.001 per frame, the hue wraps back to 0 every 1000 frames.
        hue += 0.001f;
        if (hue >= 1.0f)
            hue = 0.0f;
        sr.color = Color.HSVToRGB(hue, 1.0f, 1.0f);
        // Resetting the rotation every frame keeps the ring upright however the parent turns.
        base.transform.rotation = Quaternion.identity;

        // Inverting the base scale cancels it: an XScale of 2 gives a local x scale of 0.5.
        float xs = 1.0f / baseScript.XScale;
        float ys = 1.0f / baseScript.YScale;

        transform.localScale = new Vector3(xs, ys, 1.0f);
    }

    EnemyBaseScript baseScript;
    SpriteRenderer sr;
    float hue = 0;
}
