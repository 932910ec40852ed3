/*
 * Enemy whose firing is held back by its own bombs already on the field. At Awake, landmine types
 * are set to fire off screen and blind. Facing-player types get a 64-slot ammo tracker before the
 * base Start runs, and DoFire skips a shot while a tracked bomb is too close.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyBomberScript : EnemyBaseScript
{

    public bool DropsBombs;

    public EnemyBomberScript()
    {
    }

    public void Awake()
    {
        if (fireType == EnemyFireType.Landmine)
        {
            this.FireOffScreen = true;
            this.FireBlind = true;
        }
    }

    public override void Start()
    {
        if (this.AlwaysFacingPlayer)
        {
            this.MaxTrackerCount = 64;
            this.ammoTracker = new GameObject[MaxTrackerCount];
        }

        base.Start();
    }

    /// <summary>
    /// Returns the squared distance to the closest tracked object, or float.MaxValue when every
    /// slot is empty.
    /// </summary>
    public float NearestBomb()
    {
        var minDistance = float.MaxValue;
        for (int j = 0; j < MaxTrackerCount; j++)
        {
            if (ammoTracker[j] != null)
            {
                var dist = (ammoTracker[j].transform.position - this.gameObject.transform.position).sqrMagnitude;
                if (dist < minDistance)
                {
                    minDistance = dist;
                }
            }
        }
        return minDistance;
    }

    protected override void DoFire()
    {
        if (DropsBombs)
        {
            // 9 is a squared distance, so bombs within 3 units block the drop; a bomb 2.5 units
            // away gives 6.25 and cancels this shot.
            if (NearestBomb() < 9)
            {
                return;
            }
            if (spriteRenderer && spriteRenderer.isVisible)
            {
                var clip = AudioManager.Instance.GetClipInfo();
                clip.AlterPitch = false;
                clip.Origin = transform.position;
                clip.SoundEffect = SoundEffects.DropBomb;
                clip.Category = AudioClipCategory.GunShot;
                AudioManager.Instance.PlayClip(clip);
            }
        }
        base.DoFire();
    }
}
