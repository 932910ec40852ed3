/*
 * Each test starts a run through Play, drives it with host commands such as "frames", "click",
 * "hold", "press" and "axis", and then reads the PlayerManager singleton, the ship's components or
 * the quoted text that Show prints. Level1 and Hub are the two starting points. Level1 skips the
 * hub, stores seed 7 for level 1 between StartMission and Next, and grants the HUD card before
 * entering the level. Hub takes the default path into the hub and can add the HUD card after it
 * loads. Count and PlayerShots count objects with Engine.AllGameObjects, by clone name or by
 * PlayerShotBase component.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Flying the ship: movement, aim, fire and ammo, alternate fire, the HUD, pause and the view screens.
public class FlyingTests
{
    static PlayerManager Pm => PlayerManager.Instance;
    /// <summary>
    /// This is a property, so it reads PlayerInstance again on every access and always names the
    /// ship that currently exists.
    /// </summary>
    static GameObject Ship => Pm.PlayerInstance;

    // Level 1 of a new run (SkipIntroLevel leaves the hub out) on a fixed seed, with the hub's HUD card; the ship has just teleported in
    static Play Level1()
    {
        // The before hook runs inside Play's constructor, ahead of the Title scene, so
        // SkipIntroLevel is already set when StartMission is clicked.
        var play = new Play(before: () => Pm.SkipIntroLevel = true).Do("frames 30", "click StartMission");
        // The seed is stored after StartMission and before Next, so level 1 is built from 7. The
        // pause test reads it back as "Seed: 00000007".
        LevelManager.Instance.savedSeeds[1] = 7;
        Pm.GiveBonus(LevelBonus.HUD);
        // The 250 frames after Next cover the teleport-in, so tests begin with the ship standing
        // in the level.
        return play.Do("frames 200", "click Next", "frames 250");
    }

    // The hub of a new run, the ship in it; with the HUD card when asked
    static Play Hub(bool hud = false, Action before = null)
    {
        // SkipIntroLevel is left at its default here, so Next leads into the hub (level 0) rather
        // than level 1.
        var play = new Play(before: before).Do("frames 30", "click StartMission", "frames 200", "click Next", "frames 300");
        if (hud)
        {
            // The card is granted only after the hub has loaded. The two frames below let it take
            // effect before a test reads the HUD.
            Pm.GiveBonus(LevelBonus.HUD);
        }
        return play.Do("frames 2");
    }

    /// <summary>
    /// Instantiated copies carry the "(Clone)" suffix. Only active ones count, so a deactivated
    /// copy does not count.
    /// </summary>
    static int Count(string name) => Engine.AllGameObjects().Count(g => g.name == name + "(Clone)" && g.activeInHierarchy);

    /// <summary>
    /// With active false, inactive shots count as well, which lets a test see every shot object,
    /// whether in flight or waiting to be reused.
    /// </summary>
    static int PlayerShots(bool active = true) =>
        Engine.AllGameObjects().Count(g => g.GetComponent<PlayerShotBase>() && (g.activeInHierarchy || !active));

    [Fact]
    public void HoldingAnAxisFliesTheShipUpToItsTopSpeed()
    {
        var play = Level1();
        float x = Ship.transform.position.x;
        // The axis stays at 1 until it is set again, so all 100 frames are under thrust.
        play.Do("axis Horizontal 1", "frames 100");
        Assert.True(Ship.transform.position.x > x + 5f);
        // capped at MaxVelocity + SpeedMultiplier
        Assert.Equal(Ship.GetComponent<PlayerScript>().MaxVelocity + Pm.SpeedMultiplier, Ship.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void HoldingFire1ShootsAndTheHudCountsTheAmmoDown()
    {
        var play = Level1();
        // A new run starts with 150 ammo, shown quoted in the HUD's Show line.
        Assert.Contains("\"150\"", play.Show("Ammo"));
        // At 60 frames a second, holding for 60 frames is one second: five shots at 0.2 s, so 150
        // − 5 = 145.
        play.Do("mouse 1500 540", "hold Fire1", "frames 60");
        // Single fire rate: a shot every 0.2 s, the turrets taking turns
        Assert.Contains("\"145\"", play.Show("Ammo"));
        Assert.True(PlayerShots() > 0);
    }

    [Fact]
    public void PauseFreezesTheLevelAndResumeGoesOn()
    {
        // The axis is set after the pause takes hold, so any movement during the frozen frames
        // could only come from it.
        var play = Level1().Do("press Pause", "frames 2", "axis Horizontal 1");
        var at = Ship.transform.position;
        play.Do("frames 60");
        Assert.Equal(0f, Time.timeScale);
        // The ship's position is compared exactly, because nothing may move while timeScale is 0.
        Assert.Equal(at, Ship.transform.position);
        Assert.Contains("\"Seed: 00000007\"", play.Show("SeedText"));

        // The axis set while paused is still held, so the ship moves once time runs again.
        play.Do("click Resume", "frames 60");
        Assert.Equal(1f, Time.timeScale);
        // PauseUIScript is no longer among the PauseScreen lines, so the pause screen is no longer
        // active.
        Assert.DoesNotContain("PauseUIScript", play.Show("PauseScreen"));
        Assert.True(Ship.transform.position.x > at.x + 1f);
    }

    [Fact]
    public void PauseMenuEndsTheRunAtTitle()
    {
        var play = Hub().Do("press Pause", "frames 2", "click Menu", "frames 120");
        // The title load is the very last line printed, so nothing follows it.
        Assert.Equal("scene: Title", play.Lines.Last());
        // ShipPrefab is cleared, so the run's ship choice does not carry over to the next
        // StartMission.
        Assert.Null(Pm.ShipPrefab);
        // timeScale is back to 1 even though the run was left while paused.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Fire2SpendsABombOnTheChosenAlternate()
    {
        var play = Hub(hud: true);
        // Granting the shield card makes the shield one of the alternates the ChangeAlternate
        // press can land on.
        Pm.GiveBonus(LevelBonus.PlayerShield);
        // the alternates not allowed (proximity bombs, missiles, clone, bubble) are skipped
        play.Do("frames 2", "press ChangeAlternate", "frames 2");
        Assert.Equal(AlternateFireRate.Shield, Pm.AlternateFire);
        play.Do("hold Fire2", "frames 2");
        Assert.Equal(1, Count("PlayerShield"));
        // Bombs start at 3 (see the HUD test), and raising the shield spent one.
        Assert.Contains("\"2\"", play.Show("Bombs"));
        play.Do("release Fire2", "frames 2");
        // Releasing Fire2 takes the shield down again.
        Assert.Equal(0, Count("PlayerShield"));

        play.Do("press ChangeAlternate", "frames 2", "press Fire2", "frames 2");
        Assert.Equal(AlternateFireRate.Bomb, Pm.AlternateFire);
        Assert.Equal(1, Count("Bomb"));
        // the last bomb, then none
        play.Do("press Fire2", "frames 2", "press Fire2", "frames 2");
        // With 2 bombs left after the shield, the first press drops one (1 left) and the next
        // drops the last (0 left). The third press adds nothing, so two bombs exist.
        Assert.Equal(2, Count("Bomb"));
        Assert.Equal(0, Pm.BombCount);
    }

    [Fact]
    public void TheHudShowsTheShipsState()
    {
        // ShowClock is set in the before hook, so the HUD's clock is shown from the start.
        var play = Hub(hud: true, before: () => Pm.persistent.ShowClock = true);
        // 120 frames are two seconds at 0.2 s a shot: ten shots, so 150 − 10 = 140.
        play.Do("hold Fire1", "frames 120", "release Fire1", "frames 2");
        var hud = GameObject.Find("HUD").GetComponent<HUDScript>();
        Assert.Equal("140", hud.Ammo.text);
        Assert.Equal("3", hud.Bombs.text);
        Assert.Equal("10.0 / 10.0", hud.HealthText.text);
        Assert.Equal("1", hud.LivesText.text);
        // The hub counts as level 0.
        Assert.Equal("0", hud.levelText.text);
        Assert.Matches("^00:0[1-9]$", hud.Clock.text);   // seconds since the hub began
        Assert.Contains("Entering Hyperion Six station", hud.InfoText.text);
        // The fire-rate image shows the Single sprite, the rate a new run starts on.
        Assert.Same(hud.FireRateImages[(int)FireRate.Single], hud.fireRateImageB.sprite);
        // A radiation bar of zero width means the ship holds no radiation yet.
        Assert.Equal(0f, hud.RadiationViewPort.sizeDelta.x);

        Pm.PlayerHasCore = true;    // carrying the core builds radiation
        // The 60 frames are one second: 0.045 radiation of 10 health, and 0.045 / 10 × 296 ≈ 1.33
        // px.
        play.Do("frames 60");
        Assert.InRange(hud.RadiationViewPort.sizeDelta.x, 1.2f, 1.4f);   // 0.045 a second on Normal, of 10 health: 296 px
        // The health bar is the 296 px width less about the radiation's share.
        Assert.InRange(hud.HealthViewPort.sizeDelta.x, 290f, 296f);
    }

    [Fact]
    public void HoldingViewShowsTheBonusesAndAStrafeKeySwitchesToTheUpgrades()
    {
        var play = Hub(hud: true).Do("hold View", "frames 2");
        Assert.Contains("[ViewUIScript]", play.Show("ViewScreen"));
        // The HUD card, the one bonus Hub grants, fills the first pickup slot.
        Assert.Contains("\"" + Strings.HUD + "\"", play.Show("PickupDescription0"));

        play.Do("press LeftStrafe", "frames 2");
        // LeftStrafe swaps the bonus screen for the upgrade screen while View is still held.
        Assert.Contains("[UpgradeViewUIScript]", play.Show("ViewUpgradeScreen"));
        Assert.DoesNotContain("[ViewUIScript]", play.Show("ViewScreen"));

        play.Do("release View", "frames 2");
        // Show prints nothing when no object matches, so both screens are gone once View is
        // released.
        Assert.Equal("", play.Show("ViewScreen") + play.Show("ViewUpgradeScreen"));
    }

    [Fact]
    public void FireRatesSetTheReloadAndTheTurrets()
    {
        // 60 frames at Single are five shots (145). The 30 frames after release let the last shot
        // finish before the rate changes.
        var play = Hub().Do("hold Fire1", "frames 60", "release Fire1", "frames 30");
        Assert.Equal(145, Pm.GetCurrentAmmoCount());
        // Full: both turrets every 0.08 s
        Pm.SetCurrentMaxFireRate(FireRate.Full);
        Pm.SetCurrentFireRate(FireRate.Full);
        play.Do("hold Fire1", "frames 60");
        // One more second at 0.08 s is 12 volleys of two turrets, 24 ammo: 145 − 24 = 121.
        Assert.Equal(121, Pm.GetCurrentAmmoCount());
    }

    [Fact]
    public void TripleShotFiresThreeForThreeAmmo()
    {
        var play = Hub();
        Pm.HasTripleShot = true;
        play.Do("press Fire1", "frames 1");
        // One press fires all three shots in one frame: 150 − 3 = 147.
        Assert.Equal(147, Pm.GetCurrentAmmoCount());
        Assert.Equal(3, PlayerShots());
    }

    [Fact]
    public void ShotsFlyHitAndGoBackToThePool()
    {
        // This mouse position aims the ship upward, as the rising y of the shot shows.
        var play = Hub().Do("mouse 960 1080", "frames 30", "press Fire1", "frames 1");
        // Single throws unless exactly one shot is active, so the press fired one shot.
        var shot = Engine.AllGameObjects().Single(g => g.GetComponent<PlayerShotBase>() && g.activeInHierarchy);
        var from = shot.transform.position;
        play.Do("frames 10");
        Assert.True(shot.transform.position.y > from.y + 1f);
        play.Do("frames 120");
        // The same object is now inactive rather than destroyed, so it went back to the pool.
        Assert.False(shot.activeSelf);
        // the next shot is taken from the pool: the first shot and the spare made with it
        play.Do("press Fire1", "frames 1");
        Assert.Equal(1, PlayerShots());
        // Only two shot objects exist in all, so the second press reused the first shot instead of
        // making another.
        Assert.Equal(2, PlayerShots(active: false));
    }

    [Fact]
    public void WithoutAmmoFireOnlyClicksAndAChestDropsAtTheStartAfterFiveSecondsThatRefills()
    {
        var play = Hub(hud: true);
        // Adding −150 empties the 150 a new run starts with.
        Pm.AddtoCurrentAmmoCount(-150);
        play.Do("hold Fire1", "frames 30", "release Fire1");
        // Thirty frames of holding Fire1 with no ammo make no shot.
        Assert.Equal(0, PlayerShots());
        play.Do("frames 240");
        // About 4.5 s have passed since firing (270 frames), so nothing has refilled the ammo yet.
        Assert.Contains("\"0\"", play.Show("Ammo"));
        play.Do("frames 50");   // it drops where the ship waits, at the start, and the ship takes it
        // 320 frames (about 5.3 s) in all: the chest has dropped and been taken, and the ammo
        // equals BulletDropCount.
        Assert.Contains(string.Format("\"{0}\"", Pm.BulletDropCount), play.Show("Ammo"));
        // The chest is gone once the ship has taken it.
        Assert.Equal(0, Count("AmmoChest"));
    }

    [Fact]
    public void FireRateCyclesUpToTheMaxThatAPickupRaises()
    {
        var play = Hub().Do("press FireRate", "frames 2");
        // With Single as the only rate allowed, pressing FireRate stays on Single.
        Assert.Equal(FireRate.Single, Pm.GetCurrentFireRate());
        // a red barrel's drop, where the ship is
        var helper = GameObject.Find("CreationObject").GetComponent<LevelInstantiateScript>().creationHelper;
        // The barrel's pickup is spawned right on the ship, so it is taken within the next two
        // frames without a barrel being shot.
        UnityEngine.Object.Instantiate(helper.RedBarrelPrefab.GetComponent<RedBarrelHealth>().PickupPrefab, Ship.transform.position, Quaternion.identity);
        play.Do("frames 2");
        // Taking the pickup also moves the current rate up to Double.
        Assert.Equal(FireRate.Double, Pm.GetCurrentFireRate());
        play.Do("press FireRate", "frames 2");
        Assert.Equal(FireRate.Single, Pm.GetCurrentFireRate());
        play.Do("press FireRate", "frames 2");
        Assert.Equal(FireRate.Double, Pm.GetCurrentFireRate());
        // one ammo type only: nothing grants a second one to switch to
        play.Do("press SwitchFire", "frames 2");
        Assert.False(Pm.IsOnSecondType);
    }

    [Fact]
    public void AWallStopsTheShip()
    {
        // 180 frames of flying down bring the ship against a wall below the start.
        var play = Hub().Do("axis Vertical -1", "frames 180");
        var at = Ship.transform.position;
        play.Do("frames 30");
        Assert.Equal(at, Ship.transform.position);
        // The ship is stopped against the wall with no vertical speed left, not merely slowed.
        Assert.Equal(0f, Ship.GetComponent<Rigidbody2D>().velocity.y);
    }

    [Fact]
    public void AimFollowsTheMouseOrWithAControllerTheRightStick()
    {
        Hub().Do("mouse 1500 540", "frames 60");
        // The rotation is compared to whole degrees: 270 points the ship toward the mouse at this
        // position.
        Assert.Equal(270f, Ship.transform.rotation.eulerAngles.z, 0);

        // A second, separate run whose before hook switches input to the controller, so the right
        // stick aims instead of the mouse.
        Hub(before: () => Pm.persistent.inputType = InputType.Controller).Do("axis RightVertical -1", "frames 60");
        Assert.Equal(180f, Ship.transform.rotation.eulerAngles.z, 0);
    }
}
