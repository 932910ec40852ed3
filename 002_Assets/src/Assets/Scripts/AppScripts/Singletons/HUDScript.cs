/*
 * Drives the in-game HUD by polling PlayerManager and LevelManager every frame in Update and
 * writing the results into UGUI texts, sprites, colours and bar widths. Update also animates the
 * panel's size in and out through the shared offset and enterTime fields, and Hide switches that
 * animation to its outward state. Short notes for ammo, health and random messages are played with
 * TextFx animations, and their finish callbacks deactivate them again. The canUseRandom flag is
 * shared by the enemies-cleared note and ShowAchievement, so only one random note plays at a time
 * until RandomTextFinished releases it. AdjustAbilityBar is driven from outside to size the
 * cooldown bar, and GetModString formats weapon modifiers as symbols.
 */
using System;
using System.Collections.Generic;
using TextFx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only view references and display state; the values it shows are read from PlayerManager,
/// LevelManager and GameSettings.
/// </summary>
public class HUDScript : MonoBehaviour
{
    /// <summary>
    /// Shows the current ammo count, or "INF" when bullets are infinite, and its effect colour
    /// tracks how much ammo is left.
    /// </summary>
    public TextFxUGUI Ammo;
    public TextFxUGUI Bombs;
    /// <summary>
    /// Gates every note popup, but Update forces it to false on every frame in Arena mode, so
    /// setting it elsewhere has no lasting effect there.
    /// </summary>
    public bool ShowTexts = true;
    public Text TutorialText, InfoText, HealthText, PartText, StarDriveText, LivesText, DestructSwitchText, Clock, DestructionClock;
    public Image Health, CoolDown;
    /// <summary>
    /// Bars are drawn by setting a viewport's width to 296 times a fraction, so a fraction of 0.5
    /// gives a width of 148.
    /// </summary>
    public RectTransform RadiationViewPort, HealthViewPort, AmmoReloadViewPort, CoolDownViewPort, AmmoChargeViewPort;
    public Image ChargeImage;
    /// <summary>
    /// Indexed by casting the player's fire type, rate and class enums to int, so each list needs
    /// one sprite per enum value in enum order, or the lookup goes out of range.
    /// </summary>
    public List<Sprite> FireRateImages, FireClassImages, FireTypeImages;
    public Image fireRateImageA, fireRateImageB, fireTypeImageA, fireTypeImageB;
    public Text AmmoAMods, AmmoBMods;
    public TextFxUGUI fireModifierA, fireModifierB;
    public Image fireRateImageBottomA, fireRateImageBottomB;
    public Image enemyClearIndicator,
     coolDownIndicator;
    public Text levelText, overloadAmount, enemyCount;
    public TextFxUGUI ammoNoteText;
    public TextFxUGUI healthNoteText;
    public TextFxUGUI randomText;
    public Image AlternateMissile,
     AlternateBomb,
     AlternateProxBomb,
     AlternateClone,
     AlternateBubble, AlternateShield;
    /// <summary>
    /// semiWhite dims the alternate-fire icons that are not selected, transparentWhite dims the
    /// inactive ammo slot and the cooldown phase, and transparent hides slot A when only one ammo
    /// type is in use.
    /// </summary>
    Color semiWhite = new Color(1, 1, 1, .2F), transparentWhite = new Color(1, 1, 1, .4F), transparent = new Color(0, 0, 0, 0);
    Color OutColor = new Color(1, 0, 0), LowColor = new Color(1, 0.73F, 0), NormalColor = new Color(.66F, .66F, .66F);
    public Sprite Enemy_Present, Enemy_Clear;
    public Sprite Door_Locked, Door_Unlocked;
    public Image panel;
    /// <summary>
    /// shownNoEnemiesRemain latches the enemies-cleared note, and nothing in this class resets it.
    /// canUseRandom is false while a random note is playing.
    /// </summary>
    bool shownNoEnemiesRemain,
     canUseRandom = true;
    /// <summary>
    /// Update reads this to animate the panel. Hide sets GoingOut, and Update moves GoingIn to
    /// Normal once the offset reaches 0.
    /// </summary>
    HUDAnimationState animationState;

