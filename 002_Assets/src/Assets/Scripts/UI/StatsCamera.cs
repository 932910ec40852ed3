/*
 * Shows the player's profile and statistics, and routes to related menus. Start chooses between
 * the platform gamer picture and a sprite avatar, resizes the inherited text lists, and fills the
 * rank, XP and stat fields from PlayerManager.persistent. The Reticle, Avatar and Records buttons
 * set nextScene and fade out; the back path saves first, and Update maps MenuBack to GoBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StatsCamera : CameraFadeBehavior
{
    public List<Sprite> AvatarImages;
    public List<Sprite> RankImages;
    public List<Sprite> ReticleImages;

    public Image AvatarImage;
    public RawImage AvatarRawImage;
    public Image RankImage;

    public Text NameText;
    public Text RankText;
    public Text XPText;
    public Text AttemptsText;
    public Text DeathsText;
    public Text KillsText;
    public Text EscapesText;
    public Text VictoriesText;
    public Text AccuracyText;
    public Text CompletionText;
    public Text TotalTimeText;
    public Text BestTimeText;
    public Text EnemiesText;

    public override void Start()
    {
        // A CurrentAvatar of -1 selects the gamer picture texture; any other value is used as an
        // index into AvatarImages.
        if( PlayerManager.Instance.persistent.CurrentAvatar == -1 )
        {
            AvatarRawImage.texture = XBoxManager.Instance.gamerPic;

            AvatarImage.gameObject.SetActive( false );
            AvatarRawImage.gameObject.SetActive( true );
        }
        else
        {
            AvatarImage.sprite = AvatarImages[ PlayerManager.Instance.persistent.CurrentAvatar ];
            AvatarRawImage.gameObject.SetActive( false );
        }

        base.Start();

        // These lists come from the base class, and their font sizes are set after base.Start has
        // run.
        foreach( Text t in TextToPrimaryColor )
        {
            t.fontSize = 26;
        }

        foreach( Text t in TextToAccentColor )
        {
            t.fontSize = 26;
        }

        int level = PlayerManager.Instance.GetPlayerLevel();
        string rank = PlayerManager.Instance.GetPlayerLevelName( level );

        // Levels 1 to 24 map to sprites 0 to 23; anything above 24 is clamped to the last one.
        // Example: level 30 uses index 23.
        RankImage.sprite = RankImages[ level <= 24 ? level - 1 : 23 ];
        RankText.text = rank;

        // Both values are truncated to int and shown with group separators; for example, 12345.7
        // appears as "12,345" in a culture that uses commas.
        XPText.text = string.Format( "{0:n0} / {1:n0}", ( int )( PlayerManager.Instance.persistent.ExperiencePoints ), ( int )( PlayerManager.Instance.persistent.NextLevelUp ) );
        AttemptsText.text = PlayerManager.Instance.persistent.Attempts.ToString();
        DeathsText.text = PlayerManager.Instance.persistent.Deaths.ToString();
        KillsText.text = PlayerManager.Instance.persistent.Kills.ToString();
        EscapesText.text = PlayerManager.Instance.persistent.Escapes.ToString();
        VictoriesText.text = PlayerManager.Instance.persistent.Victories.ToString();
        // The stored value is printed as-is with two decimals, with no scaling: 87.5 becomes
        // "87.50%".
        AccuracyText.text = string.Format( "{0:0.00}%", PlayerManager.Instance.persistent.BestAccurarcy );
        CompletionText.text = string.Format( "{0:0.00}%", PlayerManager.Instance.persistent.GameCompletion );

        TimeSpan ts = TimeSpan.FromSeconds( PlayerManager.Instance.persistent.TotalTime );
        // ToTimeString is applied to the total seconds as a double.
        TotalTimeText.text = ts.TotalSeconds.ToTimeString();

        ts = TimeSpan.FromSeconds( PlayerManager.Instance.persistent.BestTime );
        BestTimeText.text = ts.TotalSeconds.ToTimeString();

        EnemiesText.text = PlayerManager.Instance.persistent.EnemiesDiscovered.ToString();
    }

    public override void NextScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( nextScene );
    }

    public void GoBack()
    {
        AudioManager.Instance.PlayButtonClick();
        GoBackNoSound();
    }

    public void Reticle()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "ReticleSelector";
        StartFadeOut( false );
    }

    public void Avatar()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "AvatarSelector";
        StartFadeOut( false );
    }

    public void Records()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "Records";
        StartFadeOut( false );
    }

    /// <summary>
    /// Resets PlayerManager without saving and without rewriting the texts already on screen.
    /// </summary>
    public void ResetStats()
    {
        AudioManager.Instance.PlayButtonClick();
        PlayerManager.Instance.Reset();
    }

    /// <summary>
    /// Saving happens before the fade, so progress is written even when leaving without a click
    /// sound.
    /// </summary>
    public void GoBackNoSound()
    {
        PlayerManager.Instance.Save();
        nextScene = "Stage1Levels";
        StartFadeOut( false );
    }

    public override void Update()
    {
        base.Update();

        if( InputManager.Current.IsButtonDown( InputManager.ButtonType.MenuBack ) )
        {
            GoBack();
        }
    }
}
