/*
 * Lets the player repair a broken pad by holding interact while close, filling a progress bar one
 * step per frame up to 100. On completion it plays a sound, spawns an upgraded pad and removes
 * three parts if at least three are held, otherwise spawns a normal pad and removes one, then
 * deactivates itself. The prompt text and grab ownership go through PlayerManager, keyed by this
 * object's instance ID.
 */
using UnityEngine;

public class BrokenTransferPadScript : MonoBehaviour
{
	public GameObject TransferPadOn;
	public GameObject SuperTransferPadOn;
	public ColoredProgressBar progressBar;
	public RectTransform progressBarRT;

	private float distanceToPlayer;
	private bool showText;
	private int unlockedAmount;
	private Vector3 screenPos;
	private string display;
    private int instanceID;
    private Camera mainCamera;

	private void UpdateText()
	{
		// Prompt wording follows the current input type, keyboard or controller.
		display = Strings.DoorKeyRepair;

		if(PlayerManager.Instance.persistent.inputType == InputType.Controller)
		{
			display = Strings.DoorButtonRepair;
		}

		progressBar.setProgress(unlockedAmount);
	}

    public void Start()
    {
	    mainCamera = Camera.main;
        instanceID = GetInstanceID();
        PlayerManager.Instance.ReshufflePowerups = true;
		UpdateText();
    }

	public void Update()
	{
		bool pressed = InputManager.Current.IsButtonHeld(InputManager.ButtonType.Interact);
		bool releasedKey = InputManager.Current.IsButtonUp(InputManager.ButtonType.Interact);
		bool pushedKey = InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact);

		if(PlayerManager.Instance.PlayerInstance != null)
		{
			distanceToPlayer = (PlayerManager.Instance.PlayerInstance.transform.position - transform.position).sqrMagnitude;
			// A squared distance under 4 means within 2 units; when there is no player instance,
			// showText keeps last frame's value.
			showText = distanceToPlayer < 4.0f;
			
			if(showText)
			{
				// PlayerManager decides which nearby object gets the interaction, so only one
				// prompt wins.
				showText = PlayerManager.Instance.CanIBeGrabbed(gameObject, distanceToPlayer, "BrokenTransferPad");
			}
		}
		
		if(showText)
		{
			if(unlockedAmount < 100)
			{
				if(pushedKey || pressed)
				{
					// One step per frame while held, so a full repair takes 100 frames, with a
					// sound every 10th step.
					unlockedAmount++;
					if(unlockedAmount % 10 == 0)
					{
						AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
						clipInfo.AlterPitch = true;
						clipInfo.Origin = transform.position;
						clipInfo.SoundEffect = SoundEffects.ButtonEnter;
						clipInfo.Category = AudioClipCategory.Interaction;
						AudioManager.Instance.PlayClip(clipInfo);
					}
				}
			}

			// The bar stays hidden until the first step is made.
			progressBar.gameObject.SetActive(unlockedAmount == 0 ? false : showText);
			
			screenPos = Camera.main.WorldToScreenPoint(transform.position);
			progressBarRT.position = screenPos;
			
			UpdateText();
		}

		PlayerManager.Instance.ShowText(display, transform.position, showText, instanceID, false);

		// Runs once, since the object deactivates itself at the end of this block.
		if(unlockedAmount >= 100)
		{
			PlayerManager.Instance.ClearGrabbed();
            PlayerManager.Instance.ClearText(instanceID);
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = transform.position;
			clipInfo.SoundEffect = SoundEffects.UnlockDoorSound;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clipInfo);

			if(PlayerManager.Instance.TransferPadPartCount >= 3)
			{
				Instantiate(SuperTransferPadOn, gameObject.transform.position, Quaternion.identity);
				PlayerManager.Instance.TransferPadPartCount-= 3;
				TagManager.Instance().AddTag(transform.position, Strings.PowerPadUpgrade);
			}
			else
			{
				Instantiate(TransferPadOn, gameObject.transform.position, Quaternion.identity);
				PlayerManager.Instance.TransferPadPartCount--;
				TagManager.Instance().AddTag(transform.position, Strings.PowerPadRepair);
			}

			gameObject.SetActive(false);
		}
	}
}
