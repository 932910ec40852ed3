/*
 * Runs the level-won screen in two stages. Awake fills the stat texts and records whether every
 * enemy died. Start saves, draws three bonus cards into hidden bonus boxes and sets door flags for
 * levels 4, 7 and 10. The first StartNextLevel call, from a button or the back input, hides the
 * stats HUD and then either shows the boxes or goes straight on. The second call plays a click and
 * fades out, and NextScene loads whatever nextScene holds, asynchronously.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelWonCameraScript : CameraFadeBehavior {

    public AudioHelper AudioClips;
    public GameObject NextButton;
	public GameObject LevelStatus;
	public List<GameObject> LevelStatusList;
    public Sprite KillAllIndicator;
	public Sprite SaveAllIndicator;

	//For Stage Two
	public GameObject BonusBox1;
	public GameObject BonusBox2;
	public GameObject BonusBox3;
	public GameObject HealthHud;
    public List<GameObject> DisableForStage2;
    
    // Stats

    public Text accuracyText;
    public Text abolishmentText;
    public Text levelTimeText;
    public Text totalTimeText;
	
	//Bonus
	Card bonus1;
	Card bonus2;
	Card bonus3;

    bool killedAll = false;
	/// <summary>
	/// True until the first StartNextLevel call; it switches that method from setting up the bonus
	/// stage to leaving the screen.
	/// </summary>
	bool inStage1 = true;


	public override void NextScene () {
		SceneManager.LoadSceneAsync(nextScene);
	}

	/// <summary>
	/// Stats are filled in Awake, so killedAll is known before Start runs and before any input can
	/// reach SetupStage2.
	/// </summary>
	public override void Awake() {
		base.Awake();
		PopulateStats();
	}

	/// <summary>
	/// Cards 0, 1 and 2 are read after the shuffle, so the master deck needs at least three cards.
	/// </summary>
	void SelectBonus() {
		// Generate the bonus
		PlayerManager.Instance.MasterDeck.Cards.Shuffle();

		bonus1 = PlayerManager.Instance.MasterDeck.Cards[0];
		bonus2 = PlayerManager.Instance.MasterDeck.Cards[1];
		bonus3 = PlayerManager.Instance.MasterDeck.Cards[2];
	}

    public override void Start() {
        base.Start();
        // Awake has already run, so the changes PopulateStats made to the persistent bests and
        // total time are in place when Save is called.
        PlayerManager.Instance.Save();
		SelectBonus();

        //Bonus Boxes Initialize
        BonusBox1.GetComponent<BonusBox>().card = bonus1;
        // Box indexes are one-based: 1, 2 and 3 for the three boxes.
        BonusBox1.GetComponent<BonusBox>().Index = 1;

		BonusBox2.GetComponent<BonusBox>().card = bonus2;
		BonusBox2.GetComponent<BonusBox>().Index = 2;

		BonusBox3.GetComponent<BonusBox>().card = bonus3;
		BonusBox3.GetComponent<BonusBox>().Index = 3;

        //Set the Sprites
		BonusBox1.GetComponent<Image>().sprite = GetSprite(bonus1.MainBonus);
		BonusBox2.GetComponent<Image>().sprite = GetSprite(bonus2.MainBonus);
		BonusBox3.GetComponent<Image>().sprite = GetSprite(bonus3.MainBonus);

		//Bonus boxes are initially deactivated and loaded when the stage 2 begins
		BonusBox1.SetActive(false);
		BonusBox2.SetActive(false);
		BonusBox3.SetActive(false);

        //Evaluate Level Doors
        if (PlayerManager.Instance.CurrentLevel == 4) PlayerManager.Instance.persistent.Has1To4Door = true;
        if (PlayerManager.Instance.CurrentLevel == 7) PlayerManager.Instance.persistent.Has4To7Door = true;
        if (PlayerManager.Instance.CurrentLevel == 10) PlayerManager.Instance.persistent.Has7to10Door = true;

        AudioManager.Instance.PlayMusic(Music.WonLevel);


	}

    /// <summary>
    /// Hides the stats HUD and every object in DisableForStage2, then either leaves at once or
    /// shows the three bonus boxes so one can be picked.
    /// </summary>
    void SetupStage2() {
        //In Stage 2
		inStage1 = false;

        //Deactivate all HUD stuff
        NextButton.SetActive(false);
        LevelStatus.SetActive(false);

        DisableForStage2.ForEach(go => {
            go.SetActive(false);
        });

        if(PlayerManager.Instance.Mode == GameMode.Daily || !killedAll) {
            //Do nothing for Daily as we need to go to next scene ASAP
            StartNextLevel();
            return;
        }

        //Activate Bonus Boxes
		BonusBox1.SetActive(true);
		BonusBox2.SetActive(true);
		BonusBox3.SetActive(true);

		// For controller input, the first box gets focus and its select handler is called
		// directly.
		if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
		{
			eventSystem.SetSelectedGameObject(BonusBox1);
			BonusBox1.GetComponent<ButtonInteractionScript>().OnSelect(null);            
        }
    }

	/// <summary>
	/// Builds a Resources path from the enum value's name, so a value named X loads Pickups/X; if
	/// that asset is missing, Pickups/Missing is loaded instead.
	/// </summary>
	Sprite GetSprite (LevelBonus bonus)
	{
		string fileName = "Pickups/" + bonus.ToString();
		Sprite sprite = Resources.Load<Sprite>(fileName);
		if(sprite == null)
		{
			sprite = Resources.Load<Sprite> ("Pickups/Missing");
		}
		return sprite;
	}

	/// <summary>
	/// Only the leaving call plays the click; the switch to stage two is silent.
	/// </summary>
	public void StartNextLevel()
	{
		if (inStage1) {
			SetupStage2 ();
		} else {		
			AudioManager.Instance.PlayButtonClick ();
			StartNextLevelNoSound ();
		}
	}

	public void StartNextLevelNoSound()
	{		
        //Change Scene to next level or stage2
		if(PlayerManager.Instance.CurrentLevel == 11)
		{
			
		}
		else {
			nextScene = PlayerManager.Instance.SceneName;
		}
		StartFadeOut (false);
	}


	public override void Update ()
	{
		base.Update ();
        
		// The back input acts like the next button, so two presses move through stage two and out.
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
		{
			StartNextLevel ();
		}
	}

	void PopulateStats()
	{
        // Shows 100% when no bullets were fired; that case never changes the best accuracy,
        // because the update sits inside the guard.
        float accuracy = 100.0f;
        killedAll = LevelManager.Instance.CurrentStats.EnemiesKilled == LevelManager.Instance.CurrentStats.EnemiesCreated;   // read by SetupStage2, set nowhere else

		if (LevelManager.Instance.CurrentStats.BulletsFired > 0)
		{
			// For example, 30 hits from 40 shots gives 75.00%.
			accuracy = ((float)LevelManager.Instance.CurrentStats.BulletsHit / (float)LevelManager.Instance.CurrentStats.BulletsFired) * 100.0f;

            if(accuracy > PlayerManager.Instance.persistent.BestAccurarcy) {
                PlayerManager.Instance.persistent.BestAccurarcy = accuracy;
            }
		}
        accuracyText.text = string.Format("{0:0.00}%", accuracy);
        accuracyText.color = PlayerManager.Instance.AccentFontColor;

        // Shows 0.00% when no enemies were created, instead of dividing by zero; for example, 9
        // killed of 12 gives 75.00%.
        float abolishment = 0.0f;

		if (LevelManager.Instance.CurrentStats.EnemiesCreated > 0)
		{
            abolishment = ((float) LevelManager.Instance.CurrentStats.EnemiesKilled / (float) LevelManager.Instance.CurrentStats.EnemiesCreated) * 100.0f;
		}
        abolishmentText.text = string.Format("{0:0.00}%", abolishment);
        abolishmentText.color = PlayerManager.Instance.AccentFontColor;
        

		float totalTime = LevelManager.Instance.CurrentStats.EndTime - LevelManager.Instance.CurrentStats.StartTime;
        
        // The cast keeps only whole seconds, so 61.7 seconds adds 61 to the running total.
        PlayerManager.Instance.persistent.TotalTime += (int) totalTime;

        // A new best is stored only when this level's time is lower than the saved BestTime.
        if(totalTime < PlayerManager.Instance.persistent.BestTime) {
            PlayerManager.Instance.persistent.BestTime = totalTime;
        }
        levelTimeText.text = string.Format("{0:0.00} seconds", totalTime);
        levelTimeText.color = PlayerManager.Instance.AccentFontColor;


		totalTimeText.text = string.Format("{0:0.00} seconds", PlayerManager.Instance.TimeSoFar);
        totalTimeText.color = PlayerManager.Instance.AccentFontColor;
       
    }
}
