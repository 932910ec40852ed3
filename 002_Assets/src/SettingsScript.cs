/*
 * Runs the settings screen. Start turns the stored volumes into steps from 0 to 5, and each Inc or
 * Dec handler moves one step, clamps it and writes the step times 0.2 back to persistent. Each
 * Update redraws the toggle markers and sprites from persistent and sets the primary source's
 * volume to music times master. GoBack and the back input save before fading to Title; Controls,
 * Avatar and Reticle fade to their own scenes without saving.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsScript : CameraFadeBehavior
{
    public GameObject ControlsObject;
    public GameObject EliteButtonObject;

    public Image MasterVolumeImage;
    public Image MusicVolumeImage;
    public Image SoundEffectVolumeImage;
    public Image DifficultyVolumeImage;

    public AudioHelper AudioClips;

    /// <summary>
    /// Indexed by a volume step from 0 to 5, so it needs at least six sprites; ThreeImages holds
    /// one sprite each for Easy, Normal and Hard.
    /// </summary>
    public Sprite[] FiveImages;
    public Sprite[] ThreeImages;

    /// <summary>
    /// Volume steps from 0 to 5; each persistent volume equals its step times 0.2.
    /// </summary>
    int master;
    int music;
    int sounds;

    public Text ClockToggleText;
    public Text MouseToggleText;
    public Text ControllerToggleText;
    public Text EliteToggleText;

    public override void NextScene()
    {
        SceneManager.LoadSceneAsync(nextScene);
    }

    /// <summary>
    /// Only reachable when AllowAllChampionsToggle is set, since Start hides the button otherwise.
    /// </summary>
    public void ToggleElite ()
    {
        AudioManager.Instance.PlayButtonClick();
        PlayerManager.Instance.persistent.AllChampions = !PlayerManager.Instance.persistent.AllChampions;
    }

    public void ToggleClock()
    {
        AudioManager.Instance.PlayButtonClick();
        PlayerManager.Instance.persistent.ShowClock = !PlayerManager.Instance.persistent.ShowClock;     
    }

	public void ToggleMouseLock()
	{
		AudioManager.Instance.PlayButtonClick();
		PlayerManager.Instance.persistent.LockCursor = !PlayerManager.Instance.persistent.LockCursor;
	}

    /// <summary>
    /// Swaps between MouseKeyboardNoAim and Controller, and any other input type becomes
    /// MouseKeyboardNoAim; unlike the other toggles, it plays no click.
    /// </summary>
    public void ToggleInput()
    {
        if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
        {
            PlayerManager.Instance.persistent.inputType = InputType.Controller;
        } else {
            PlayerManager.Instance.persistent.inputType = InputType.MouseKeyboardNoAim;
        }
    }

    public void Cheat() {
		AudioManager.Instance.PlayButtonClick();
    }

    public void Controls()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "Help";
        StartFadeOut(false);
    }

    public void Avatar()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "AvatarSelector";
        StartFadeOut(false);
    }

    public void Reticle()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "ReticleSelector";
        StartFadeOut(false);
    }

    public void IncDifficulty()
    {
        AudioManager.Instance.PlayButtonClick();
        // The guard stops at Hard, so the modulo never wraps and the difficulty moves up one enum
        // value.
        if (PlayerManager.Instance.persistent.Difficulty < Difficulty.Hard)
        {
            PlayerManager.Instance.persistent.Difficulty = (Difficulty)(((int)PlayerManager.Instance.persistent.Difficulty + 1) % 3);
        }
    }

    public void DecDifficulty()
    {
        AudioManager.Instance.PlayButtonClick();
        // The guard stops at Easy, so the difficulty moves down one enum value and never below it.
        if (PlayerManager.Instance.persistent.Difficulty > Difficulty.Easy)
        {
            PlayerManager.Instance.persistent.Difficulty = (Difficulty)(((int)PlayerManager.Instance.persistent.Difficulty - 1) % 3);
        }
    }

    public void IncMusicVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        // Clamped to the range 0 to 5; for example, step 3 goes up to 4 and is stored as 0.8.
        music++;
        if(music > 5)
        {
            music = 5;
        }
        PlayerManager.Instance.persistent.MusicVolume = ((float)music) * 0.2f;
    }

    public void DecMusicVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        music--;
        if(music < 0)
        {
            music = 0;
        }
        PlayerManager.Instance.persistent.MusicVolume = ((float)music) * 0.2f;
    }

    public void IncSoundEffectVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        sounds++;
        if (sounds > 5)
        {
            sounds = 5;
        }
        PlayerManager.Instance.persistent.SoundEffectVolume = ((float)sounds) * 0.2f;
    }

    public void DecSoundEffectVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        sounds--;
        if (sounds < 0)
        {
            sounds = 0;
        }
        PlayerManager.Instance.persistent.SoundEffectVolume = ((float)sounds) * 0.2f;
    }

    public void IncMasterVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        master++;
        if (master > 5)
        {
            master = 5;
        }
        PlayerManager.Instance.persistent.MasterVolume = ((float)master) * 0.2f;
    }

    public void DecMasterVolume()
    {
        AudioManager.Instance.PlayButtonClick();
        master--;
        if (master < 0)
        {
            master = 0;
        }
        PlayerManager.Instance.persistent.MasterVolume = ((float)master) * 0.2f;
    }

    public override void Start()
    {
        base.Start();

        if (!PlayerManager.Instance.persistent.AllowAllChampionsToggle) {
            EliteButtonObject.SetActive(false);
        }

        AudioManager.Instance.Initialize(AudioClips);
        // RoundToInt recovers the step even when the division is slightly off; for example, 0.6 /
        // 0.2 may give 2.9999, which still rounds to 3.
        master = Mathf.RoundToInt(PlayerManager.Instance.persistent.MasterVolume / 0.2f);
        music = Mathf.RoundToInt(PlayerManager.Instance.persistent.MusicVolume / 0.2f);
        sounds = Mathf.RoundToInt(PlayerManager.Instance.persistent.SoundEffectVolume / 0.2f);
        UpdateImages();
    }

    public void GoBack()
    {
        AudioManager.Instance.PlayButtonClick();
        GoBackNoSound();
    }

    public void GoBackNoSound()
    {
        // Saves before fading, so settings changed here are written; the back input takes this
        // path without a click.
        PlayerManager.Instance.Save();
        nextScene = "Title";
        StartFadeOut(false);
    }

    public override void Update()
    {   
        base.Update();
        if (InputManager.Current.IsButtonDown(InputManager.ButtonType.MenuBack))
        {
            GoBackNoSound();
        }
        // Applied every frame, so volume changes are heard at once; for example, music 0.8 with
        // master 0.6 gives 0.48.
        AudioManager.Instance.GetPrimarySource().volume = PlayerManager.Instance.persistent.MusicVolume * PlayerManager.Instance.persistent.MasterVolume;
        UpdateImages();
	}

    void UpdateImages()
    {
        // Each toggle label shows "y" when the setting is on and a space when it is off.
        if (PlayerManager.Instance.persistent.ShowClock)
        {
            ClockToggleText.text = "y";
        } else
        {
            ClockToggleText.text = " ";
        }

		if (PlayerManager.Instance.persistent.LockCursor)
		{
			MouseToggleText.text = "y";
		}
		else
		{
			MouseToggleText.text = " ";
		}

        if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
        {
            ControllerToggleText.text = "y";
        } else
        {
            ControllerToggleText.text = " ";
        }

        if (PlayerManager.Instance.persistent.AllChampions)
        {
            EliteToggleText.text = "y";
        } else
        {
            EliteToggleText.text = " ";
        }


        MasterVolumeImage.sprite = IntToSprite(master);
        MusicVolumeImage.sprite = IntToSprite(music);
        SoundEffectVolumeImage.sprite = IntToSprite(sounds);
        DifficultyVolumeImage.sprite = DiffcultyToSprite(PlayerManager.Instance.persistent.Difficulty);
    }

    /// <summary>
    /// Returns null for any value other than Easy, Normal or Hard.
    /// </summary>
    Sprite DiffcultyToSprite(Difficulty d)
    {
        switch (d)
        {
		case Difficulty.Easy:
                return ThreeImages[0];
		case Difficulty.Normal:
                return ThreeImages[1];
		case Difficulty.Hard:
                return ThreeImages[2];        
        }
        return null;
    }
    

    /// <summary>
    /// No clamping here; the Inc and Dec handlers keep level within 0 to 5.
    /// </summary>
    Sprite IntToSprite(int level)
    {
        return FiveImages[level];
    }
}
