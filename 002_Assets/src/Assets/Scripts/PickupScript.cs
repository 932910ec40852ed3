/*
 * Turns a pickup into its reward for the player. Most types are collected on touch through the
 * trigger. An ammo type is taken only by pressing Interact while the player is near and
 * PlayerManager allows the grab, with a prompt shown each frame until then. Collect plays the
 * sound and effect, sends the tutorial event, applies Give's reward, floats its text as a tag,
 * then destroys the object. The script disables itself while off screen, so the prompt and the
 * Interact check run only while the pickup is visible.
 */
using UnityEngine;

// The chests and drops: ammo, universal units, anti-radiation, a life, an ammo type (taken by choice: it swaps), fire strength
public class PickupScript : MonoBehaviour
{
	public PickupType Type;

	public FireType FireType;

	public GameObject CollectEffect;

	/// <summary>
	/// Guards Collect so the reward is given only once, even if the trigger and Interact both fire
	/// before Destroy takes effect at the end of the frame.
	/// </summary>
	private bool collected;

	private bool showText;

	private float distanceToPlayer;

	private int instanceID;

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
		// With the larger pickup distance, the touch trigger widens to radius 2.
		if (PlayerManager.Instance.largerItemPickupDistance)
		{
			GetComponent<CircleCollider2D>().radius = 2f;
		}
	}

	public void Update()
	{
		// These are squared distances: 9 is 3 units, and 18 is about 4.24 units, so the prompt
		// reaches farther.
		float grabDistanceSqr = 9f;
		if (PlayerManager.Instance.largerItemPickupDistance)
		{
			grabDistanceSqr = 18f;
		}
		if (PlayerManager.Instance.PlayerInstance != null)
		{
			distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - base.transform.position).sqrMagnitude;
			showText = distanceToPlayer < grabDistanceSqr;
			if (showText)
			{
				showText = PlayerManager.Instance.CanIBeGrabbed(base.gameObject, distanceToPlayer, "pickup");
			}
		}
		// Called every frame with the show flag, so the prompt hides once the player walks out of
		// range.
		PlayerManager.Instance.ShowText(GetLabel(), base.transform.position, showText, instanceID);
		if (showText && Type == PickupType.AmmoType && InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact))
		{
			Collect();
		}
	}

	public void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player") && Type != PickupType.AmmoType)
		{
			Collect();
		}
	}

	private void Collect()
	{
		if (!collected)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.PickupSound;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clipInfo);
			Object.Instantiate(CollectEffect, base.transform.position, Quaternion.identity);
			// 2 is TutorialEventType.PickupItem, sent as a plain int.
			EventManager.Instance.FireEvent(GameEvent.TutorialEvent, 2);
			TagManager.Instance().AddTag(base.transform.position, Give());
			PlayerManager.Instance.PopAmmoUI();
			PlayerManager.Instance.ClearGrabbed();
			// Update won't run again after the destroy, so the prompt this id showed is cleared
			// here.
			PlayerManager.Instance.ClearText(instanceID);
			collected = true;
		}
		Object.Destroy(base.gameObject);
	}

	private string GetLabel()
	{
		switch (Type)
		{
		case PickupType.Ammo:
			return Strings.Ammo;
		case PickupType.Bomb:
			return Strings.Bomb;
		case PickupType.Health:
			return Strings.Health;
		case PickupType.AmmoType:
			return PlayerManager.Instance.persistent.inputType == InputType.Controller ? Strings.AmmoTypeButtonPickup : Strings.AmmoTypeKeyPickup;
		case PickupType.AmmoStrength:
			return Strings.AmmoStrength;
		default:
			return "Extra life";
		}
	}

	// gives what it holds; the tag to show
	private string Give()
	{
		PlayerManager pm = PlayerManager.Instance;
		switch (Type)
		{
		case PickupType.Ammo:
			if (pm.CanHaveTwoFireTypes)
			{
				pm.AddtoBothAmmoCount(pm.BulletDropCount);
			}
			else
			{
				pm.AddtoCurrentAmmoCount(pm.BulletDropCount);
			}
			return string.Format(Strings.AmmoPickup, pm.BulletDropCount);
		case PickupType.Bomb:
			// A full bomb stock gains nothing, yet the pickup is still used up and still reports
			// BombAdded.
			if (pm.BombCount < pm.MaxBombCount)
			{
				pm.BombCount++;
			}
			if (!pm.persistent.ShownBombInfo)
			{
				pm.persistent.ShownBombInfo = true;
				EventManager.Instance.FireEvent(GameEvent.NewAmmo, (int)FireType.PlayerExplosion);
			}
			return Strings.BombAdded;
		case PickupType.Health:
		{
			// Formatted before the reset so the tag shows the radiation removed; for example, 2.36
			// shows as 2.4.
			string tagText = string.Format(Strings.HealthAdded, pm.RadiationDamage.ToString("F1"));
			pm.RadiationDamage = 0f;
			pm.Health = pm.MaxHealth;
			return tagText;
		}
		case PickupType.AmmoType:
			// the first type taken adds the second slot; after that a type replaces the current one
			if (!pm.CanHaveTwoFireTypes)
			{
				pm.CanHaveTwoFireTypes = true;
				pm.AddtoSecondaryAmmoCount(pm.BulletDropCount);
				pm.IsOnSecondType = true;
			}
			pm.SetCurrentFireType(FireType);
			EventManager.Instance.FireEvent(GameEvent.NewAmmo, (int)FireType);
			return string.Format(Strings.AmmoTypePickup, pm.AmmoTitles[(int)FireType]);
		case PickupType.AmmoStrength:
			// Raises the fire class one step each time; no upper bound is applied here.
			pm.SetCurrentFireClass(pm.GetCurrentFireClass() + 1);
			return Strings.AmmoStrength;
		default:
			// For Life, the tag reuses the label "Extra life".
			pm.Lives++;
			return GetLabel();
		}
	}
}
