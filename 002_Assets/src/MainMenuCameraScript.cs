/*
 * Runs the title menu. Awake initializes XBoxManager and AHSteamManager. Start loads the player
 * profile when the menu state is Pc, keeps the first music sources it sees alive across scene
 * loads, sets up audio, and hides the entry buttons when PlayerManager says the game is not valid
 * to play. Each frame, Update lets XBoxManager drive the menu, quits on the back input and toggles
 * a hologram effect on a random timer. The start, tutorial and settings handlers prepare
 * PlayerManager, set nextScene and fade out, and NextScene loads that scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class MainMenuCameraScript : CameraFadeBehavior {
    public Image holographImage;

    public AudioHelper AudioClips;
    public AudioSource musicSource;
    public AudioSource musicSource2;
    public AudioSource soundEffectSource;
    public AudioSource soundEffectSource2;
    public AudioSource soundEffectSource3;

    public AudioClip HoloStart;
    public AudioClip HoloEnd;

    public Text missionTextBlock;
    public Text settingsTextBlock;

    public GameObject streamingText;

    /// <summary>
    /// Indexed by the persisted CurrentReticle, so it needs an entry for every reticle index that
    /// can be saved.
    /// </summary>
    public List<Sprite> ReticleImages;

	public GameObject controlsButton;
	public GameObject startButton;
    public GameObject tutorialButton;

    public GameObject StartShip;

	public GameObject XboxPanel;
	public GameObject XboxEngagePanel;

    public GameObject DemoOver;

    public GameObject BetaText;

	public Text xboxUserText;

	//Temporarily setting this to static so we don't reload every time main menu camera load
	//to comply with certification requirements
	static bool playable = false;

	

    /// <summary>
    /// Effect component on holographImage; Update flips its enabled flag to show or hide the
    /// hologram.
    /// </summary>
    private _2dxFX_Hologram2 hologram;
    /// <summary>
    /// Seconds left until the next hologram toggle, counted down by Time.deltaTime.
    /// </summary>
    private float nextHologramChange;
    /// <summary>
    /// Makes LoadUserInfo load the profile only once; SwitchToXboxMenuState clears it to force a
    /// reload.
    /// </summary>
    private bool loaded;

    /// <summary>
    /// Builds a cursor from the chosen reticle sprite. Its pixels are copied out of the sprite's
    /// rectangle, each is multiplied by the saved RGB tint, and the result is placed in the
    /// lower-left corner of a clear 64 by 64 texture.
    /// </summary>
    public void SetMouseCursor() {
        // Build the Cursor.

        Sprite chosenReticle = ReticleImages[PlayerManager.Instance.persistent.CurrentReticle];


        // GetPixels reads only the sprite's rectangle within its texture, and Unity requires that
        // texture to be readable.
        Color[] givenPixels = chosenReticle.texture.GetPixels((int)chosenReticle.textureRect.x,
                                                   (int)chosenReticle.textureRect.y,
                                                   (int)chosenReticle.textureRect.width,
                                                   (int)chosenReticle.textureRect.height);

        // The three-value Color has alpha 1, so the multiply keeps each pixel's alpha; for
        // example, a white pixel with tint (1, 0.5, 0) becomes (1, 0.5, 0).
        Color tint = new Color(PlayerManager.Instance.persistent.ReticleColorR, 
                                PlayerManager.Instance.persistent.ReticleColorG,
                                PlayerManager.Instance.persistent.ReticleColorB);




        for(int i = 0; i < givenPixels.Length; i++) {
            givenPixels[i] *= tint;
        }


        Texture2D newTexture = new Texture2D((int)chosenReticle.textureRect.width, (int)chosenReticle.textureRect.height);        
        newTexture.SetPixels(givenPixels);

        newTexture.Apply();

        // Apply the Reticle to the Larger Map
        Texture2D finalTexture = new Texture2D(64, 64);

        for(int x = 0; x < 64; x++) {
            for(int y = 0; y < 64; y++) {
                finalTexture.SetPixel(x, y, Color.clear);
            }
        }

        // For example, a 32 by 32 reticle fills x and y from 0 to 31 of the 64 by 64 texture.
        for(int x = 0; x < (int) chosenReticle.textureRect.width; x++) {
            for(int y = 0; y < (int) chosenReticle.textureRect.height; y++) {
                finalTexture.SetPixel(x, y, newTexture.GetPixel(x, y));
            }
        }

        finalTexture.Apply();

        // The hotspot (32, 32) is the centre of the 64 by 64 texture.
        Cursor.SetCursor(finalTexture, new Vector2(32, 32), CursorMode.Auto);
    }

	/// <summary>
	/// Pc hides both panels and leaves the buttons as they are. XboxEngage shows only the engage
	/// panel and hides the three entry buttons. Xbox shows the panel and the buttons and focuses
	/// the start button.
	/// </summary>
	void UpdateMenuState() {
		switch (XBoxManager.Instance.XboxMainMenuState) {			
			case MenuState.Pc:
				XboxPanel.SetActive (false);
				XboxEngagePanel.SetActive (false);
				break;
			case MenuState.XboxEngage:
				XboxPanel.SetActive (false);
				XboxEngagePanel.SetActive (true);

				controlsButton.SetActive (false);
				tutorialButton.SetActive (false);
				startButton.SetActive (false);                

                break;
			case MenuState.Xbox:
				XboxPanel.SetActive (true);
				XboxEngagePanel.SetActive (false);
				controlsButton.SetActive (true);
				tutorialButton.SetActive (true);
				startButton.SetActive (true);


                eventSystem.SetSelectedGameObject(startButton);
                // The select handler runs only if the start button has a ButtonInteractionScript.
                var interaction = startButton.GetComponent<ButtonInteractionScript>();
                if (interaction)
                    interaction.OnSelect(null);
                break;
		}
	}

	/// <summary>
	/// Clearing loaded makes LoadUserInfo reload the profile even if one was loaded earlier, before
	/// the state becomes Xbox.
	/// </summary>
	public void SwitchToXboxMenuState () {
		loaded = false;

		LoadUserInfo ();
		XBoxManager.Instance.XboxMainMenuState = MenuState.Xbox;

		UpdateMenuState ();
	}

	void LoadUserInfo ()
	{
		if(loaded) { return; }

		loaded = true;
        
		// The profile is loaded before the cursor and mission text are set, because both read
		// persistent values.
		PlayerManager.Instance.Load (true);

        //Mouse input only
        if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim) {
            Cursor.visible = true;
            SetMouseCursor();
            if (PlayerManager.Instance.persistent.LockCursor) {
                Cursor.lockState = CursorLockMode.Confined;
            } else {
                Cursor.lockState = CursorLockMode.None;
            }
        } else {
            Cursor.visible = false;
        }       

        // Any difficulty other than Normal is added to the mission label, for example the mission
        // text followed by "  ( Hard )".
        if (PlayerManager.Instance.persistent.Difficulty != Difficulty.Normal)
        {
            missionTextBlock.text = Strings.Mission + "  ( " + PlayerManager.Instance.persistent.Difficulty + " )";
        } else
        {
            missionTextBlock.text = Strings.Mission;
        }
    }
    

    /// <summary>
    /// The managers are set up here, before this object's Start and Update use XBoxManager.
    /// </summary>
    public override void Awake () {
		base.Awake ();
		XBoxManager.Instance.Initialize();
        AHSteamManager.Instance.Initialize();
	}

	public override void Start () {
        XBoxManager.Instance.NeedToReturnToMainMenu = false;

		// In the Pc state the profile loads at once and playable becomes true; in other states
		// loading waits for SwitchToXboxMenuState.
		if (XBoxManager.Instance.XboxMainMenuState == MenuState.Pc) {
			LoadUserInfo ();
			playable = true;
		}  

		// Once playable is true, it stays true for later visits to this scene, so the streaming
		// text stays hidden.
		if (playable) {
			streamingText.SetActive (false);
		}  

		UpdateMenuState ();	

		GameSettings.GeneratingMap = false;
		
        // The first menu load hands its music sources to AudioManager and keeps them across scene
        // loads; later loads destroy their own AudioSource components, so only one pair exists.
        if(AudioManager.Instance.MasterMusicAudioSource == null) {
            AudioManager.Instance.MasterMusicAudioSource = musicSource;
            DontDestroyOnLoad(musicSource);
        } else {
            Destroy(musicSource);
        }

        if(AudioManager.Instance.MasterMusicAudioSource2 == null) {
            AudioManager.Instance.MasterMusicAudioSource2 = musicSource2;
            DontDestroyOnLoad(musicSource2);
        } else {
            Destroy(musicSource2);
        }
        
        // An empty slot [1,0] in the effect source array is taken to mean the effect sources are
        // not set up, so they are built from the MasterSoundEffectAudioSource object.
        if(AudioManager.Instance.SoundEffectAudioSourceArray[1,0] == null) {
            AudioManager.Instance.Initialize(GameObject.Find("MasterSoundEffectAudioSource"));
        }

		AudioManager.Instance.Initialize(AudioClips);		
        AudioManager.Instance.PlayMusic(Music.MainMenu);

        hologram = holographImage.GetComponent<_2dxFX_Hologram2>();
        hologram.enabled = false;	

		// The int overload of Random.Range excludes the maximum, so the first toggle comes after 3
		// or 4 seconds and later toggles after 4, 5 or 6.
		nextHologramChange = Random.Range(3, 5);

        base.Start();

        // When ValidToPlay is false, every entry button and the beta text are hidden and DemoOver
        // is shown.
        if (!PlayerManager.Instance.ValidToPlay) {
            startButton.SetActive(false);
            controlsButton.SetActive(false);
            tutorialButton.SetActive(false);
            BetaText.SetActive(false);
            DemoOver.SetActive(true);
        }
	}

	public override void Update () {
		base.Update ();

        // XBoxManager is updated every frame and then handed this menu.
        XBoxManager.Instance.Update();
        XBoxManager.Instance.MainMenu_Update(this);

        xboxUserText.text = XBoxManager.Instance.XboxUser;

        // The back input on the title menu quits the application.
        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
        {
            Application.Quit();
        }

		//This is basically a random timer to see if the holograph appears
		//at certain points		
		nextHologramChange -= Time.deltaTime;

		// Each time the timer runs out, the hologram flips state, playing HoloStart when it
		// appears and HoloEnd when it hides.
		if (nextHologramChange <= 0f) {
			hologram.enabled = !hologram.enabled;
			if (hologram.enabled) {
				AudioManager.Instance.PlayOneShot (HoloStart, false);
			} else {
				AudioManager.Instance.PlayOneShot (HoloEnd, false);
			}
			nextHologramChange = Random.Range (4, 7);
		}
	}
	

	public override void NextScene () {
		LoadScene (nextScene);
	}
    
	public void LoadScene(string scene)
	{
		SceneManager.LoadSceneAsync(scene);
	}

    /// <summary>
    /// Sets Tutorial mode with Stage1Levels as both the next and the current scene, resets the
    /// player with the start ship and Basic ammo, then fades out.
    /// </summary>
    public void StartTutorial() {
        TutorialManager.Instance.Initialize();
        LevelManager.Instance.ClearEnemies();
        AudioManager.Instance.PlayButtonClick();

        PlayerManager.Instance.Mode = GameMode.Tutorial;
        nextScene = "Stage1Levels";
        PlayerManager.Instance.SceneName = "Stage1Levels";
        PlayerManager.Instance.ShipPrefab = StartShip;
        PlayerManager.Instance.Initialize(false, false);
        PlayerManager.Instance.SetCurrentFireType(FireType.Basic);
        PlayerManager.Instance.InitialAmmo = FireType.Basic;
        PlayerManager.Instance.PlayerHasHUD = true;
        StartFadeOut(false);
    }


    public void StartMission()
	{     
		LevelManager.Instance.ClearEnemies();
		AudioManager.Instance.PlayButtonClick();

		PlayerManager.Instance.Mode = GameMode.Normal;
        // The intro cut scene plays only while SkipIntroCutScene is false; the flag is set before
        // leaving, so later starts go straight to Stage1Levels while it stays set.
        if (PlayerManager.Instance.SkipIntroCutScene) {
            nextScene = "Stage1Levels";
        } else {
            //First Level is new and plays the cut scene                        
            PlayerManager.Instance.SkipIntroCutScene = true;
            nextScene = "CutScene1";
        }
		// SceneName is the level scene either way, even when nextScene is the cut scene; the loss
		// screen's TryAgain reloads SceneName.
		PlayerManager.Instance.SceneName = "Stage1Levels";
		DebugHelper.StartLevel = 0;
        PlayerManager.Instance.PlayerHasHUD = true;
        PlayerManager.Instance.ShipPrefab = StartShip;
      
        PlayerManager.Instance.Initialize (false,false);
        PlayerManager.Instance.SetCurrentFireType(FireType.Basic);
        PlayerManager.Instance.InitialAmmo = FireType.Basic;
        StartFadeOut (false);
    }


	public void Settings ()
	{
		AudioManager.Instance.PlayButtonClick ();
		nextScene = "Settings";
		StartFadeOut (false);
	}
}