    // =======
    // Methods
    // =======
    public void Start()
    {
        // Pre-setting the note text to MaxAmmo means the full-ammo branch in Update finds the text
        // already equal at start, so it does not play the sound or the note on the first frame.
        ammoNoteText.SetText(Strings.MaxAmmo);
        // With offset -130 the panel is 1280 + 520 = 1800 wide and 720 + 520 = 1240 high. It
        // shrinks back to 1280x720 as offset rises to 0.
        panel.rectTransform.sizeDelta = new Vector2(1280 - 4 * offset, 720 - 4 * offset);
    }

    /// <summary>
    /// offset runs between -130 and 0 and scales the panel by 4 pixels per unit. An enterTime of -1
    /// means no animation timer is running.
    /// </summary>
    int offset = -130;
    float enterTime = -1;

    public void Update()
    {
        // Skips the whole frame, panel animation included, while a map is being generated.
        if (GameSettings.GeneratingMap)
            return;

        // The else-if binds to the inner if, so GoingOut animates even when enemies cannot move,
        // while GoingIn waits for EnemiesCanMove.
        if (gameObject.activeSelf)
            if (animationState == HUDAnimationState.GoingIn && PlayerManager.Instance.EnemiesCanMove)
            {
                // The first animating frame records the start time, and the eased value is then
                // computed from time elapsed since that moment.
                if (enterTime < 0)
                    enterTime = Time.time;

                // The size is applied from the previous frame's offset before the new offset is
                // computed, so the panel lags the easing by one frame.
                panel.rectTransform.sizeDelta = new Vector2(1280 - 4 * offset, 720 - 4 * offset);
                // The eased result is cast to int, truncating toward zero, so any value in the
                // range from -1 to 0 becomes exactly 0 and ends the animation.
                offset = (int) Easing.CubicEaseOut(Time.time - enterTime, -130, 130, 2);

                if (offset == 0)
                {
                    // Clearing enterTime lets the next animation record its own start time.
                    enterTime = -1;
                    animationState = HUDAnimationState.Normal;
                }
            }
            else if (animationState == HUDAnimationState.GoingOut)
            {
                if (enterTime < 0)
                    enterTime = Time.time;

                panel.rectTransform.sizeDelta = new Vector2(1280 - 4 * offset, 720 - 4 * offset);
                // GoingOut has no end state, so the offset keeps being recomputed every frame
                // after Hide.
                offset = (int) Easing.CubicEaseOut(Time.time - enterTime, 0, -130, 4);
            }
        if (PlayerManager.Instance.Mode == GameMode.Arena)
        {
            ShowTexts = false;
        }
        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
        {
            InfoText.gameObject.SetActive(false);
        }
        if (PlayerManager.Instance.Mode != GameMode.Arena)
            PartText.text = PlayerManager.Instance.TransferPadPartCount.ToString();
        // Two parts are shown as "2 / 3". The text stays empty until at least one part exists.
        if (PlayerManager.Instance.Mode != GameMode.Arena)
            if (PlayerManager.Instance.StarDriveParts > 0)
                StarDriveText.text = PlayerManager.Instance.StarDriveParts.ToString() + " / 3";
            else
                StarDriveText.text = string.Empty;

        if (PlayerManager.Instance.Mode != GameMode.Arena)
            LivesText.text = PlayerManager.Instance.Lives.ToString();

        if (PlayerManager.Instance.Mode != GameMode.Arena)
        {
            if (PlayerManager.Instance.DestructStationsActivated > 0)
                DestructSwitchText.text = PlayerManager.Instance.DestructStationsActivated.ToString() + " / 5";
            else
                DestructSwitchText.text = string.Empty;

            // At five activated stations the destruction countdown is shown, and nothing in this
            // class hides it again.
            if (PlayerManager.Instance.DestructStationsActivated == 5)
            {
                DestructionClock.gameObject.SetActive(true);
                DestructionClock.text = PlayerManager.Instance.TimeToSelfDestruct.ToTimeString();
            }
        }
        if (PlayerManager.Instance.Mode != GameMode.Arena)
            if (PlayerManager.Instance.persistent.ShowClock)
            {
                // Adds the time carried over from earlier to the time since this level started,
                // then truncates to whole seconds for display.
                int time = (int) (PlayerManager.Instance.TimeSoFar + (Time.time - LevelManager.Instance.CurrentStats.StartTime));
                Clock.text = time.ToTimeString();
            }
        // Every icon is dimmed first, and then the switch brightens only the selected one.
        // Reversing this order would leave the selection dimmed.
        AlternateMissile.color = semiWhite;
        AlternateBomb.color = semiWhite;
        AlternateProxBomb.color = semiWhite;
        AlternateClone.color = semiWhite;
        AlternateBubble.color = semiWhite;
        AlternateShield.color = semiWhite;
        switch (PlayerManager.Instance.AlternateFire)
        {
            case AlternateFireRate.Bomb:
                AlternateBomb.color = Color.white;
                break;
            case AlternateFireRate.ProximityBomb:
                AlternateProxBomb.color = Color.white;
                break;
            case AlternateFireRate.Missile:
                AlternateMissile.color = Color.white;
                break;
            case AlternateFireRate.Clone:
                AlternateClone.color = Color.white;
                break;
            case AlternateFireRate.Bubble:
                AlternateBubble.color = Color.white;
                break;
            case AlternateFireRate.Shield:
                AlternateShield.color = Color.white;
                break;
        }
        // Icons for locked alternate-fire kinds are hidden. The bomb icon's active state is never
        // changed here.
        if (PlayerManager.Instance.AllowMissiles)
            AlternateMissile.gameObject.SetActive(true);
        else
            AlternateMissile.gameObject.SetActive(false);
        if (PlayerManager.Instance.AllowProximityBombs)
            AlternateProxBomb.gameObject.SetActive(true);
        else
            AlternateProxBomb.gameObject.SetActive(false);
        if (PlayerManager.Instance.AllowClone)
            AlternateClone.gameObject.SetActive(true);
        else
            AlternateClone.gameObject.SetActive(false);
        if (PlayerManager.Instance.AllowBubble)
            AlternateBubble.gameObject.SetActive(true);
        else
            AlternateBubble.gameObject.SetActive(false);

        if (PlayerManager.Instance.CanHaveShield)
            AlternateShield.gameObject.SetActive(true);
        else
            AlternateShield.gameObject.SetActive(false);

        if (PlayerManager.Instance.Mode == GameMode.Tutorial)
            levelText.text = string.Empty;
        else
            levelText.text = PlayerManager.Instance.CurrentLevel.ToString();

        // Level 0 never shows the enemies-cleared note. Otherwise the note fires when at least one
        // enemy was created and all of them have been killed, provided the note has not shown
        // before, no random note is playing and texts are shown.
        if (PlayerManager.Instance.CurrentLevel == 0)
        {
        }
        else if (LevelManager.Instance.CurrentStats.EnemiesCreated > 0
            && LevelManager.Instance.CurrentStats.EnemiesCreated - LevelManager.Instance.CurrentStats.EnemiesKilled == 0
            && !shownNoEnemiesRemain
            && canUseRandom
            && ShowTexts
            && PlayerManager.Instance.CurrentLevel > 0)
        {
            // Claims the random-note slot. RandomTextFinished later releases canUseRandom but not
            // the latch.
            shownNoEnemiesRemain = true;
            canUseRandom = false;
            // Plays the cleared sound at the player's position in the must-hear category, the same
            // pattern the ammo and health notes use.
            AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
            clipInfo.AlterPitch = true;
            clipInfo.Origin = PlayerManager.Instance.PlayerInstance.gameObject.transform.position;
            clipInfo.SoundEffect = SoundEffects.EnemiesCleared;
            clipInfo.Category = AudioClipCategory.MustHear;
            AudioManager.Instance.PlayClip(clipInfo);
            randomText.gameObject.SetActive(true);
            randomText.SetText(Strings.EnemiesCleared);
            randomText.AnimationManager.PlayAnimation(RandomTextFinished);
        }
        // enemyCount is optional, and Unity's object truth test skips this block when it is
        // unassigned or destroyed.
        if (enemyCount)
        {
            if (PlayerManager.Instance.Mode == GameMode.Arena)
                enemyCount.text = LevelManager.Instance.CurrentStats.EnemiesKilled.ToString();
            else if (LevelManager.Instance.CurrentStats.EnemiesCreated > 0)
            {
                // The float cast avoids integer division. For example, 7 killed of 20 created
                // gives 35 and "35%", and 19 of 20 gives 95.
                var value = (float) LevelManager.Instance.CurrentStats.EnemiesKilled / LevelManager.Instance.CurrentStats.EnemiesCreated * 100;
                enemyCount.text = ((int) value).ToString() + "%";
            }
            else
                enemyCount.text = string.Empty;
        }

        // With two fire types, slot A shows the primary and slot B the secondary. The active slot
        // is drawn white and the other is dimmed to transparentWhite.
        if (PlayerManager.Instance.CanHaveTwoFireTypes)
        {
            AmmoAMods.text = GetModString(
                PlayerManager.Instance.primaryAccuracyModifier,
                PlayerManager.Instance.primarySpeedModifier,
                PlayerManager.Instance.primaryDamageModifier);

            AmmoBMods.text = GetModString(
                PlayerManager.Instance.secondaryAccuracyModifier,
                PlayerManager.Instance.secondarySpeedModifier,
                PlayerManager.Instance.secondaryDamageModifier);

            // SetNativeSize resizes each image to its new sprite's size, since the sprites in a
            // list may differ in size.
            fireTypeImageA.sprite = FireTypeImages[(int) PlayerManager.Instance.GetPrimaryFireType()];
            fireTypeImageA.SetNativeSize();
            fireTypeImageB.sprite = FireTypeImages[(int) PlayerManager.Instance.GetSecondaryFireType()];
            fireTypeImageB.SetNativeSize();
            fireRateImageA.sprite = FireRateImages[(int) PlayerManager.Instance.GetPrimaryFireRate()];
            fireRateImageA.SetNativeSize();
            fireRateImageB.sprite = FireRateImages[(int) PlayerManager.Instance.GetSecondaryFireRate()];
            fireRateImageB.SetNativeSize();
            fireRateImageBottomA.sprite = FireClassImages[(int) PlayerManager.Instance.GetPrimaryFireClass()];
            fireRateImageBottomA.SetNativeSize();
            fireRateImageBottomB.sprite = FireClassImages[(int) PlayerManager.Instance.GetSecondaryFireClass()];
            fireRateImageBottomB.SetNativeSize();

            if (PlayerManager.Instance.IsOnSecondType)
            {
                fireTypeImageA.color = transparentWhite;
                fireRateImageA.color = transparentWhite;
                fireRateImageBottomA.color = transparentWhite;

                // The modifier texts are optional. Both the UGUI colour and the TextFx colour are
                // set so they stay in step.
                if (fireModifierA)
                {
                    fireModifierA.color = transparentWhite;
                    fireModifierA.SetColour(transparentWhite);
                }

                fireTypeImageB.color = Color.white;
                fireRateImageB.color = Color.white;
                fireRateImageBottomB.color = Color.white;

                if (fireModifierB)
                {
                    fireModifierB.color = Color.white;
                    fireModifierB.SetColour(Color.white);
                }
            }
            else
            {
                fireTypeImageA.color = Color.white;
                fireRateImageA.color = Color.white;
                fireRateImageBottomA.color = Color.white;
                fireRateImageA.color = Color.white;

                if (fireModifierA)
                {
                    fireModifierA.color = Color.white;
                    fireModifierA.SetColour(Color.white);
                }

                fireTypeImageB.color = transparentWhite;
                fireRateImageB.color = transparentWhite;
                fireRateImageBottomB.color = transparentWhite;

                if (fireModifierB)
                {
                    fireModifierB.color = transparentWhite;
                    fireModifierB.SetColour(transparentWhite);
                }
            }
        }
        else // Single Ammo Type
        {
            // With a single fire type the primary is shown in slot B, and slot A is cleared and
            // made fully transparent.
            AmmoAMods.text = string.Empty;
            AmmoBMods.text = GetModString(
                PlayerManager.Instance.primaryAccuracyModifier,
                PlayerManager.Instance.primarySpeedModifier,
                PlayerManager.Instance.primaryDamageModifier);

            fireTypeImageA.sprite = null;
            fireTypeImageA.color = transparent;

            fireRateImageA.sprite = null;
            fireRateImageA.color = transparent;

            fireRateImageBottomA.sprite = null;
            fireRateImageBottomA.color = transparent;

            fireRateImageA.color = transparent;
            if (fireModifierA)
            {
                fireModifierA.color = Color.white;
                fireModifierA.SetColour(transparent);
            }

            fireTypeImageB.sprite = FireTypeImages[(int) PlayerManager.Instance.GetPrimaryFireType()];
            fireTypeImageB.SetNativeSize();
            fireRateImageB.sprite = FireRateImages[(int) PlayerManager.Instance.GetPrimaryFireRate()];
            fireRateImageB.SetNativeSize();
            fireRateImageBottomB.sprite = FireClassImages[(int) PlayerManager.Instance.GetPrimaryFireClass()];
            fireRateImageBottomB.SetNativeSize();
        }

        // Charge fraction: holding fire for 1 second gives 0.5, holding for 2 seconds or longer is
        // capped at 1, and a non-positive fireButtonDownTime gives 0.
        var diff = 1.0;
        float timeDiff = Time.time - PlayerManager.Instance.fireButtonDownTime;

        if (PlayerManager.Instance.fireButtonDownTime > 0)
        {
            diff = timeDiff / 2;

            if (diff > 1)
                diff = 1;
        }
        else
            diff = 0;

        // healthCheck divides by GetMaxHealth and is capped at 1. health divides by MaxHealth and
        // drives the bar width and the colour thresholds (up to 0.15 red, up to 0.5 yellow,
        // otherwise green).
        float healthCheck = PlayerManager.Instance.Health / PlayerManager.Instance.GetMaxHealth();
        var health = PlayerManager.Instance.Health / PlayerManager.Instance.MaxHealth;

        if (healthCheck > 1)
            healthCheck = 1;
        // Radiation is scaled against MaxHealth, so it shares the health bar's 296-pixel scale.
        var radHealth = PlayerManager.Instance.RadiationDamage / PlayerManager.Instance.MaxHealth;
        var rect = HealthViewPort.rect;
        HealthViewPort.sizeDelta = new Vector2(296 * health, rect.height);
        rect = RadiationViewPort.rect;
        RadiationViewPort.sizeDelta = new Vector2(296 * radHealth, rect.height);
        if (health <= 0.15)
        {
            Health.color = Color.red;

            // The Dead note needs health of exactly 0. The text check keeps it from replaying
            // every frame, and since HealthNoteFinished only deactivates the object, the text
            // keeps acting as a latch until it changes.
            if (PlayerManager.Instance.Health == 0 && healthNoteText.text != Strings.Dead && ShowTexts)
            {
                healthNoteText.gameObject.SetActive(true);
                healthNoteText.SetText(Strings.Dead);
                healthNoteText.color = OutColor;
                healthNoteText.AnimationManager.PlayAnimation(HealthNoteFinished);
            }
        }
        else if (health <= 0.50)
        {
            Health.color = Color.yellow;

            // The low-health note plays once on entering this band, because its text stays latched
            // until health goes back to green.
            if (PlayerManager.Instance.Health > 0 && healthNoteText.text != Strings.LowHealth && ShowTexts)
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = PlayerManager.Instance.PlayerInstance.gameObject.transform.position;
                clipInfo.SoundEffect = SoundEffects.MinAttribute;
                clipInfo.Category = AudioClipCategory.MustHear;
                AudioManager.Instance.PlayClip(clipInfo);
                healthNoteText.gameObject.SetActive(true);
                healthNoteText.SetText(Strings.LowHealth);
                healthNoteText.color = LowColor;
                healthNoteText.AnimationManager.PlayAnimation(HealthNoteFinished);
            }
        }
        else
        {
            Health.color = Color.green;
            // Clearing the text re-arms the low-health and Dead notes for the next drop.
            if (healthNoteText.text != string.Empty)
                healthNoteText.SetText(string.Empty);
        }

