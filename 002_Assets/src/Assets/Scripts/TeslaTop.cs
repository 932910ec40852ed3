/*
 * A spinning tesla turret that zaps up to three players or enemies inside its trigger on a
 * countdown and stuns them. The trigger callbacks keep CurrentEnemies up to date. Update spins the
 * top, counts nextFire down, and blinks decorative dots on random timers. It also colors the
 * lights green, amber or red depending on how close the next shot is. While nextFire is at or
 * below zero, the turret tries to fire every frame. A hit resets the countdown to 16; if no one is
 * in range, it keeps trying until the timer passes -8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeslaTop : MonoBehaviour
{
    
	private Color safeColor = new Color(0.0f, 1.0f, 0.0f, 0.7f);
	private Color warningColor = new Color(1.0f, 0.8f, 0.0f, 0.8f);
    private Color dangerColor = new Color(1.0f, 0.0f, 0.0f, 0.9f);

    private float zRotation = 0.0f;

    public void OnBecameVisible()
    {
        enabled = true;
    }

    public void OnBecameInvisible()
    {
        enabled = false;
    }

    public void Awake()
    {
        // A coin flip picks the spin direction.
        if (UnityEngine.Random.value >= 0.5f)
            spinSpeed *= -1.0f;
    }

    public void Start()
    {
        GreenDotsInfo = new GreenDotInfo[Lights.Count];
        int count = Lights.Count;

        for (int i = 0; i < count; ++i)
        {
            GameObject lightDot = Lights[i];

            var dotInfo = new GreenDotInfo();
            dotInfo.Dot = lightDot;
            dotInfo.render = lightDot.GetComponent<SpriteRenderer>();
            dotInfo.NextChange = Time.time + UnityEngine.Random.Range(0.5f, 4.0f);
            GreenDotsInfo[i] = dotInfo;

            if (UnityEngine.Random.Range(0, 3) == 0)
                dotInfo.active = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag ("Player")) {
			CurrentEnemies.Add (other.gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Enemy") || other.gameObject.CompareTag ("Player")) {
			CurrentEnemies.Remove (other.gameObject);
		}
	}

	/// <summary>
	/// Destroyed objects are not removed from this list; the null check in Update skips them.
	/// </summary>
	private List<GameObject> CurrentEnemies = new List<GameObject> (8);
	private GreenDotInfo[] GreenDotsInfo;
	private float spinSpeed = 3.0f;
	private float nextFire = 5.0f;

    public List<GameObject> Lights;
	public List<SpriteRenderer> LightsSR;

	public GameObject LightningPrefab;
	public SpriteRenderer lines;
	// Update is called once per frame
	public void Update()
	{
		// With a spinSpeed of 3, the top turns 300 degrees per second.
		zRotation = zRotation + spinSpeed * Time.deltaTime * 100.0f;
		transform.rotation = Quaternion.Euler (0, 0, (zRotation - 90.0f));

		nextFire -= Time.deltaTime;

		// This is reached only when no target turned up during the 8 seconds after the timer ran
		// out; resetting to 16 starts a new cycle without firing.
		if (nextFire<-8.0f) {
			nextFire = 16.0f;
		}

		int count = GreenDotsInfo.Length;
		for (int i = 0; i < count; ++i) {
			GreenDotInfo dot = GreenDotsInfo[i];
			// Each dot switches between white and clear every 0.5 to 2 seconds, after a first wait
			// of 0.5 to 4 seconds set in Start.
			if (dot.NextChange <= Time.time) {
				dot.active = !dot.active;
				dot.render.color = dot.active ? Color.white : Color.clear;
				dot.NextChange = Time.time + UnityEngine.Random.Range(0.5f, 2.0f);
			}
		}

        count = LightsSR.Count;

        for (int i = 0; i < count; ++i)
        {
            SpriteRenderer sr = LightsSR[i];
            // Above 3 seconds the lights are green, from 3 down to 0.1 they are amber, and at 0.1
            // or less they are red, which also covers the whole firing window below zero.
            if (nextFire <= 0.1f)
            {
                sr.color = dangerColor;
                lines.color = dangerColor;
            }
            else if (nextFire <= 3.0f)
            {
                sr.color = warningColor;
                lines.color = warningColor;
            }
            else
            {
                sr.color = safeColor;
                lines.color = safeColor;
            }
        }

        if (nextFire <= 0f) {
			int limit = 3; //no more than three enemies can be affected by the tesla
			bool anyCurr = false;


			count = CurrentEnemies.Count;

			// Null entries do not count toward the limit of three.
			for (int i = 0; i < count; ++i) {
				GameObject other = CurrentEnemies [i];
				if (other != null) {
					anyCurr = true;
					limit--;
					GameObject clone = Instantiate (LightningPrefab, transform.position, transform.rotation) as GameObject;
					LightningBulletScript script = clone.GetComponent<LightningBulletScript> ();
					script.turret = this.gameObject;
					script.target = other;
					script.GiveCredit = false;
					LightningEnd end = script.MovingEnd.GetComponent<LightningEnd> ();
					end.StopPhysics ();
				
					var playerHealth = other.GetComponent<PlayerHealthScript> ();
					if (playerHealth != null) {
						playerHealth.Stun (3.0f);
					}
					var enemyHealth = other.GetComponent<EnemyHealthScript> ();
					if (enemyHealth != null) {
						enemyHealth.Stun (5);
					}


					if (limit == 0)
						break;
				}
			}

			// Firing resets the countdown even if fewer than three targets were hit, and the sound
			// plays only when the lines sprite is visible to a camera.
			if (anyCurr == true) {
				nextFire = 16.0f;
                if (lines)
                {
                    if (lines.isVisible)
                    {
                        var clip = AudioManager.Instance.GetClipInfo();
                        clip.AlterPitch = false;
                        clip.Origin = transform.position;
                        clip.SoundEffect = SoundEffects.PlayerFireLightning;
                        clip.Category = AudioClipCategory.Impact;
                        clip.VolumeAdjust = .4f;
                        AudioManager.Instance.PlayClip(clip);
                    }
                }
			}
		}

	}
}
