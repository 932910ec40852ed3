/*
 * Drives the game-over screen. Start shows the kill panel in Arena mode or the completion panel
 * otherwise, saves, starts the main-menu music and fills the stats, which also update persistent
 * completion and total time. The player leaves for Title through Restart or the back input, or
 * reloads the current level scene through TryAgain. All three paths go through RestartNoSound,
 * which drops Daily mode back to Normal, reinitializes the player and starts the fade. NextScene
 * loads whichever nextScene was set, asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class LoserCameraScript : CameraFadeBehavior {

	public Text KillCount;
	public Text Completed;
	public Text TotalTime;
	public Text LevelTime;
	public Text KilledBy;
    public Text Stats;
	public AudioHelper AudioClips;
    
    public GameObject completionObject;
    public GameObject killObject;

    public Button MenuButton;
    public Button TryAgainButton;
    
    public override void NextScene () {
		SceneManager.LoadSceneAsync(nextScene);
	}

	public override void Start()
	{
        // Only one of the two panels stays visible: kills for Arena, completion for every other
        // mode.
        if(PlayerManager.Instance.Mode == GameMode.Arena) {
            completionObject.SetActive(false);
        } else {
            killObject.SetActive(false);
        }

		base.Start();
		PlayerManager.Instance.Save();

		AudioManager.Instance.Initialize(AudioClips);
		AudioManager.Instance.PlayMusic(Music.MainMenu);

        PopulateStats();

        // Daily mode offers no retry: TryAgain is hidden, and the menu button is moved to world x
        // = 0 and given focus.
        if(PlayerManager.Instance.Mode == GameMode.Daily) {
            TryAgainButton.gameObject.SetActive(false);

            Vector3 pos = MenuButton.transform.position;
            pos.x = 0;

            MenuButton.transform.position = pos;

            eventSystem.SetSelectedGameObject(MenuButton.gameObject);
        }
    }

	public override void Update()
	{
		base.Update ();
		// The back input returns to Title without the click sound that Restart plays.
		if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
		{
			nextScene = "Title";
			RestartNoSound();
		}
	}

	public void Restart()
	{
		AudioManager.Instance.PlayButtonClick ();
		nextScene = "Title";
		RestartNoSound ();
	}

	public void TryAgain ()
	{
		// Attempts are counted in every mode except Arena.
		if (PlayerManager.Instance.Mode != GameMode.Arena) {
			StatsManager.Instance.IncrementStat (StatType.Attempts, 1);
		}
		PlayerManager.Instance.ShipSpecificPowerup ();
		LevelManager.Instance.ClearEnemies ();
		AudioManager.Instance.PlayButtonClick ();
		// Reloads the level scene stored in PlayerManager.SceneName after enemies are cleared and
		// ShipSpecificPowerup is called.
		nextScene = PlayerManager.Instance.SceneName;
		RestartNoSound ();
	}

	public void RestartNoSound()
	{
		// Leaving a Daily run sets the mode to Normal, StartLevel to 0 and SkipIntroLevel to false
		// before the player is reinitialized.
		if (PlayerManager.Instance.Mode == GameMode.Daily) {
			PlayerManager.Instance.Mode = GameMode.Normal;
			DebugHelper.StartLevel = 0;
			PlayerManager.Instance.SkipIntroLevel = false;
		}		
		PlayerManager.Instance.Initialize (true,false);
		StartFadeOut (false);		
	}

    /// <summary>
    /// Completion is levelsCompleted divided by TotalLevels in floats; for example, 3 of 12 shows
    /// 25.00% and replaces the stored GameCompletion only if it is higher.
    /// </summary>
    void PopulateStats() {
        //Kill Count
        KillCount.text = LevelManager.Instance.CurrentStats.EnemiesKilled.ToString();
        
        //Completion
        float completion = (float)PlayerManager.Instance.levelsCompleted / (float)LevelManager.TotalLevels;
        Completed.text = string.Format("{0:0.00}%", completion * 100.0f);
        
        if(completion * 100f > PlayerManager.Instance.persistent.GameCompletion)
        {
            PlayerManager.Instance.persistent.GameCompletion = (completion * 100f);
        }

        // Elapsed level time is measured against Time.time at this moment rather than an end time;
        // for example, a start of 40 with a current time of 100 gives 60 seconds.
        float levelTimeSoFar = Time.time - LevelManager.Instance.CurrentStats.StartTime;
        LevelTime.text = levelTimeSoFar.ToTimeString();
        LevelTime.color = PlayerManager.Instance.AccentFontColor;

        // The run total is TimeSoFar plus this level's time, and that whole sum is added to
        // persistent TotalTime.
        float totalTimeSoFar = PlayerManager.Instance.TimeSoFar + levelTimeSoFar;
        TotalTime.text = totalTimeSoFar.ToTimeString();
        TotalTime.color = PlayerManager.Instance.AccentFontColor;

        PlayerManager.Instance.persistent.TotalTime += totalTimeSoFar;

        KilledBy.text = ConvertEnemyFireType(LevelManager.Instance.CurrentStats.KilledByFireType);
    }


	/// <summary>
	/// Maps each fire type to its display string. PurpleBolt and the three boss types use literal
	/// labels, the bosses sharing one. Any unlisted type shows "Unknown -- " followed by its enum
	/// name.
	/// </summary>
	string ConvertEnemyFireType(EnemyFireType ft) {
		switch (ft) {
		case EnemyFireType.LightBasic:
			return Strings.Enemy_Basic;
		case EnemyFireType.Slug:
			return Strings.Enemy_Slug;
		case EnemyFireType.Ball:
			return Strings.Enemy_Ball;
		case EnemyFireType.Grenade:
			return Strings.Enemy_Grenade;
		case EnemyFireType.Lightning:
			return Strings.Enemy_Lightning;
		case EnemyFireType.PurpleSquare:
			return Strings.Enemy_PurpleSquare;
		case EnemyFireType.Fire:
			return Strings.Enemy_Fire;
		case EnemyFireType.Fire2:
			return Strings.Enemy_Fire2;
		case EnemyFireType.SlugOrangeStar:
			return Strings.Enemy_Bomb;
		case EnemyFireType.Plasma:
			return Strings.Enemy_PurplePlasma;
		case EnemyFireType.LightBasicOrangeStar:
			return Strings.Enemy_BasicOrange;
		case EnemyFireType.LightBlackStar:
			return Strings.Enemy_BasicBlackStar;
		case EnemyFireType.LightBasicGreen:
			return Strings.Enemy_BasicGreen2;
		case EnemyFireType.Landmine:
			return Strings.Enemy_Landmine;
		case EnemyFireType.BlueArrow:
			return Strings.Enemy_BlueArrow;
		case EnemyFireType.RedCircle:
			return Strings.Enemy_RedCircle;
		case EnemyFireType.Ramming:
			return Strings.Enemy_Ramming;
		case EnemyFireType.Explosion:
			return Strings.Enemy_Explosion;		
		case EnemyFireType.Crushed:
			return Strings.Enemy_Crushed;
		case EnemyFireType.Radiation:
			return Strings.Enemy_Radiation;
		case EnemyFireType.Missile:
			return Strings.Enemy_Missile;
		case EnemyFireType.PlasmicCell:
			return Strings.Enemy_Plasma;
		case EnemyFireType.BFL:
			return Strings.Enemy_BFL;
		case EnemyFireType.Splash:
			return Strings.Enemy_Splash;
		case EnemyFireType.PurpleBolt:
			return "Purple Laser Bolt";
		case EnemyFireType.Boss1:
			return "Enemy fire";
		case EnemyFireType.Boss2:
			return "Enemy fire";
		case EnemyFireType.Boss3:
			return "Enemy fire";

		default:
			return "Unknown -- " + ft.ToString();
		}
	}

}