        // Formats both values with one decimal, for example "42.5 / 100.0".
        HealthText.text = PlayerManager.Instance.Health.ToString("F1") + " / " + PlayerManager.Instance.MaxHealth.ToString("F1");

        if (DebugHelper.InfiniteBullets || PlayerManager.Instance.InfiniteBullets)
            Ammo.SetText("INF");
        else
            Ammo.SetText(PlayerManager.Instance.GetCurrentAmmoCount().ToString());

        // The ratio uses float division, so 5 of 40 gives 0.125 (red) and 12 of 40 gives 0.3
        // (low). A zero maximum with zero ammo gives NaN, which fails both comparisons and falls
        // through to the normal branch.
        var ammoCheck = (float) PlayerManager.Instance.GetCurrentAmmoCount() / PlayerManager.Instance.MaxAmmoCount;
        if (ammoCheck < 0.15f)
        {
            Ammo.m_effect_colour = OutColor;

            // The NoAmmo note plays only at exactly zero ammo, and the text comparison stops it
            // from repeating each frame.
            if (PlayerManager.Instance.GetCurrentAmmoCount() == 0 && ammoNoteText.text != Strings.NoAmmo && ShowTexts)
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = PlayerManager.Instance.PlayerInstance.gameObject.transform.position;
                clipInfo.SoundEffect = SoundEffects.MinAttribute;
                clipInfo.Category = AudioClipCategory.MustHear;
                AudioManager.Instance.PlayClip(clipInfo);
                ammoNoteText.gameObject.SetActive(true);
                ammoNoteText.SetText(Strings.NoAmmo);
                ammoNoteText.color = OutColor;
                ammoNoteText.AnimationManager.PrepareAnimationData(ANIMATION_DATA_TYPE.COLOUR);
                ammoNoteText.AnimationManager.PlayAnimation(AmmoNoteFinished);
            }
        }
        else if (ammoCheck < 0.40f)
        {
            // The low-ammo note plays once on entering the 15 to 40 percent band and stays latched
            // by its text.
            if (PlayerManager.Instance.GetCurrentAmmoCount() > 0 && ammoNoteText.text != Strings.LowAmmo && ShowTexts)
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = PlayerManager.Instance.PlayerInstance.gameObject.transform.position;
                clipInfo.SoundEffect = SoundEffects.MinAttribute;
                clipInfo.Category = AudioClipCategory.MustHear;
                AudioManager.Instance.PlayClip(clipInfo);
                ammoNoteText.gameObject.SetActive(true);
                ammoNoteText.SetText(Strings.LowAmmo);
                ammoNoteText.color = LowColor;
                ammoNoteText.AnimationManager.PlayAnimation(AmmoNoteFinished);
            }
            Ammo.m_effect_colour = LowColor;
        }
        else
        {
            Ammo.m_effect_colour = NormalColor;

            // The full-ammo note is skipped with infinite bullets. Start's pre-set text means it
            // only plays after the count has dropped below max and refilled.
            if (PlayerManager.Instance.GetCurrentAmmoCount() == PlayerManager.Instance.MaxAmmoCount && ammoNoteText.text != Strings.MaxAmmo && ShowTexts &&
                !PlayerManager.Instance.InfiniteBullets)
            {
                AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                clipInfo.AlterPitch = true;
                clipInfo.Origin = PlayerManager.Instance.PlayerInstance.gameObject.transform.position;
                clipInfo.SoundEffect = SoundEffects.MaxAttribute;
                clipInfo.Category = AudioClipCategory.MustHear;
                AudioManager.Instance.PlayClip(clipInfo);
                ammoNoteText.gameObject.SetActive(true);
                ammoNoteText.SetText(Strings.MaxAmmo);
                ammoNoteText.color = NormalColor;
                ammoNoteText.AnimationManager.PlayAnimation(AmmoNoteFinished);
            }
            else if (PlayerManager.Instance.GetCurrentAmmoCount() < PlayerManager.Instance.MaxAmmoCount && ammoNoteText.text != string.Empty)
                ammoNoteText.SetText(string.Empty);
        }
        Bombs.text = PlayerManager.Instance.BombCount.ToString();
    }

    /// <summary>
    /// Each call first resets the bar to full width and white, then scales both durations by the
    /// player's multipliers. With next above 0, values at or above coolTime map to the ability
    /// portion and smaller values to the dimmed cooldown portion.
    /// </summary>
    public void AdjustAbilityBar(float abilityTime, float coolTime, float next)
    {
        float value = 1;
        Rect rect = CoolDownViewPort.rect;
        CoolDownViewPort.gameObject.SetActive(true);
        CoolDownViewPort.sizeDelta = new Vector2(296, rect.height);
        CoolDown.color = Color.white;
        abilityTime *= PlayerManager.Instance.AbilityLengthMultiplier;
        coolTime *= PlayerManager.Instance.AbilityCoolDownMultiplier;

        if (next > 0)
        {
            if (next >= coolTime)
            {
                // For example, with abilityTime 5, coolTime 10 and next 12, the value is (12 - 10)
                // / 5 = 0.4, giving a width of 118.4.
                value = (next - coolTime) / abilityTime;
                CoolDown.color = Color.white;
            }
            else
            {
                // For example, with coolTime 10 and next 4, the value is 1 - 0.4 = 0.6, giving a
                // dimmed width of 177.6. Any next of 0 or below leaves the bar full.
                value = 1 - next / coolTime;
                CoolDown.color = transparentWhite;
            }
            CoolDownViewPort.sizeDelta = new Vector2(296 * value, rect.height);
        }
    }

    /// <summary>
    /// There is no queue: a note arriving while another random note plays, or while texts are
    /// hidden, is dropped.
    /// </summary>
    public void ShowAchievement(string note)
    {
        if (canUseRandom && ShowTexts)
        {
            canUseRandom = false;
            randomText.gameObject.SetActive(true);
            randomText.SetText(note);
            randomText.AnimationManager.PlayAnimation(RandomTextFinished);
        }
    }

    /// <summary>
    /// The animation-finished callback passed to PlayAnimation. It hides the note but keeps its
    /// text, which still blocks a repeat.
    /// </summary>
    public void AmmoNoteFinished()
    {
        ammoNoteText.gameObject.SetActive(false);
    }

    public void HealthNoteFinished()
    {
        healthNoteText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the random note and frees the slot for ShowAchievement or the enemies-cleared note.
    /// </summary>
    public void RandomTextFinished()
    {
        randomText.gameObject.SetActive(false);
        canUseRandom = true;
    }

    /// <summary>
    /// Starts the outward panel animation, which Update runs on the following frames.
    /// </summary>
    public void Hide()
    {
        animationState = HUDAnimationState.GoingOut;
    }

    /// <summary>
    /// Builds three space-separated symbols for accuracy, speed and damage, where "." is normal,
    /// "-" is weaker and "+" is stronger. For example, Balanced, Normal and Weakened give "+ . -".
    /// A value matched by no case adds nothing.
    /// </summary>
    private string GetModString(AccuracyModifier accuracyModifier, SpeedModifier speedModifier, DamageModifier damageModifier)
    {
        var sb = string.Empty;

        switch (accuracyModifier)
        {
            case AccuracyModifier.Normal:
                sb += ".";
                break;


            case AccuracyModifier.Unbalanced:
                sb += "-";
                break;

            case AccuracyModifier.Balanced:
                sb += "+";
                break;
        }

        switch (speedModifier)
        {
            case SpeedModifier.Normal:
                sb += " .";
                break;

            case SpeedModifier.Languishing:
                sb += " -";
                break;

            case SpeedModifier.Accelerated:
                sb += " +";
                break;
        }

        switch (damageModifier)
        {
            case DamageModifier.Normal:
                sb += " .";
                break;

            case DamageModifier.Weakened:
                sb += " -";
                break;

            case DamageModifier.Strengthened:
                sb += " +";
                break;
        }

        return sb;
    }
}
