/*
 * Animates the exit door and sends the player to NextLevel on contact. Each frame Update decides
 * whether the player is near, and UpdateNear or UpdateFar then steps the DoorState one place
 * toward Open or Closed every 0.033 seconds; the sprite follows the state. Entering the trigger
 * while bosses remain is refused with a message. Otherwise entry records stats and shortcut or
 * secret flags, stops the player's body, saves and gives the player the exiting state. OnGUI draws
 * the target level number over a closed door.
 */
using UnityEngine;

public class DoorUnlockedScript : MonoBehaviour
{
	public Sprite Closed;

	public Sprite Open1;

	public Sprite Open2;

	public Sprite Open3;

	public int NextLevel;

	public bool SecretDoor;

	private DoorState state;

	private SpriteRenderer sprRenderer;

	private float nextStateChange;

	/// <summary>
	/// Seconds between animation steps, so three steps from Closed to Open take about 0.1 seconds.
	/// </summary>
	private const float StateLength = 0.033f;

	private GUIStyle guiStyle;

	private int instanceID;

	private Camera mainCamera;

	public void Start()
	{
		mainCamera = Camera.main;
		instanceID = GetInstanceID();
		guiStyle = new GUIStyle();
		guiStyle.fontSize = 40;
		guiStyle.font = PlayerManager.Instance.myFont;
		guiStyle.normal.textColor = new Color(0f, 0f, 0f, 0.1f);
		guiStyle.alignment = TextAnchor.MiddleCenter;
		sprRenderer = GetComponent<SpriteRenderer>();
		// On levels above 10 these levels override the Inspector value; for example level 14 leads
		// to 3. Levels 10 and below keep the Inspector value.
		if (PlayerManager.Instance.CurrentLevel <= 10)
		{
			return;
		}
		switch (PlayerManager.Instance.CurrentLevel)
		{
		case 11:
			NextLevel = 1;
			break;
		case 12:
			NextLevel = 2;
			break;
		case 13:
			NextLevel = 1;
			break;
		case 14:
			NextLevel = 3;
			break;
		case 15:
			NextLevel = 5;
			break;
		case 16:
			NextLevel = 4;
			break;
		case 17:
			NextLevel = 6;
			break;
		case 18:
			NextLevel = 8;
			break;
		case 19:
			NextLevel = 7;
			break;
		}
	}

	public void Update()
	{
		// A secret door's animation stays frozen until the hidden door has been found.
		if (SecretDoor && !PlayerManager.Instance.HiddenDoorFound)
		{
			return;
		}
		bool playerNear = false;
		if (PlayerManager.Instance.PlayerInstance != null)
		{
			// Squared distance, so the door opens within about 4.24 units.
			playerNear = (PlayerManager.Instance.PlayerInstance.transform.position - base.transform.position).sqrMagnitude < 18f;
		}
		// While bosses remain, the door acts as if the player were far and stays closed.
		if (LevelManager.Instance.CurrentStats.BossesRemaining > 0)
		{
			playerNear = false;
		}
		nextStateChange -= Time.deltaTime;
		if (playerNear)
		{
			UpdateNear();
		}
		else
		{
			UpdateFar();
		}
		switch (state)
		{
		case DoorState.Closed:
			sprRenderer.sprite = Closed;
			break;
		case DoorState.Opening1:
			sprRenderer.sprite = Open1;
			break;
		case DoorState.Opening2:
			sprRenderer.sprite = Open2;
			break;
		case DoorState.Open:
			sprRenderer.sprite = Open3;
			break;
		}
	}

	public void UpdateFar()
	{
		if (state == DoorState.Open)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.Door;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clipInfo);
		}
		if (state != DoorState.Closed && nextStateChange <= 0f)
		{
			// Relies on the DoorState values being declared in order from Closed to Open.
			state--;
			nextStateChange = StateLength;
		}
	}

	public void UpdateNear()
	{
		if (state == DoorState.Closed)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.Door;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayClip(clipInfo);
		}
		if (state != DoorState.Open && nextStateChange <= 0f)
		{
			state++;
			nextStateChange = StateLength;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			PlayerManager.Instance.ClearText(instanceID);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.gameObject.CompareTag("Player"))
		{
			return;
		}
		// The message is shown and entry is refused; the player keeps moving normally.
		if (LevelManager.Instance.CurrentStats.BossesRemaining > 0)
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Origin = base.transform.position;
			clipInfo.SoundEffect = SoundEffects.Negative;
			clipInfo.Category = AudioClipCategory.Interaction;
			AudioManager.Instance.PlayUIClip(clipInfo, 1f);
			PlayerManager.Instance.ShowText("The commando is preventing your exit.", base.transform.position, true, instanceID);
			return;
		}
		PlayerManager.Instance.ClearText(instanceID);
		if (PlayerManager.Instance.CurrentLevel == 0 && NextLevel != 999)
		{
			StatsManager.Instance.IncrementStat(StatType.Attempts, 1);
		}
		// Reaching one of these levels marks a shortcut as used.
		if (NextLevel == 4 || NextLevel == 7 || NextLevel == 10)
		{
			LevelManager.Instance.usedShortcut = true;
		}
		if (NextLevel > 10 && NextLevel != 999)
		{
			PlayerManager.Instance.GoingToSecretLevel = true;
		}
		else if (NextLevel < 0)
		{
			// A negative NextLevel means the next level in sequence, resolved here from the
			// current level.
			NextLevel = PlayerManager.Instance.CurrentLevel + 1;
		}
		// The body is stopped and the game saved before the player switches to the exiting state.
		Rigidbody2D body = other.gameObject.GetComponent<Rigidbody2D>();
		if (body)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = 0f;
		}
		PlayerManager.Instance.Save();
		PlayerScript playerScript = other.gameObject.GetComponent<PlayerScript>();
		if (playerScript)
		{
			playerScript.ChangeToLevelState(PlayerLevelState.Exiting, NextLevel);
		}
	}

	public void OnGUI()
	{
		if (state != DoorState.Closed || PlayerManager.Instance.Mode == GameMode.Tutorial)
		{
			return;
		}
		// GUI coordinates count down from the top, hence Screen.height minus the screen y; the 80
		// by 80 box is centred on the door.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(base.transform.position);
		if (NextLevel < 0)
		{
			GUI.Label(new Rect(screenPos.x - 40f, (float)Screen.height - screenPos.y - 40f, 80f, 80f), (PlayerManager.Instance.CurrentLevel + 1).ToString(), guiStyle);
		}
		else
		{
			GUI.Label(new Rect(screenPos.x - 40f, (float)Screen.height - screenPos.y - 40f, 80f, 80f), NextLevel.ToString(), guiStyle);
		}
	}
}
