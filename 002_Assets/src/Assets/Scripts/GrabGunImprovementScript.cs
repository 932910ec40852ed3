/*
 * A pickup that raises the player's fire rate once when the player touches it. While on screen,
 * Update shows the fire-rate prompt when the player is close and PlayerManager lets this object be
 * the one grabbed. On contact the trigger plays the pickup feedback, applies the upgrade, clears
 * the prompt and destroys the object.
 */
using UnityEngine;

public class GrabGunImprovementScript : MonoBehaviour
{
	public GameObject CollectEffect;

	public Font myFont;

	private bool improved;

	private bool showText;

	private float distanceToPlayer;

	private int instanceID;

	/// <summary>
	/// Because the component is enabled only while visible, Update and its prompt check run only
	/// when the pickup is on screen.
	/// </summary>
	public void OnBecameVisible()
	{
		base.enabled = true;
	}

	public void OnBecameInvisible()
	{
		base.enabled = false;
	}

	public void Start()
	{
		instanceID = GetInstanceID();
		// With the larger pickup perk the trigger radius becomes 2, and the prompt range widens
		// from 3 to about 4.24 units (squared 9 to 18).
		if (PlayerManager.Instance.largerItemPickupDistance)
		{
			GetComponent<CircleCollider2D>().radius = 2f;
		}
	}

	public void Update()
	{
		float showTextDistanceSqr = 9f;
		if (PlayerManager.Instance.largerItemPickupDistance)
		{
			showTextDistanceSqr = 18f;
		}
		if (PlayerManager.Instance.PlayerInstance != null)
		{
			distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - base.transform.position).sqrMagnitude;
			showText = distanceToPlayer < showTextDistanceSqr;
			if (showText)
			{
				showText = PlayerManager.Instance.CanIBeGrabbed(base.gameObject, distanceToPlayer, "gunimprovement");
			}
		}
		PlayerManager.Instance.ShowText(Strings.FireRate, base.transform.position, showText, instanceID);
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.gameObject.CompareTag("Player"))
		{
			return;
		}
		// The flag stops the upgrade from being applied twice if another trigger event arrives
		// before the object is destroyed.
		if (!improved)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.PickupSound;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clipInfo);
			Object.Instantiate(CollectEffect, base.transform.position, Quaternion.identity);
			EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 2);
			TagManager.Instance().AddTag(base.transform.position, Strings.RateAdded);
			PlayerManager.Instance.IncFireRate();
			PlayerManager.Instance.PopAmmoUI();
			PlayerManager.Instance.ClearGrabbed();
			PlayerManager.Instance.ClearText(instanceID);
			improved = true;
		}
		Object.Destroy(base.gameObject);
	}
}
