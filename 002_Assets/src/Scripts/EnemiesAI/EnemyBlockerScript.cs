/*
 * Enemy that spins steadily about its z axis and deals ramming damage when the player's body
 * touches it; contact through a collider whose name starts with "shield" does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyBlockerScript : EnemyBaseScript
{
    float rot_z;
    float spinSpeed = 300;

    public EnemyBlockerScript()
    {
    }
    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Player") &&
            !other.collider.name.CustomStartsWith("shield"))
        {
            var playerHealth = other.gameObject.GetComponent<PlayerHealthScript>();
            playerHealth.ApplyDamage(RamDamage, EnemyFireType.Ramming, this.healthScript);
        }
    }

    public override void Update()
    {
        // The target angle moves 300 degrees per second, so at 60 frames per second it drops by 5
        // each frame.
        rot_z -= spinSpeed * Time.deltaTime;
        float vel = 0;
        var quat = transform.localRotation;
        var eu = quat.eulerAngles;
        var newAngle = Mathf.SmoothDampAngle(eu.z, rot_z, ref vel, RotationSpeed * Time.deltaTime * 100);
        transform.localRotation = Quaternion.Euler(eu.x, eu.y, newAngle);
    }
}
