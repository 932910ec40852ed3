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
			showText = distanceToPlayer < 4.0f;
			
			if(showText)
			{
				showText = PlayerManager.Instance.CanIBeGrabbed(gameObject, distanceToPlayer, "BrokenTransferPad");
			}
		}
		
		if(showText)
		{
			if(unlockedAmount < 100)
			{
				if(pushedKey || pressed)
				{
					unlockedAmount++;
					if(unlockedAmount % 10 == 0)
					{
						AudioClipInfo clip = AudioManager.Instance.GetClipInfo();
						clip.AlterPitch = true;
						clip.Origin = transform.position;
						clip.SoundEffect = SoundEffects.ButtonEnter;
						clip.Category = AudioClipCategory.Interaction;
						AudioManager.Instance.PlayClip(clip);
					}
				}
			}

			progressBar.gameObject.SetActive(unlockedAmount == 0 ? false : showText);
			
			screenPos = Camera.main.WorldToScreenPoint(transform.position);
			progressBarRT.position = screenPos;
			
			UpdateText();
		}

		PlayerManager.Instance.ShowText(display, transform.position, showText, instanceID, false);

		if(unlockedAmount >= 100)
		{
			PlayerManager.Instance.ClearGrabbed();
            PlayerManager.Instance.ClearText(instanceID);
			AudioClipInfo clip = AudioManager.Instance.GetClipInfo();
			clip.AlterPitch = false;
			clip.Origin = transform.position;
			clip.SoundEffect = SoundEffects.UnlockDoorSound;
			clip.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clip);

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
