/*
 * Drives the gameplay camera. Each frame it waits until a player instance exists, then opens
 * pending screens, follows the player with an optional random shake, plays occasional ambience in
 * dark levels and applies queued bonus events. The event handlers subscribed in Start and removed
 * in OnDestroy only record data: the newest ammo event and a queue of bonuses. Update applies that
 * data later, one bonus per frame. ShockWave uses eight shockwave filters in turn, and
 * UpdateScreens switches each off after 0.42 seconds. OnGUI rebuilds the HUD info text from a
 * twelve-entry ring buffer whenever its count grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CameraScript : CameraFadeBehavior {

	public GameObject PauseScreen;
	public GameObject ViewScreen;
	public GameObject ViewUpgradeScreen;
	public GameObject HUD;
	public GameObject ammoInfoScreen;
	public Image[] PickupImagesArray = new Image[10];
	public GameObject ShipUpgradeScreen;
	public TextPanelScript textPanel;
	public RectTransform LevelHud;
	public Text LevelNumberText;
	public Text LevelNameText;
	public Text XboxErrorText;
	public GameObject clock;
	public HUDScript HudScript;
	public GameObject SplatterImage;
	public GameObject MiniBossImage;
	public Sprite MiniBossA;
	public Sprite MiniBossB;
	public Sprite MiniBossC;

	/// <summary>
	/// Cached from PlayerManager.Instance.PlayerInstance on the first Update that finds it; while
	/// it is null, Update does nothing after base.Update.
	/// </summary>
	private Transform player;
	private PlayerScript playerScript;
	private CameraFilterPack_FX_Glitch1 glitch;
	private CameraFilterPack_Distortion_ShockWave shockwave;
	private CameraFilterPack_Distortion_ShockWave1 shockwave1;
	private CameraFilterPack_Distortion_ShockWave2 shockwave2;
	private CameraFilterPack_Distortion_ShockWave3 shockwave3;
	private CameraFilterPack_Distortion_ShockWave4 shockwave4;
	private CameraFilterPack_Distortion_ShockWave5 shockwave5;
	private CameraFilterPack_Distortion_ShockWave6 shockwave6;
	private CameraFilterPack_Distortion_ShockWave7 shockwave7;
	/// <summary>
	/// Time.time at which the matching shockwave filter was enabled. A value of -1, set in Awake
	/// and after expiry, marks the slot idle, and UpdateScreens checks only values above zero.
	/// </summary>
	private float shockEnabledTime;
	private float shockEnabledTime1;
	private float shockEnabledTime2;
	private float shockEnabledTime3;
	private float shockEnabledTime4;
	private float shockEnabledTime5;
	private float shockEnabledTime6;
	private float shockEnabledTime7;
	/// <summary>
	/// Set by Instance_NewAmmoChanged and cleared by Update, so the ammo screen opens on the next
	/// frame. It uses ammoEventArgs, which holds only the latest event if several arrive before
	/// then.
	/// </summary>
	private bool showAmmoUI;
	private AmmoEventArgs ammoEventArgs;
	private GUIStyle localGuiStyle;
	private int wave;
	/// <summary>
	/// Time at which the level banner starts sliding out. It stays negative until Show_Hud first
	/// shows the banner, which keeps the banner from being shown a second time for this camera.
	/// </summary>
	private double enterTime = -1;
	/// <summary>
	/// First-in, first-out queue of bonuses from BonusChanged events; CreateBonusChanged consumes
	/// one entry per frame.
	/// </summary>
	private List<LevelBonus> bonusToGive = new List<LevelBonus>(2);
	/// <summary>
	/// Chooses which of ViewScreen and ViewUpgradeScreen the View button shows; a strafe press
	/// while View is held toggles it.
	/// </summary>
	private bool OnPowerUpView = true;

	/// <summary>
	/// InfoTextCount value last rendered into the info text. Starting at -1 makes the first OnGUI
	/// build the text whenever the count is zero or more.
	/// </summary>
	private int lastTextCount = -1;


	void UpdateCamera()
	{
		// While shaking, each axis gets an independent offset in [-0.15, 0.15] every frame and
		// DecShake is called. The glitch filter turns on only if GlitchScreen was requested for
		// this shake.
		if (PlayerManager.Instance.ShouldShake())
		{
			if( PlayerManager.Instance.GlitchScreen )
			{
				glitch.enabled = true;
			}
			PlayerManager.Instance.ScreenShakeX = UnityEngine.Random.Range(-.15f,.15f);
			PlayerManager.Instance.ScreenShakeY = UnityEngine.Random.Range(-.15f,.15f);
			PlayerManager.Instance.DecShake();
		}
		else
		{
			// When the shake ends, the offsets are zeroed and GlitchScreen is cleared, so a later
			// shake does not glitch unless it is requested again.
			PlayerManager.Instance.ScreenShakeX = 0;
			PlayerManager.Instance.ScreenShakeY = 0;
			PlayerManager.Instance.GlitchScreen = false;
			glitch.enabled = false;
		}
		// Only x and y follow the player plus the shake offset; z keeps the camera's depth.
		Vector3 vect = transform.position;
		vect.x = player.position.x + PlayerManager.Instance.ScreenShakeX;
		vect.y = player.position.y + PlayerManager.Instance.ScreenShakeY;
		transform.position=vect;
	}

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	public override void Update()
	{
		base.Update ();
		// During map generation or before the player spawns, Update returns here, so no screens,
		// shake, ambience or bonus handling run.
		if (player == null){
			if (!GameSettings.GeneratingMap) {
				GameObject g = PlayerManager.Instance.PlayerInstance;
				if (g == null)
					return;
				player = g.transform;
				playerScript = g.GetComponent<PlayerScript>();
				// On first finding the player, the camera snaps to it without shake.
				Vector3 vect = transform.position;
				vect.x = player.position.x;
				vect.y = player.position.y;
				transform.position = vect;
			} else {
				return;
			}
		}
		if (showAmmoUI)
		{
			PlayerManager.Instance.HideTags = true;
			showAmmoUI = false;
			ammoInfoScreen.GetComponent<NewAmmoScript>().Initialize(ammoEventArgs);
			ammoInfoScreen.SetActive(true);
		}
		// Per-frame order: screens and shockwave expiry, camera follow, ambience, at most one
		// queued bonus, then achievements.
		UpdateScreens ();
		UpdateCamera();
		AmbientSounds();
		CreateBonusChanged ();
		PlayerManager.Instance.UpdateAchievements ();
	}

	public void ClearPowerupImages()
	{
		// Every slot loses its sprite and becomes fully transparent.
		for (int index = 0; index < PickupImagesArray.Length; index++)
		{
			Image pickupImage = PickupImagesArray[index];
			pickupImage.sprite = null;
			pickupImage.color = new Color(0,0,0,0);
		}
	}

	public void UpdatePowerupImages()
	{
		// Fills the slots newest first, so the last entry of CurrentBonuses2 goes in slot 0. With
		// 12 bonuses and 10 slots, bonuses 11 down to 2 are shown and 0 and 1 are skipped. With 3
		// bonuses only slots 0 to 2 are written, and the other slots keep what they held.
		int index = 0;
		int max = PlayerManager.Instance.CurrentBonuses2.Count;

		for (int i = max - 1; i >= 0; i-- ) {
			if (index < PickupImagesArray.Length)
			{
				// The sprite is loaded from Resources under Pickups/, named by the bonus's
				// ToString. Resources.Load returns null if no such sprite exists.
				string name = "Pickups/" + PlayerManager.Instance.CurrentBonuses2[i].ToString();
				PickupImagesArray[index].sprite = Resources.Load<Sprite>(name);
				PickupImagesArray[index].color = Color.white;
				index++;
			}
		}
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	public override void Awake()
	{
		// Pause is enabled on the base class only for levels above 0.
		if( PlayerManager.Instance.CurrentLevel > 0 )
		{
			usePause = true;
		}
		LevelManager.Instance.FadeBehavior = GetComponent<CameraFadeBehavior> ();

		if (clock)
		{
			clock.SetActive(PlayerManager.Instance.persistent.ShowClock);
		}
		// Marks every shockwave slot idle before any ShockWave call.
		shockEnabledTime = -1;
		shockEnabledTime1 = -1;
		shockEnabledTime2 = -1;
		shockEnabledTime3 = -1;
		shockEnabledTime4 = -1;
		shockEnabledTime5 = -1;
		shockEnabledTime6 = -1;
		shockEnabledTime7 = -1;
		base.Awake();
		if (LevelNumberText)
		{
			LevelNumberText.text = Strings.Level + PlayerManager.Instance.CurrentLevel.ToString();
			LevelNumberText.color = PlayerManager.Instance.PrimaryFontColor;
		}
		if (LevelNameText)
		{
			// Levels 1 to 10 get a fixed name. Any other level number leaves the existing text but
			// still recolours it.
			switch(PlayerManager.Instance.CurrentLevel)
			{
				case 1:
					LevelNameText.text = Strings.Level1;
					break;
				case 2:
					LevelNameText.text = Strings.Level2;
					break;
				case 3:
					LevelNameText.text = Strings.Level3;
					break;
				case 4:
					LevelNameText.text = Strings.Level4;
					break;
				case 5:
					LevelNameText.text = Strings.Level5;
					break;
				case 6:
					LevelNameText.text = Strings.Level6;
					break;
				case 7:
					LevelNameText.text = Strings.Level7;
					break;
				case 8:
					LevelNameText.text = Strings.Level8;
					break;
				case 9:
					LevelNameText.text = Strings.Level9;
					break;
				case 10:
					LevelNameText.text = Strings.Level10;
					break;
				
			}
			LevelNameText.color = PlayerManager.Instance.AccentFontColor;
		}
	}

	public void OnDestroy()
	{
		// Removes the handlers added in Start so the event manager no longer calls this destroyed
		// camera.
		EventManager.Instance.NewAmmoChanged -= Instance_NewAmmoChanged;
		EventManager.Instance.BonusChanged -= Instance_BonusChanged;
	}

	/// <summary>
	/// As your script enables, this begins the processing for everything to work properly.
	/// </summary>
	public override void Start()
	{
		CheckUser = false;
		localGuiStyle = new GUIStyle();
		localGuiStyle.fontSize = PlayerManager.Instance.FontSize;
		localGuiStyle.font = PlayerManager.Instance.myFont;
		localGuiStyle.normal.textColor = PlayerManager.Instance.PrimaryFontColor;
		localGuiStyle.alignment = TextAnchor.MiddleCenter;
		base.Start();
		// The handlers only queue data; Update consumes it.
		EventManager.Instance.BonusChanged += Instance_BonusChanged;
		EventManager.Instance.NewAmmoChanged += Instance_NewAmmoChanged;
		// The filters are looked up only here. UpdateCamera, ShockWave and UpdateScreens
		// dereference them, so each filter component must be on this object.
		glitch=GetComponent<CameraFilterPack_FX_Glitch1>();
		shockwave=GetComponent<CameraFilterPack_Distortion_ShockWave>();
		shockwave1=GetComponent<CameraFilterPack_Distortion_ShockWave1>();
		shockwave2=GetComponent<CameraFilterPack_Distortion_ShockWave2>();
		shockwave3=GetComponent<CameraFilterPack_Distortion_ShockWave3>();
		shockwave4=GetComponent<CameraFilterPack_Distortion_ShockWave4>();
		shockwave5=GetComponent<CameraFilterPack_Distortion_ShockWave5>();
		shockwave6=GetComponent<CameraFilterPack_Distortion_ShockWave6>();
		shockwave7=GetComponent<CameraFilterPack_Distortion_ShockWave7>();

		// Shows the current bonuses and, through Show_Hud, the level banner. HudScript is read
		// from HUD last, replacing any inspector value.
		UpdatePowerupImages();
		Show_Hud();
		HudScript = HUD.GetComponent<HUDScript> ();
	}
	void Instance_BonusChanged(object sender, LevelBonusEventArgs e)
	{
		// Queued rather than applied, so Show_Hud runs from Update.
		bonusToGive.Add (e.Bonus);
	}

	public void Show_Hud()
	{
		// The banner appears only once (enterTime < 0), only for levels above 0, outside map
		// generation and outside Tutorial and Arena modes.
		if ((LevelHud) && PlayerManager.Instance.CurrentLevel > 0 && !GameSettings.GeneratingMap && enterTime < 0 && PlayerManager.Instance.Mode != GameMode.Tutorial && PlayerManager.Instance.Mode != GameMode.Arena)
		{
			LevelHud.gameObject.SetActive(true);
			// The banner holds for 2 seconds before UpdateScreens starts sliding it out.
			enterTime = Time.time + 2.0f;
			// Levels 3, 6 and 9 also show the splatter and mini-boss sprite A, B or C
			// respectively.
			if ((LevelHud) && PlayerManager.Instance.CurrentLevel == 3)
			{
				SplatterImage.SetActive(true);
				MiniBossImage.SetActive(true);
				MiniBossImage.GetComponent<Image>().sprite = MiniBossA;
			}

			if ((LevelHud) && PlayerManager.Instance.CurrentLevel == 6)
			{
				SplatterImage.SetActive(true);
				MiniBossImage.SetActive(true);
				MiniBossImage.GetComponent<Image>().sprite = MiniBossB;
			}

			if ((LevelHud) && PlayerManager.Instance.CurrentLevel == 9)
			{
				SplatterImage.SetActive(true);
				MiniBossImage.SetActive(true);
				MiniBossImage.GetComponent<Image>().sprite = MiniBossC;
			}
		}
		if (HUD != null)
		{
			// HUD visibility follows PlayerHasHUD on every call, even when the banner conditions
			// fail.
			HUD.SetActive(PlayerManager.Instance.PlayerHasHUD || false);
		}
	}

	public void Hide_Hud()
	{
		if (HUD != null)
		{
			HUD.GetComponent<HUDScript>().Hide();
		}
	}

	void CreateBonusChanged()
	{
		// Handles at most one queued bonus per frame. Only HUD has an effect; any other bonus is
		// just dequeued.
		if (bonusToGive.Count == 0)
			return;

		LevelBonus newBonus = bonusToGive [0];

		switch (newBonus) {
		case LevelBonus.HUD:
			Show_Hud ();
			break;
		default:
			break;
		}

		// Dequeued after handling, so two queued HUD bonuses call Show_Hud on two successive
		// frames.
		bonusToGive.RemoveAt (0);
	}

	public void Instance_NewAmmoChanged(object sender, AmmoEventArgs e)
	{
		// Overwrites any event not yet consumed; Update shows only this one.
		ammoEventArgs = e;
		showAmmoUI = true;
	}

	public void ShockWave(float x, float y)
	{
		// Uses the filter at index wave. If that filter is still running, the call returns without
		// advancing wave: the new shockwave is dropped and the next call tries the same slot.
		// Example: with wave 7 idle, filter 7 is enabled at (x, y) and wave becomes (7 + 1) % 8 =
		// 0.
		switch (wave) {
		case 0:
			if (shockwave.enabled)
				return;
			shockwave.PosX = x;
			shockwave.PosY = y;
			shockwave.enabled = true;
			shockEnabledTime = Time.time;
			break;
		case 1:
			if (shockwave1.enabled)
				return;
			shockwave1.PosX = x;
			shockwave1.PosY = y;
			shockwave1.enabled = true;
			shockEnabledTime1 = Time.time;
			break;
		case 2:
			if (shockwave2.enabled)
				return;
			shockwave2.PosX = x;
			shockwave2.PosY = y;
			shockwave2.enabled = true;
			shockEnabledTime2 = Time.time;
			break;
		case 3:
			if (shockwave3.enabled)
				return;
			shockwave3.PosX = x;
			shockwave3.PosY = y;
			shockwave3.enabled = true;
			shockEnabledTime3 = Time.time;
			break;
		case 4:
			if (shockwave4.enabled)
				return;
			shockwave4.PosX = x;
			shockwave4.PosY = y;
			shockwave4.enabled = true;
			shockEnabledTime4 = Time.time;
			break;
		case 5:
			if (shockwave5.enabled)
				return;
			shockwave5.PosX = x;
			shockwave5.PosY = y;
			shockwave5.enabled = true;
			shockEnabledTime5 = Time.time;
			break;
		case 6:
			if (shockwave6.enabled)
				return;
			shockwave6.PosX = x;
			shockwave6.PosY = y;
			shockwave6.enabled = true;
			shockEnabledTime6 = Time.time;
			break;
		case 7:
			if (shockwave7.enabled)
				return;
			shockwave7.PosX = x;
			shockwave7.PosY = y;
			shockwave7.enabled = true;
			shockEnabledTime7 = Time.time;
			break;
		}
		// Advances only after a filter was actually started.
		wave = (wave + 1) % 8;
	}

	public void AddPowerup()
	{
		// Takes the deck's first card, so Cards[0] must exist. It grants the card's main bonus and
		// three optional bonuses, removes the card, then fires BonusChanged with the main bonus as
		// an int.
		Card card = PlayerManager.Instance.MasterDeck.Cards[0];
		PlayerManager.Instance.GiveBonus(card.MainBonus);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus1);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus2);
		PlayerManager.Instance.GiveBonus(card.OptionalBonus3);
		if (PlayerManager.Instance.MasterDeck.Cards.Contains(card))
		{
			PlayerManager.Instance.MasterDeck.Cards.Remove(card);
		}
		EventManager.Instance.FireEvent(GameEvent.BonusChanged, (int)card.MainBonus);			
	}

	private void GoToLevel(int level)
	{
		for (int i = 2; i <= level; i ++) {
			PlayerManager.Instance.ResetForLevel( i );
			AddPowerup();
		}
		SceneManager.LoadScene ("Stage1Levels");
	}

	private void UpdateDebugKeys()
	{
		if (Input.GetKeyDown (KeyCode.N)) {
			LevelManager.Instance.savedSeeds [PlayerManager.Instance.CurrentLevel] = 0;
			// use a new random theme
			LevelManager.Instance.Theme = LevelManager.Instance.GetRandomTheme( LevelManager.Instance.Level [PlayerManager.Instance.CurrentLevel] );
			SceneManager.LoadSceneAsync (PlayerManager.Instance.SceneName);
		} else if (Input.GetKeyDown (KeyCode.L)) {
			LevelManager.Instance.TurnOffLights ();
		} else if (Input.GetKeyDown (KeyCode.O)) {
			LevelManager.Instance.TurnOnLights ();
		} else if (Input.GetKeyDown (KeyCode.T)) {
			DebugHelper.Log.Clear();
		} else if (Input.GetKeyDown (KeyCode.U)) {
			PlayerManager.Instance.SetCurrentFireRate( FireRate.Full );
			PlayerManager.Instance.SetCurrentFireClass( FireClass.Heavy );
			PlayerManager.Instance.SetCurrentFireType(FireType.Uranium);
			PlayerManager.Instance.BombCount = 14;
		} else if (Input.GetKeyDown (KeyCode.B)) {
			AHSteamManager.Instance.Reset();
		} else if (Input.GetKeyDown (KeyCode.H) )
		{
			FireRate fireRate = PlayerManager.Instance.GetCurrentFireRate() + 1;
			if (fireRate == FireRate.Count)
				fireRate = FireRate.Single;
			PlayerManager.Instance.SetCurrentFireRate(fireRate);
		}
		else if (Input.GetKeyDown(KeyCode.J))
		{
			FireClass fireClass = PlayerManager.Instance.GetCurrentFireClass() + 1;
			if (fireClass == FireClass.Count)
				fireClass = FireClass.Light;
			PlayerManager.Instance.SetCurrentFireClass(fireClass);
		}
		else if (Input.GetKeyDown(KeyCode.K))
		{
			FireType fireType = PlayerManager.Instance.GetCurrentFireType() + 1;
			if (fireType == FireType.Count)
				fireType = FireType.Basic;
			PlayerManager.Instance.SetCurrentFireType(fireType);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha2) )
		{
			GoToLevel(2);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha3) )
		{
			GoToLevel(3);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha4) )
		{
			GoToLevel(4);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha5) )
		{
			GoToLevel(5);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha6) )
		{
			GoToLevel(6);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha7) )
		{
			GoToLevel(7);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha8) )
		{
			GoToLevel(8);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha9) )
		{
			GoToLevel(9);
		}
		else if (Input.GetKeyDown (KeyCode.Alpha0) )
		{
			GoToLevel(10);
		}
	}

	public void UpdateScreens()
	{
		// Activated whenever ShowShipChanger is set; this method never deactivates it.
		if (PlayerManager.Instance.ShowShipChanger)
		{
			ShipUpgradeScreen.SetActive(true);
		}

		// Once enterTime passes, the banner's x comes from Easing.CubicEaseOut with the elapsed
		// time, start 0, change 1100 and duration 1.5. Its y scale shrinks by 0.05 per frame while
		// it is positive, and the banner is hidden once x reaches 1000.
		if (LevelHud && LevelHud.gameObject.activeSelf && Time.time >= enterTime)
		{
			Vector3 vect = LevelHud.localPosition;
			vect.x = (float)Easing.CubicEaseOut (Time.time - enterTime, 0.0, 1100f, 1.5f);
			LevelHud.localPosition = vect;

			Vector3 scale = LevelHud.localScale;
			if (scale.y > 0)
				scale.y -= .05f;
			LevelHud.localScale = scale;
			if (vect.x >= 1000f)
				LevelHud.gameObject.SetActive (false);
		}
		// Each active filter is switched off 0.42 s after ShockWave enabled it, freeing its slot.
		// For example, a filter enabled at 10.00 is disabled on the first frame at or after 10.42.
		if (shockEnabledTime > 0)
		{
			if (Time.time - shockEnabledTime >= 0.42f)
			{
				shockEnabledTime = -1;
				shockwave.enabled = false;
			}
		}
		if (shockEnabledTime1 > 0)
		{
			if (Time.time - shockEnabledTime1 >= 0.42f)
			{
				shockEnabledTime1 = -1;
				shockwave1.enabled = false;
			}
		}
		if (shockEnabledTime2 > 0)
		{
			if (Time.time - shockEnabledTime2 >= 0.42f)
			{
				shockEnabledTime2 = -1;
				shockwave2.enabled = false;
			}
		}
		if (shockEnabledTime3 > 0)
		{
			if (Time.time - shockEnabledTime3 >= 0.42f)
			{
				shockEnabledTime3 = -1;
				shockwave3.enabled = false;
			}
		}
		if (shockEnabledTime4 > 0)
		{
			if (Time.time - shockEnabledTime4 >= 0.42f)
			{
				shockEnabledTime4 = -1;
				shockwave4.enabled = false;
			}
		}
		if (shockEnabledTime5 > 0)
		{
			if (Time.time - shockEnabledTime5 >= 0.42f)
			{
				shockEnabledTime5 = -1;
				shockwave5.enabled = false;
			}
		}
		if (shockEnabledTime6 > 0)
		{
			if (Time.time - shockEnabledTime6 >= 0.42f)
			{
				shockEnabledTime6 = -1;
				shockwave6.enabled = false;
			}
		}
		if (shockEnabledTime7 > 0)
		{
			if (Time.time - shockEnabledTime7 >= 0.42f)
			{
				shockEnabledTime7 = -1;
				shockwave7.enabled = false;
			}
		}
		// Pause opens on the Pause button unless the ship upgrade screen is up. It also opens
		// whenever the controller is disconnected or XBoxManager reports being constrained, even
		// with that screen up.
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Pause) && !ShipUpgradeScreen.activeSelf)
		{
			PauseScreen.SetActive(true);
		}
		if (!XBoxManager.Instance.XboxControllerIsConnected)
		{
			PauseScreen.SetActive(true);
		}
		if (XBoxManager.Instance.AmConstrained())
		{
			PauseScreen.SetActive(true);
		}

		// While View is down or held, a strafe press toggles the view. Screens change only when
		// the player's levelState is Normal; other states leave them unchanged. Releasing View
		// hides both screens.
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.View) || InputManager.Current.IsButtonHeld(InputManager.ButtonType.View))
		{
			if (InputManager.Current.IsButtonDown(InputManager.ButtonType.PortStrafe) || InputManager.Current.IsButtonDown(InputManager.ButtonType.StarboardStrafe) )
			{
				OnPowerUpView = !OnPowerUpView;
			}
			if (playerScript.levelState == PlayerLevelState.Normal)
			{
				if (OnPowerUpView) {
					ViewScreen.SetActive (true);
					ViewUpgradeScreen.SetActive (false);
				} else {
					ViewScreen.SetActive (false);
					ViewUpgradeScreen.SetActive (true);
				}
			}
		}
		else
		{
			ViewScreen.SetActive(false);
			ViewUpgradeScreen.SetActive (false);
		}
	}
	/// <summary>
	/// OnGUI is called once per frame.
	/// </summary>
	public override void OnGUI()
	{
		base.OnGUI();

		TagManager.Instance().OnGUI();


		// continuous updating here
		if (lastTextCount < LevelManager.Instance.InfoTextCount)
		{
			// Rebuilds only when InfoTextCount exceeds the last rendered count; a count that stays
			// the same or drops leaves the text as it is.
			lastTextCount = LevelManager.Instance.InfoTextCount;
			if (HudScript && HudScript.InfoText)
			{
				HudScript.InfoText.text = string.Empty;
			}
			// InfoDataArray is read as a 12-entry ring starting at InfoIdx. For example, InfoIdx 5
			// renders entries 5 to 11 and then 0 to 4, each wrapped in a colour tag with the
			// entry's colour and ended by a newline.
			int curLine = LevelManager.Instance.InfoIdx;
			for (int idx = 0;idx < 12; idx ++)
			{
				if (HudScript && HudScript.InfoText)
				{
					string line = "<color=\"" + LevelManager.Instance.InfoDataArray[curLine].color + "\">";
					line += LevelManager.Instance.InfoDataArray[curLine].text;
					line += "</color>";
					line += "\n";
					HudScript.InfoText.text += line;
				}
				curLine ++;
				if (curLine == 12)
					curLine = 0;
			}
		}

	}

	void AmbientSounds()
	{
		// Runs only while the level's lights are off. Integer Random.Range(0, 1000) returns 0 to
		// 999, so about one frame in a thousand plays a sound.
		if( !LevelManager.Instance.CurrentStats.LightsOn && UnityEngine.Random.Range( 0, 1000 ) == 0 )
		{
			AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
			clipInfo.AlterPitch = false;
			clipInfo.Category = AudioClipCategory.Ambient;
			clipInfo.Origin = transform.position;
			// The integer range 0 to 1 picks Creepy1 or Creepy2 with equal chance; the clip plays
			// at the camera position with no pitch change.
			switch (UnityEngine.Random.Range( 0, 2 ) )
			{
			case 0:
				clipInfo.SoundEffect = SoundEffects.Creepy1;
				break;
			case 1:
				clipInfo.SoundEffect = SoundEffects.Creepy2;
				break;
			}
			AudioManager.Instance.PlayClip(clipInfo);
		}
	}
}
