/*
 * Ram drone that raises the alarm when it sees the player. While it can see the player, it boosts
 * a shared camera bloom according to how close it is. On the first frame of each sighting it
 * raises the enemy line-of-sight multiplier by 10, increments NoHealing, shows its alert child and
 * plays a sound. Losing sight or being destroyed reverses those shared counters once, guarded by
 * sightWasSet, so the global values stay balanced across drones.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyDroneScript : EnemyRamScript
{
    public GameObject AlertChild;
    CameraFilterPack_Blur_Bloom bloom;
    bool sightWasSet;
    const int SightChange = 10;

    public EnemyDroneScript()
    {
    }

    public override void Start()
    {
        base.Start();
        bloom = GameObject.Find("Main Camera").GetComponent<CameraFilterPack_Blur_Bloom>();
        AlertChild.SetActive(false);
    }

    public override void Update()
    {
        base.Update();

        if (moveManager.CanSeePlayer())
        {
            var distance = moveManager.movement.DistanceToPlayer();
            float effect = 0;
            if (distance <= 100)
            {
                // Closer means stronger: 30 units gives 7, 0 gives 10, and anything beyond 100
                // leaves 0.
                effect = 10 - (distance / 10);
            }
            // ChangeAmount is static and only raised here, so with several drones the closest one
            // sets the level.
            if (effect > CameraFilterPack_Blur_Bloom.ChangeAmount)
            {
                CameraFilterPack_Blur_Bloom.ChangeAmount = effect;
            }

            if (spriteRenderer && spriteRenderer.isVisible)
            {
                bloom.enabled = true;
            }
            if (!sightWasSet)
            {
                sightWasSet = true;
                PlayerManager.Instance.EnemyLineOfSightMultiplier += SightChange;
                PlayerManager.Instance.NoHealing++;
                AlertChild.SetActive(true);
                var clip = AudioManager.Instance.GetClipInfo();
                clip.AlterPitch = true;
                clip.Origin = transform.position;
                clip.SoundEffect = SoundEffects.DroneFoundPlayer;
                clip.Category = AudioClipCategory.Interaction;
                clip.VolumeAdjust = 1.6f;
                AudioManager.Instance.PlayClip(clip);
            }
        }
        else
        {
            if (sightWasSet)
            {
                sightWasSet = false;
                PlayerManager.Instance.EnemyLineOfSightMultiplier -= SightChange;
                PlayerManager.Instance.NoHealing--;
                AlertChild.SetActive(false);
            }
            // The fade is per frame, not per second: from 10 it takes about 100 frames to reach
            // zero and switch the bloom off.
            if (CameraFilterPack_Blur_Bloom.ChangeAmount > 0)
            {
                CameraFilterPack_Blur_Bloom.ChangeAmount -= 0.1f;
            }
            else
            {
                CameraFilterPack_Blur_Bloom.ChangeAmount = 0;
                bloom.enabled = false;
            }
        }
    }

    public override void Destroyed()
    {
        bloom.enabled = false;
        if (sightWasSet)
        {
            sightWasSet = false;
            PlayerManager.Instance.EnemyLineOfSightMultiplier -= SightChange;
            PlayerManager.Instance.NoHealing--;
        }
    }
}
