/*
 * Runs a hold-to-unlock switch: while the player is in range and holds Interact, progress climbs
 * one step every 0.03 seconds up to 100, shown in a bar pinned over the switch. At 100 it unlocks
 * the level door in PlayerManager, counts the station, plays the unlock sound, spawns
 * UnlockedSwitchPrefab in its place and deactivates itself. The prompt is refreshed first each
 * frame, so it uses showText from the previous frame.
 */
using UnityEngine;

public class DoorSwitchScript : MonoBehaviour
{
	public GameObject UnlockedSwitchPrefab;

	private float distanceToPlayer;

	private bool showText;

	private int unlockedAmount;

	private int instanceID;

	public ColoredProgressBar progressBar;

	public RectTransform progressBarRT;

	private Vector3 screenPos;

	private Camera mainCamera;

	private float hackTime;

	private void UpdateText()
	{
		string text = Strings.DoorKeyUnlock;
		if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
		{
			text = Strings.DoorButtonUnlock;
		}
		PlayerManager.Instance.ShowText(text, base.transform.position, showText, instanceID);
		progressBar.setProgress(unlockedAmount);
	}

	public void Start()
	{
		mainCamera = Camera.main;
		instanceID = GetInstanceID();
		UpdateText();
	}

	public void Update()
	{
		UpdateText();
		bool held = InputManager.Current.IsButtonHeld(InputManager.ButtonType.Interact);
		bool released = InputManager.Current.IsButtonUp(InputManager.ButtonType.Interact);
		bool pressed = InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact);
		// hackTime starts at 0, so the first held frame adds a step at once; a full unlock takes
		// roughly 100 × 0.03 = 3 seconds of holding.
		if (showText && unlockedAmount < 100 && (pressed || held))
		{
			hackTime -= Time.deltaTime;
			if (hackTime <= 0f)
			{
				hackTime = 0.03f;
				unlockedAmount++;
			}
			if (unlockedAmount % 12 == 0)
			{
				AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
				clipInfo.AlterPitch = true;
				clipInfo.Origin = base.transform.position;
				clipInfo.SoundEffect = SoundEffects.ButtonEnter;
				clipInfo.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayClip(clipInfo);
			}
			if (unlockedAmount >= 100)
			{
				PlayerManager.Instance.ClearGrabbed();
				PlayerManager.Instance.ClearText(instanceID);
				TagManager.Instance().AddTag(base.transform.position, Strings.DoorUnlocked);
				PlayerManager.Instance.DestructStationsActivated++;
				AudioClipInfo clipInfo2 = AudioManager.Instance.GetClipInfo();
				clipInfo2.AlterPitch = false;
				clipInfo2.Origin = base.transform.position;
				clipInfo2.SoundEffect = SoundEffects.UnlockDoorSound;
				clipInfo2.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayClip(clipInfo2);
				PlayerManager.Instance.CurrentDoorLocked = false;
				UnityEngine.Object.Instantiate(UnlockedSwitchPrefab, base.transform.position, Quaternion.identity);
				base.gameObject.SetActive(false);
			}
		}
		if (PlayerManager.Instance.PlayerInstance != null)
		{
			distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - base.transform.position).sqrMagnitude;
			// Squared distance, so the prompt appears within 2 units.
			showText = distanceToPlayer < 4f;
			// The grab check is skipped while Interact is pressed or held, so an unlock in
			// progress keeps its prompt.
			if (showText && !pressed && !held && unlockedAmount < 100)
			{
				showText = PlayerManager.Instance.CanIBeGrabbed(base.gameObject, distanceToPlayer, "doorswitch");
			}
		}
		// The bar stays hidden until progress has begun, and whenever the player is out of range.
		progressBar.gameObject.SetActive(unlockedAmount != 0 && showText);
		screenPos = Camera.main.WorldToScreenPoint(base.transform.position);
		progressBarRT.position = screenPos;
	}
}
