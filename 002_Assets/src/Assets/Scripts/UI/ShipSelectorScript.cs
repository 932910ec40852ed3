/*
 * Runs the ship and starting-ammo selection screen on top of CameraFadeBehavior. Awake picks the
 * scene that follows: the upgrade screen when persistent upgrades exist, otherwise PlayerManager's
 * scene. It also rewrites UpgradeTypeAvailable from the player level. Start hides locked ships and
 * ammo, fills the descriptions, and then either shows the first ship or, in Daily mode, jumps
 * straight into a seeded random loadout. ShipSelector and AmmoSelector store selectedIndex and
 * startFireType and move the highlight markers, and Play copies them into PlayerManager before
 * fading out to NextScene. Enter and Exit fill and clear the info panel that Update shows while
 * View is pressed or held.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShipSelectorScript : CameraFadeBehavior
{
    public Text levelNumber;
    public Sprite lockSprite;

    public Text ShipTitle;
    public Text AbilityType;
    public Text ShotType;
    public Text ShotDamage;
    public Text ShotRate;
    public Text UnlockDescription;
    public Text playTextBlock;

    public GameObject InfoPanel;
    public Text InfoTitle;
    public Text InfoText;
    public Image InfoImage;

    public Image Ship1;
    public Image Ship2;
    public Image Ship3;
    public Image Ship4;
    public Image Ship5;
    public Image Ship6;

    public Sprite OneStar;
    public Sprite TwoStar;
    public Sprite ThreeStar;
    public Sprite FourStar;
    public Sprite FiveStar;

    /// <summary>
    /// SetMaxValues fills these ranges from ShipPrefabs. The maxima start at 0 and the minima at
    /// float.MaxValue, so the first prefab sets both ends; with an empty list the minima stay at
    /// float.MaxValue.
    /// </summary>
    private float speedMax;
    private float healthMax;
    private float ammoMax;
    private float bombMax;
    private float speedMin = float.MaxValue;
    private float healthMin = float.MaxValue;
    private float ammoMin = float.MaxValue;
    private float bombMin = float.MaxValue;

    public Image HealthBars;
    public Image SpeedBars;
    public Image AmmoBars;
    public Image BombBars;

    /// <summary>
    /// Indexed by the same ship index used by ShipTitles, ShipSelector, Enter and Play.
    /// </summary>
    public List<GameObject> ShipPrefabs;
    /// <summary>
    /// AmmoImages is indexed by a FireType cast to int, and AmmoDescriptions runs parallel to it;
    /// Start requires AmmoDescriptions to be at least as long as AmmoImages.
    /// </summary>
    public List<GameObject> AmmoImages;
    public List<ShipBox> AmmoDescriptions;
    public Transform selectionImage;
    public Transform ammoImage;
    /// <summary>
    /// Stays at the enum's zero value until AmmoSelector runs, which matches the AmmoImages[0]
    /// highlight that Start sets; its int value is always the index of the highlighted ammo button.
    /// </summary>
    FireType startFireType;

    /// <summary>
    /// Starts at 0, matching SetCurrentValues(0) and the Ship1 highlight set in Start.
    /// </summary>
    int selectedIndex;
    public AudioHelper AudioClips;

    public override void NextScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( nextScene );
    }

    /// <summary>
    /// doFade and nextScene are set before base.Awake runs, so they are already in place when it
    /// executes.
    /// </summary>
    public override void Awake()
    {
        if( PlayerManager.Instance.Mode == GameMode.Daily )
        {
            doFade = false;
        }

        if( PlayerManager.Instance.persistent.HasUpgrades )
        {
            nextScene = "UpgradeSelector";
        }
        else
        {
            nextScene = PlayerManager.Instance.SceneName;
        }

        base.Awake();

        // For level L above 1, entries 0 to L-2 become 1 (within array bounds), entries from L
        // upward become 0, and entry L-1 is left unchanged. Example: level 3 with a length-6 array
        // sets [0] and [1] to 1, keeps [2], and zeroes [3] to [5]. At level 1 or below nothing
        // changes.
        if( PlayerManager.Instance.persistent.PlayerLevel > 1 )
        {
            for( int i = 0; i < PlayerManager.Instance.persistent.PlayerLevel - 1; i++ )
            {
                if( i < PlayerManager.Instance.persistent.UpgradeTypeAvailable.Length )
                {
                    PlayerManager.Instance.persistent.UpgradeTypeAvailable[ i ] = 1;
                }
            }

            // Now clear the upper bits
            for( int i = PlayerManager.Instance.persistent.PlayerLevel; i < PlayerManager.Instance.persistent.UpgradeTypeAvailable.Length; i++ )
            {
                PlayerManager.Instance.persistent.UpgradeTypeAvailable[ i ] = 0; // Clear the bits above the current level because this will enable them and noone will ever unlock them
            }
        }
    }

    public override void Start()
    {
        InfoImage.gameObject.SetActive( false );

        AudioManager.Instance.Initialize( AudioClips );
        AudioManager.Instance.PlayMusic( Music.MainMenu );

        // The ranges are gathered first, then the first ship's stats are shown as the default.
        SetMaxValues();
        SetCurrentValues( 0 );

        // Ship1 is always shown; buttons 2 to 6 are hidden when UnlockedShip entries 1 to 5 are
        // false.
        if( !PlayerManager.Instance.persistent.UnlockedShip[ 1 ] )
        {
            Ship2.gameObject.SetActive( false );
        }

        if( !PlayerManager.Instance.persistent.UnlockedShip[ 2 ] )
        {
            Ship3.gameObject.SetActive( false );
        }

        if( !PlayerManager.Instance.persistent.UnlockedShip[ 3 ] )
        {
            Ship4.gameObject.SetActive( false );
        }

        if( !PlayerManager.Instance.persistent.UnlockedShip[ 4 ] )
        {
            Ship5.gameObject.SetActive( false );
        }

        if( !PlayerManager.Instance.persistent.UnlockedShip[ 5 ] )
        {
            Ship6.gameObject.SetActive( false );
        }

        // Ammo index 0 is never hidden; any index from 1 up is hidden while its DeathsByFireType
        // count is below AmmoUnlockCount. The bound of 30 together with AmmoImages.Count limits
        // which entries are touched.
        for( int i = 1; i < 30; i++ )
        {
            if( i < AmmoImages.Count )
            {
                if( PlayerManager.Instance.persistent.DeathsByFireType[ i ] < PlayerManager.Instance.AmmoUnlockCount )
                {
                    AmmoImages[ i ].SetActive( false );
                }

                AmmoDescriptions[ i ].Description = PlayerManager.Instance.AmmoTitles[ i ];
            }
        }

        // This second pass also covers index 0 and assigns the same titles again to indices 1 and
        // above.
        for( int i = 0; i < 30; i++ )
        {
            if( i < AmmoImages.Count )
            {
                AmmoDescriptions[ i ].Description = PlayerManager.Instance.AmmoTitles[ i ];
            }
        }

        playTextBlock.text = Strings.Next;

        // In Daily mode PlayDaily loads the scene at once, so base.Start and the default
        // highlights are skipped.
        if( PlayerManager.Instance.Mode == GameMode.Daily )
        {
            PlayDaily();
        }
        else
        {
            ShotType.text = AmmoDescriptions[ 0 ].Description;
            Ship1.GetComponent<ButtonInteractionScript>().ShowAsSelected = true;
            AmmoImages[ 0 ].GetComponent<ButtonInteractionScript>().ShowAsSelected = true;
            base.Start();
        }
    }

    /// <summary>
    /// Returns to Stage1Levels through the fade-out instead of continuing forward.
    /// </summary>
    public void Back()
    {
        AudioManager.Instance.PlayButtonClick();
        nextScene = "Stage1Levels";
        StartFadeOut( false );
    }

    public override void Update()
    {
        base.Update();

        // The panel is visible only while View is down or held. When InfoText is empty (after
        // Exit, or before any Enter), a placeholder prompt is shown with no image.
        if( InputManager.Current.IsButtonDown( InputManager.ButtonType.View ) || InputManager.Current.IsButtonHeld( InputManager.ButtonType.View ) )
        {
            InfoPanel.SetActive( true );

            if( InfoText.text == string.Empty )
            {
                InfoImage.sprite = null;

                InfoText.text = "Highlight an item to see its details.";
            }
        }
        else
        {
            InfoPanel.SetActive( false );
        }

        if( InputManager.Current.IsButtonDown( InputManager.ButtonType.MenuBack ) )
        {
            Back();
        }
    }

    /// <summary>
    /// ShipPrefab is assigned before ResetShipStats, and SelectedShipIndex before
    /// ShipSpecificPowerup, so each call runs after its value is in place. The starting part count
    /// is copied from TransferPadPartCount.
    /// </summary>
    public virtual void Play()
    {
        AudioManager.Instance.PlayButtonClick();

        PlayerManager.Instance.ShipPrefab = ShipPrefabs[ selectedIndex ];
        PlayerManager.Instance.ResetShipStats();

        PlayerManager.Instance.SelectedShipIndex = selectedIndex;
        PlayerManager.Instance.ShipSpecificPowerup();

        PlayerManager.Instance.SetCurrentFireType( startFireType );
        PlayerManager.Instance.InitialAmmo = startFireType;
        PlayerManager.Instance.InitialPartCount = PlayerManager.Instance.TransferPadPartCount;

        StartFadeOut( false );
    }

    /// <summary>
    /// Skips the selection entirely: ship 0 with FireType.Basic. NextScene is called directly
    /// instead of StartFadeOut, so there is no fade.
    /// </summary>
    public void PlayDefaults()
    {
        PlayerManager.Instance.ShipPrefab = ShipPrefabs[ 0 ];

        PlayerManager.Instance.Initialize( false, false );

        PlayerManager.Instance.SetCurrentFireType( FireType.Basic );
        PlayerManager.Instance.InitialAmmo = FireType.Basic;
        PlayerManager.Instance.InitialPartCount = PlayerManager.Instance.TransferPadPartCount;

        CameraFilterPack_Colors_Brightness.ChangeBrightness = 0.0f;

        nextScene = PlayerManager.Instance.SceneName;

        NextScene();
    }

    public void PlayDaily()
    {
        // Seeding from the UTC date gives the same sequence of ship, ammo and bonus cards for the
        // whole day. The explicit cast keeps only the low 32 bits of the tick count in an
        // unchecked context.
        UnityEngine.Random.InitState( ( int )DateTime.UtcNow.Date.Ticks );

        // Range with int arguments excludes its upper bound, so this yields 0 to Count-1.
        int shipIndex = UnityEngine.Random.Range( 0, ShipPrefabs.Count );
        PlayerManager.Instance.ShipPrefab = ShipPrefabs[ shipIndex ];
        PlayerManager.Instance.ResetShipStats();

        PlayerManager.Instance.Initialize( false, false );

        // Produces 0 to 11, cast to FireType. This local hides the startFireType field.
        FireType startFireType = ( FireType )UnityEngine.Random.Range( 0, 12 );

        PlayerManager.Instance.SetCurrentFireType( startFireType );
        PlayerManager.Instance.InitialAmmo = startFireType;

        // extra bonuses for all
        for( int i = 0; i < 5; i++ )
        {
            // Each of the five drawn cards grants all four of its bonuses and is then removed from
            // MasterDeck, so no card is drawn twice. The removal changes the shared deck itself.
            Card bonusCard = PlayerManager.Instance.MasterDeck.Cards[ UnityEngine.Random.Range( 0, PlayerManager.Instance.MasterDeck.Cards.Count ) ];
            PlayerManager.Instance.GiveBonus( bonusCard.MainBonus );
            PlayerManager.Instance.GiveBonus( bonusCard.OptionalBonus1 );
            PlayerManager.Instance.GiveBonus( bonusCard.OptionalBonus2 );
            PlayerManager.Instance.GiveBonus( bonusCard.OptionalBonus3 );
            PlayerManager.Instance.MasterDeck.Cards.Remove( bonusCard );
        }

        CameraFilterPack_Colors_Brightness.ChangeBrightness = 0.0f;

        nextScene = PlayerManager.Instance.SceneName;

        DebugHelper.StartLevel = 1;

        NextScene();
    }

    /// <summary>
    /// The previous button is unhighlighted through the old startFireType before the field is
    /// overwritten; reversing these steps would leave the old highlight on. The marker moves to
    /// whichever object the EventSystem has selected, which is taken to be the button that was
    /// pressed.
    /// </summary>
    public void AmmoSelector( int idx )
    {
        AmmoImages[ ( int )startFireType ].GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        AmmoImages[ idx ].GetComponent<ButtonInteractionScript>().ShowAsSelected = true;

        AudioManager.Instance.PlayButtonClick();
        startFireType = ( FireType )( idx );

        ShotType.text = AmmoDescriptions[ idx ].Description;
        ShotType.color = PlayerManager.Instance.AccentFontColor;

        ammoImage.position = eventSystem.currentSelectedGameObject.transform.position;
    }

    /// <summary>
    /// All six ship highlights are cleared, and only the EventSystem's selected object is
    /// highlighted again.
    /// </summary>
    public void ShipSelector( int idx )
    {
        AudioManager.Instance.PlayButtonClick();
        SetCurrentValues( idx );
        selectedIndex = idx;

        // reset all
        Ship1.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        Ship2.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        Ship3.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        Ship4.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        Ship5.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;
        Ship6.GetComponent<ButtonInteractionScript>().ShowAsSelected = false;

        // turn it back on for just this one
        eventSystem.currentSelectedGameObject.GetComponent<ButtonInteractionScript>().ShowAsSelected = true;
        selectionImage.position = eventSystem.currentSelectedGameObject.transform.position;
    }

    /// <summary>
    /// Star sprites are chosen only for stat values 1 to 5; any other value keeps the sprite from
    /// the previous ship. AbilityType shows the upgrade slot count, and ShotDamage shows the name
    /// of the default fire class.
    /// </summary>
    void SetCurrentValues( int idx )
    {
        ShipTitle.text = PlayerManager.Instance.ShipTitles[ idx ];
        ShipTitle.color = PlayerManager.Instance.AccentFontColor;

        PlayerScript ship = ShipPrefabs[ idx ].GetComponent<PlayerScript>();

        switch( ship.HealthStat )
        {
        case 1:
            HealthBars.sprite = OneStar;
            break;
        case 2:
            HealthBars.sprite = TwoStar;
            break;
        case 3:
            HealthBars.sprite = ThreeStar;
            break;
        case 4:
            HealthBars.sprite = FourStar;
            break;
        case 5:
            HealthBars.sprite = FiveStar;
            break;
        }

        HealthBars.color = PlayerManager.Instance.AccentFontColor;

        switch( ship.SpeedStat )
        {
        case 1:
            SpeedBars.sprite = OneStar;
            break;
        case 2:
            SpeedBars.sprite = TwoStar;
            break;
        case 3:
            SpeedBars.sprite = ThreeStar;
            break;
        case 4:
            SpeedBars.sprite = FourStar;
            break;
        case 5:
            SpeedBars.sprite = FiveStar;
            break;
        }

        SpeedBars.color = PlayerManager.Instance.AccentFontColor;

        switch( ship.AmmoStat )
        {
        case 1:
            AmmoBars.sprite = OneStar;
            break;
        case 2:
            AmmoBars.sprite = TwoStar;
            break;
        case 3:
            AmmoBars.sprite = ThreeStar;
            break;
        case 4:
            AmmoBars.sprite = FourStar;
            break;
        case 5:
            AmmoBars.sprite = FiveStar;
            break;
        }

        AmmoBars.color = PlayerManager.Instance.AccentFontColor;

        switch( ship.BombStat )
        {
        case 1:
            BombBars.sprite = OneStar;
            break;
        case 2:
            BombBars.sprite = TwoStar;
            break;
        case 3:
            BombBars.sprite = ThreeStar;
            break;
        case 4:
            BombBars.sprite = FourStar;
            break;
        case 5:
            BombBars.sprite = FiveStar;
            break;
        }

        BombBars.color = PlayerManager.Instance.AccentFontColor;

        AbilityType.text = ship.UpgradeSlots.ToString();
        AbilityType.color = PlayerManager.Instance.AccentFontColor;

        ShotRate.text = FireRateToString( ship.DefaultFireRate );
        ShotRate.color = PlayerManager.Instance.AccentFontColor;

        ShotDamage.text = ship.DefaultFireClass.ToString();
        ShotDamage.color = PlayerManager.Instance.AccentFontColor;
    }

    /// <summary>
    /// Any rate not listed here maps to an empty string.
    /// </summary>
    private string FireRateToString( FireRate fr )
    {
        switch( fr )
        {
        case FireRate.Single:
            return "Single fire";

        case FireRate.Double:
            return "Double fire";

        case FireRate.SemiSingle:
            return "Quick double fire";

        case FireRate.SemiDouble:
            return "Rapid double fire";

        case FireRate.Full:
            return "Reckless double fire";
        }

        return string.Empty;
    }

    /// <summary>
    /// Every prefab must carry both a PlayerScript and a PlayerHealthScript, because both are read
    /// here without a null check.
    /// </summary>
    private void SetMaxValues()
    {
        foreach( GameObject shipPrefab in ShipPrefabs )
        {
            PlayerScript ps = shipPrefab.GetComponent<PlayerScript>();
            PlayerHealthScript phs = shipPrefab.GetComponent<PlayerHealthScript>();

            if( phs.MaxHealth > healthMax )
            {
                healthMax = phs.MaxHealth;
            }

            if( phs.MaxHealth < healthMin )
            {
                healthMin = phs.MaxHealth;
            }

            if( ps.speed > speedMax )
            {
                speedMax = ps.speed;
            }

            if( ps.speed < speedMin )
            {
                speedMin = ps.speed;
            }

            if( ps.DefaultMaxAmmoCount > ammoMax )
            {
                ammoMax = ps.DefaultMaxAmmoCount;
            }

            if( ps.DefaultMaxAmmoCount < ammoMin )
            {
                ammoMin = ps.DefaultMaxAmmoCount;
            }

            if( ps.DefaultMaxBombCount > bombMax )
            {
                bombMax = ps.DefaultMaxBombCount;
            }

            if( ps.DefaultMaxBombCount < bombMin )
            {
                bombMin = ps.DefaultMaxBombCount;
            }
        }
    }

    /// <summary>
    /// For ships, i runs from 0 to 5 and the sprite is copied from the matching button; any other i
    /// keeps the previous sprite but still reads the title lists. SetNativeSize resizes the image
    /// to fit whichever sprite ends up in it.
    /// </summary>
    public void Enter( int i, bool isShip )
    {
        InfoImage.gameObject.SetActive( true );

        if( isShip )
        {
            switch( i )
            {
            case 0:
                InfoImage.sprite = Ship1.GetComponent<UnityEngine.UI.Image>().sprite;
                break;

            case 1:
                InfoImage.sprite = Ship2.GetComponent<UnityEngine.UI.Image>().sprite;
                break;

            case 2:
                InfoImage.sprite = Ship3.GetComponent<UnityEngine.UI.Image>().sprite;
                break;

            case 3:
                InfoImage.sprite = Ship4.GetComponent<UnityEngine.UI.Image>().sprite;
                break;

            case 4:
                InfoImage.sprite = Ship5.GetComponent<UnityEngine.UI.Image>().sprite;
                break;

            case 5:
                InfoImage.sprite = Ship6.GetComponent<UnityEngine.UI.Image>().sprite;
                break;
            }

            InfoTitle.text = PlayerManager.Instance.ShipTitles[ i ];
            InfoText.text = PlayerManager.Instance.ShipDescriptions[ i ];
        }
        else
        {
            // The title comes from the ShipBox entry, while the body comes from PlayerManager's
            // separate AmmoDescriptions list of the same name.
            InfoImage.sprite = AmmoImages[ i ].GetComponent<UnityEngine.UI.Image>().sprite;
            InfoTitle.text = AmmoDescriptions[ i ].Description;
            InfoText.text = PlayerManager.Instance.AmmoDescriptions[ i ];
        }

        InfoImage.SetNativeSize();
    }

    /// <summary>
    /// Clearing InfoText is what makes Update show its placeholder the next time View is used.
    /// </summary>
    public void Exit()
    {
        InfoTitle.text = string.Empty;
        InfoText.text = string.Empty;
        InfoImage.gameObject.SetActive( false );
    }
}
