/*
 * Runs a console with two behaviours. On level 0, using it stores the player's return position and
 * loads the Stats scene. On other levels, opening it drops the console one unit, and while it is
 * open each Update draws the control hint, applies the Ability button to the selected option
 * (lights, scrubbers or this level's code value) and shows that option's sprites. Compute cycles
 * the selected option. Closing plays a sound, raises the console back and, on level 9, checks the
 * code values of levels 1 to 9 to unlock ship 5 once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShipUnlockConsole : ConsoleScript
{
    public Sprite[] Options;
    public Sprite[] StateStates;
    public Sprite[] OnOff;
    public SpriteRenderer Option;
    public SpriteRenderer State;

    /// <summary>
    /// Starts at Lights, the enum's first value; Count is only the wrap-around bound and is never a
    /// selectable option.
    /// </summary>
    private OptionsName currentOption;
    
    private enum OptionsName
    {
        Lights,
        Scrubber,
        Code,
        Count,
    }

    public override void Start()
    {
        base.Start();
        distanceToSwitch = 4;
    }

    protected override void Compute()
    {
        // Advances to the next option and wraps: from Code (2), 2 + 1 = 3 and 3 % 3 = 0 gives
        // Lights.
        int i = (int) currentOption;
        int max = (int) OptionsName.Count;
        i = (i + 1) % max;
        currentOption = (OptionsName)i;
    }

    protected override void Deinteracted()
    {
        base.Deinteracted();
        // Acts only when the state reads Open after the base handler returns, and undoes the
        // one-unit drop made in Interacted.
        if (state == ConsoleState.Open)
        {
            AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = false;
            clipInfo.Origin = transform.position;
            clipInfo.SoundEffect = SoundEffects.ConsoleClose;
            clipInfo.Category = AudioClipCategory.Interaction;
            AudioManager.Instance.PlayClip(clipInfo);

            Vector3 pos = gameObject.transform.position;
            pos.y += 1;
            gameObject.transform.position = pos;
            ProcessState();
        }
    }

    protected override void Interacted()
    {
        if (PlayerManager.Instance.CurrentLevel == 0)
        {
            // Takes the last entry of pastLocations, so the list must hold at least one location
            // here.
            PlayerManager.Instance.PlayerReturnPostion = PlayerManager.Instance.pastLocations[PlayerManager.Instance.pastLocations.Count - 1];
            SceneManager.LoadSceneAsync("Stats");
        }
        else
        {
            // Lowering only from Closed, before base.Interacted, pairs with the one-unit raise in
            // Deinteracted so the console ends up back at its resting height.
            if (state == ConsoleState.Closed)
            {
                Vector3 pos = gameObject.transform.position;
                pos.y -= 1;
                gameObject.transform.position = pos;
            }

            base.Interacted();
        }
    }
    
    public override void Update()
    {
        base.Update();
        if (PlayerManager.Instance.CurrentLevel == 0)
        {
            // Level 0 has no options panel; there the console only leads to the Stats scene.
            return;
        }
        if (state == ConsoleState.Open && showText)
        {
            Vector3 pos = transform.position;
            pos.y += 1;
            if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
            {
                // The id instanceID + 1 matches the one ProcessState passes when it hides this
                // text.
                PlayerManager.Instance.ShowText(Strings.ConsoleControls, pos, showText, instanceID + 1, true);
            }
            else
            {
                PlayerManager.Instance.ShowText(Strings.ConsoleControlsKeyboard, pos, showText, instanceID + 1, true);
            }

            if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Ability))
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = false;
                clipInfo.Origin = transform.position;
                clipInfo.SoundEffect = SoundEffects.ValueChange;
                clipInfo.Category = AudioClipCategory.Interaction;
                clipInfo.VolumeAdjust = 1.0f;
                AudioManager.Instance.PlayClip(clipInfo);

                switch(currentOption)
                {
                    case OptionsName.Lights:
                    LevelManager.Instance.ToggleLights();
                    break;
                    
                    case OptionsName.Scrubber:
                    LevelManager.Instance.ToggleScrubbers();
                    break;

                    case OptionsName.Code:
                    // Cycles this level's code value through 0, 1, 2 and back to 0 (2 + 1 = 3, 3 %
                    // 3 = 0).
                    PlayerManager.Instance.ComputeStates[PlayerManager.Instance.CurrentLevel] = 
                    (PlayerManager.Instance.ComputeStates[PlayerManager.Instance.CurrentLevel] + 1) % 3;
                    break;
                }
            }

            // Refreshes the sprites every frame while open, so changes to lights, scrubbers or the
            // code value show at once. OnOff[1] means on and OnOff[0] off, and code values 0 to 2
            // index StateStates directly.
            switch (currentOption)
            {
                case OptionsName.Lights:
                Option.sprite = Options[0];
                if (LevelManager.Instance.CurrentStats.LightsOn)
                {
                    State.sprite = OnOff[1];
                }
                else
                {
                    State.sprite = OnOff[0];
                }
                break;

                case OptionsName.Scrubber:
                Option.sprite = Options[1];
                if (LevelManager.Instance.CurrentStats.ScrubbersOn)
                {
                    State.sprite = OnOff[1];
                }
                else
                {
                    State.sprite = OnOff[0];
                }
                break;

                case OptionsName.Code:
                Option.sprite = Options[2];
                if (PlayerManager.Instance.ComputeStates[PlayerManager.Instance.CurrentLevel] == 0)
                {
                    State.sprite = StateStates[0];
                }
                else if (PlayerManager.Instance.ComputeStates[PlayerManager.Instance.CurrentLevel] == 1)
                {
                    State.sprite = StateStates[1];
                }
                else if (PlayerManager.Instance.ComputeStates[PlayerManager.Instance.CurrentLevel] == 2)
                {
                    State.sprite = StateStates[2];
                }
                break;
            }
        }
    }

    private void ProcessState()
    {
        // Hides the control hint that Update shows.
        PlayerManager.Instance.ShowText(Strings.ConsoleControls, Vector2.zero, false, instanceID + 1, true);

        if (PlayerManager.Instance.CurrentLevel == 9)
        {
            // Each of levels 1 to 9 must hold one fixed code value. The unlock fires only while
            // ship 5 is still locked, so the achievement is shown once.
            if (PlayerManager.Instance.ComputeStates[1] == 0 &&
                PlayerManager.Instance.ComputeStates[2] == 1 &&
                PlayerManager.Instance.ComputeStates[3] == 2 &&
                PlayerManager.Instance.ComputeStates[4] == 1 &&
                PlayerManager.Instance.ComputeStates[5] == 2 &&
                PlayerManager.Instance.ComputeStates[6] == 0 &&
                PlayerManager.Instance.ComputeStates[7] == 2 &&
                PlayerManager.Instance.ComputeStates[8] == 0 &&
                PlayerManager.Instance.ComputeStates[9] == 1 &&
                !PlayerManager.Instance.persistent.UnlockedShip[5])
            {
                PlayerManager.Instance.ShowAchievement(PlayerManager.AchievementType.UnlockShip, 5);
                PlayerManager.Instance.persistent.UnlockedShip[5] = true;
                PlayerManager.Instance.persistent.HasUpgrades = true;
            }
        }
    }
}
