/*
 * Part pickup that shows a grab prompt near the player and, on touch, adds one to the transfer pad
 * part count. Update runs only while the part is visible, and PlayerManager decides which nearby
 * item gets the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectPartScript : MonoBehaviour
{
	public	GameObject	CollectEffect;

	public Font			myFont;
	private bool 		collected = false; 
	private float 		distanceToPlayer;
	private bool 		showText;
	int 				instanceID;

	/// <summary>
	/// Disabling the script off screen stops Update, so prompt checks run only for visible parts.
	/// </summary>
	public void OnBecameVisible() { enabled = true; }
	public void OnBecameInvisible() { enabled = false; }

	void Start()
	{
		instanceID = GetInstanceID ();
		if (PlayerManager.Instance.largerItemPickupDistance) {
			// Uses a bigger trigger radius when the larger pickup distance is on.
			GetComponent<CircleCollider2D> ().radius = 2.0f;
		}
		var info = AudioManager.Instance.GetClipInfo ();
		info.AlterPitch = false;
		info.Origin = this.transform.position;
		info.SoundEffect = SoundEffects.ItemDrop;
		info.Category = AudioClipCategory.MustHear;
		AudioManager.Instance.PlayClip (info);
	}

	public void Update()
	{
		PlayerManager.Instance.ShowText (Strings.Part, transform.position, showText, instanceID, false);
		// Thresholds compare squared distance: 9 means 3 units and 18 about 4.24 units.
		float dist = 9;
		if (PlayerManager.Instance.largerItemPickupDistance) {
			dist = 18;
		}
		if (PlayerManager.Instance.PlayerInstance != null)
		{
			distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - transform.position).sqrMagnitude;
			showText = distanceToPlayer < dist;
			if (showText) 
			{
				// PlayerManager decides whether this item, among those in range, gets the prompt.
				showText = PlayerManager.Instance.CanIBeGrabbed(this.gameObject, distanceToPlayer, "part");
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag ("Player"))
		{
			// The collected flag keeps the count and effects to one time, even if the trigger
			// fires again.
			if (!collected)
			{

				Instantiate(CollectEffect, transform.position, Quaternion.identity);
				TagManager.Instance ().AddTag (transform.position, Strings.PartCollect);

				PlayerManager.Instance.TransferPadPartCount++;

				var info = AudioManager.Instance.GetClipInfo ();
				info.AlterPitch = false;
				info.Origin = this.transform.position;
				info.SoundEffect = SoundEffects.PickupSound;
				info.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayClip (info);

				collected = true;

				PlayerManager.Instance.ClearGrabbed ();
				PlayerManager.Instance.ClearText (instanceID);
			}
			// Deactivated on every player touch.
			this.gameObject.SetActive (false);
		}
	}
}
