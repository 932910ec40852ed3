/*
 * Switches a set of bolts on and off at random intervals of 1 to 5 seconds. While the bolts are
 * on, touching them stuns the player for 2 seconds, at most once every 3 seconds.
 */
using System;
using UnityEngine;

public class WallLightningScript : MonoBehaviour
{
    bool playerDamaged = false;
	public GameObject[] Bolts;
	float nextChange = 0f;

	private bool On = true;

	public void Update()
	{
		nextChange -= Time.deltaTime;

		if (nextChange <= 0f) {
			// The very first frame already reaches this point, which turns the bolts off.
			nextChange = UnityEngine.Random.Range (1, 6);
			On = !On;
			int count = Bolts.Length;
			for (int i = 0; i < count; ++i) {
				Bolts[i].SetActive(On);				
			}
		}

	}

    private void Reset()
    {
        playerDamaged = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
		if (On == false)
			return;

        if (other.gameObject.CompareTag("Player"))
        {
            if (!playerDamaged)
            {
                Invoke("Reset", 3.0f);
                var playerHealth = other.gameObject.GetComponent<PlayerHealthScript>();
                playerHealth.Stun(2.0f);
                playerDamaged = true;
            }    
        }
    }
}
