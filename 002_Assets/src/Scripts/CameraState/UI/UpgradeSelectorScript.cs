/*
 * Runs the pre-level upgrade screen, where the player spends a slot budget taken from the ship
 * prefab on up to 24 upgrades, and each choice changes PlayerManager state at once. Start reloads
 * per-index availability, zeroes the used counts and hides slots with nothing available. Clicks go
 * through SelectUpgrade, which toggles an index, checks cost and availability, then calls the
 * static ApplyUpgrade_Add or ApplyUpgrade_Remove. Enter and Exit fill and clear the detail panel
 * that Update shows while View is held. GoBack and Play set nextScene and start the fade, and
 * NextScene loads whatever nextScene holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpgradeSelectorScript : CameraFadeBehavior
{
	/// <summary>
	/// One UI object per upgrade index. Start indexes it from 0 to 23, so it needs at least 24
	/// entries, each with ShipBox, ButtonInteractionScript and Image components.
	/// </summary>
	public	List<GameObject>	UpgradeSlots;
	public	Text				descriptionText;
	public	Text				slotsText;
	public	GameObject			UpgradeInfoPanel;
	public	Text				UpgradeTitleText;
	public	Text				UpgradeFullDescriptionText;
	public	Image				UpgradeImage;

	/// <summary>
	/// Total slot budget, read from the ship prefab's PlayerScript in Start.
	/// </summary>
	int							maxSlots;
	/// <summary>
	/// Slots still free. Selecting an upgrade subtracts its cost and deselecting refunds it: with 5
	/// free and a cost of 2, 3 are left, and deselecting returns it to 5.
	/// </summary>
	int							tempSlots;
	/// <summary>
	/// Indices selected on this screen. Each index appears at most once because adding checks
	/// Contains first, which stops an upgrade being applied twice.
	/// </summary>
	private List<int>			upgradeList = new List<int>();
	/// <summary>
	/// The prefab's red-barrel immunity, saved when Shield is added and restored when it is
	/// removed. It is static because the Apply methods are static.
	/// </summary>
	private static bool			shipSplashDefult;

	public override void Start()
	{
		base.Start ();
		UpgradeImage.gameObject.SetActive (false);
		maxSlots = PlayerManager.Instance.ShipPrefab.GetComponent<PlayerScript> ().UpgradeSlots;
		tempSlots = maxSlots;
		PlayerManager.Instance.UpdateUpgradeAvailability ();

		// On first use the used-count array is created. On later visits, availability is reloaded
		// from the persistent copy and every used count is set to zero, so earlier picks don't
		// carry over.
		if (PlayerManager.Instance.UpgradeSlotUsed == null)
		{
			PlayerManager.Instance.UpgradeSlotUsed = new int[24];
		}
		else
		{
			for (int i = 0; i < 24; i++) {
				PlayerManager.Instance.UpgradeTypeAvailable[i] = PlayerManager.Instance.persistent.UpgradeTypeAvailable[i];
				PlayerManager.Instance.UpgradeSlotUsed [i] = 0;
			}
		}
		// Slots with zero availability are deactivated, so they can't be chosen.
		for (int i = 0; i < 24; i++) {
			UpgradeSlots [i].GetComponent<ShipBox> ().Description = PlayerManager.Instance.UpgradeDescriptions [i];
			if (PlayerManager.Instance.UpgradeTypeAvailable [i] == 0) {
				UpgradeSlots [i].SetActive (false);
			}
		}
	}

	public override void NextScene()
	{
		// Loads whichever scene GoBack or Play last stored in nextScene.
		SceneManager.LoadSceneAsync (nextScene);
	}

	/// <summary> Update this instance. </summary>
	public override void Update()
	{
		base.Update ();
		// The info panel is visible only while View is pressed or held. If no slot is hovered,
		// Exit has left the text empty and the generic details string is shown instead.
		if (InputManager.Current.IsButtonDown (InputManager.ButtonType.View) || InputManager.Current.IsButtonHeld (InputManager.ButtonType.View)) {
			UpgradeInfoPanel.SetActive (true);
			if (UpgradeFullDescriptionText.text == string.Empty) {
				UpgradeFullDescriptionText.text = Strings.UpgradeDetails;
			}
		} else {
			UpgradeInfoPanel.SetActive (false);
		}
		if (InputManager.Current.IsButtonDown (InputManager.ButtonType.MenuBack)) {
			GoBack ();
		}
		// Refreshed every frame with the free slot count in cyan rich text.
		slotsText.text = Strings.Slots + "<color=cyan>" + tempSlots + "</color>";
	}

	/// <summary>
	/// Click handler. An index already in upgradeList is deselected; any other index is selected.
	/// </summary>
	public void SelectUpgrade(int i)
	{
		SelectUpgradeInternal(i, upgradeList.Contains (i));
	}

	/// <summary>
	/// Each rejection plays the negative sound and returns before any state changes. Rejections
	/// happen when removing with a used count of zero, when adding costs more than the free slots
	/// (a cost of 3 with 2 free is refused), or when none of that type is available.
	/// </summary>
	public void SelectUpgradeInternal(int i, bool isDeleting)
	{
		AudioManager.Instance.PlayButtonClick ();

		if (isDeleting) {
			if (PlayerManager.Instance.UpgradeSlotUsed [i] == 0) {
				var info = AudioManager.Instance.GetClipInfo ();
				info.AlterPitch = false;
				info.Origin = transform.position;
				info.SoundEffect = SoundEffects.Negative;
				info.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayUIClip (info, 1f);
				return;
			}
		} else {
			if (tempSlots < PlayerManager.Instance.UpgradeSlotCost [i]) {
				var info = AudioManager.Instance.GetClipInfo ();
				info.AlterPitch = false;
				info.Origin = transform.position;
				info.SoundEffect = SoundEffects.Negative;
				info.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayUIClip (info, 1f);
				return;
			}

			if (PlayerManager.Instance.UpgradeTypeAvailable [i] == 0) {
				var info = AudioManager.Instance.GetClipInfo ();
				info.AlterPitch = false;
				info.Origin = transform.position;
				info.SoundEffect = SoundEffects.Negative;
				info.Category = AudioClipCategory.Interaction;
				AudioManager.Instance.PlayUIClip (info, 1f);
				return;
			}
		}

		// Set before the bookkeeping below, so the highlight follows the requested action.
		UpgradeSlots [i].GetComponent<ButtonInteractionScript>().ShowAsSelected = !isDeleting;

		// Each branch updates free slots, availability, used count, the applied effect and
		// upgradeList together, keeping them in step. A removal only happens for an index that is
		// in upgradeList.
		if (isDeleting) {
			if (upgradeList.Contains (i)) {
				tempSlots += PlayerManager.Instance.UpgradeSlotCost [i];
				PlayerManager.Instance.UpgradeTypeAvailable [i]++;
				PlayerManager.Instance.UpgradeSlotUsed [i]--;
				ApplyUpgrade_Remove (i);
				upgradeList.Remove (i);
			}
		} else if (!upgradeList.Contains (i)) {
			tempSlots -= PlayerManager.Instance.UpgradeSlotCost [i];
			PlayerManager.Instance.UpgradeTypeAvailable [i]--;
			PlayerManager.Instance.UpgradeSlotUsed [i]++;
			ApplyUpgrade_Add (i);
			upgradeList.Add (i);
		}
	}

	/// <summary>
	/// Undoes ApplyUpgrade_Add for one upgrade. The index is cast to AbilityType, so slot indices
	/// must match the enum order, and a value with no case changes nothing. Removing Shield relies
	/// on the value ApplyUpgrade_Add saved.
	/// </summary>
	public static void ApplyUpgrade_Remove(int upgrade)
	{
		switch ((AbilityType)upgrade)
		{
			case AbilityType.Radar:
				PlayerManager.Instance.EnableRadar = false;
				break;
			case AbilityType.MaxBomb3:
				PlayerManager.Instance.BombCount-=3;
				PlayerManager.Instance.MaxBombCount-=3;
				break;
			case AbilityType.MaxAmmo50:
				PlayerManager.Instance.MaxAmmoCount-=50;
				// Current ammo is lowered by the same amount as the maximum.
				PlayerManager.Instance.AddtoCurrentAmmoCount(-50);
				break;
			case AbilityType.MaxSpeed10:
				PlayerManager.Instance.SpeedMultiplier-=0.1f;
				break;
			case AbilityType.FireSpeed:
				// Steps the fire rate enum down one value and writes it as both current and
				// maximum. FireSpeed2 below does this twice.
				FireRate newFireRate = (FireRate)((int)PlayerManager.Instance.GetCurrentFireRate()-1);
				PlayerManager.Instance.SetCurrentFireRate(newFireRate);
				PlayerManager.Instance.SetCurrentMaxFireRate(newFireRate);
				break;
			case AbilityType.ProximityBombs:
				PlayerManager.Instance.AllowProximityBombs = false;
				break;
			case AbilityType.Missiles:
				PlayerManager.Instance.AllowMissiles = false;
				break;
			case AbilityType.Health1:
				PlayerManager.Instance.Health-=1;
				PlayerManager.Instance.MaxHealth-=1;
				break;
			case AbilityType.FireStrength2:
				FireClass newFireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()-1);
				PlayerManager.Instance.SetCurrentFireClass(newFireClass);
				break;
			case AbilityType.Health3:
				PlayerManager.Instance.Health-=3;
				PlayerManager.Instance.MaxHealth-=3;
				break;
			case AbilityType.MaxAmmo125:
				PlayerManager.Instance.MaxAmmoCount-=125;
				PlayerManager.Instance.AddtoCurrentAmmoCount(-125);
				break;
			case AbilityType.FireSpeed2:
				FireRate new2FireRate = (FireRate)((int)PlayerManager.Instance.GetCurrentFireRate()-1);
				PlayerManager.Instance.SetCurrentFireRate(new2FireRate);
				PlayerManager.Instance.SetCurrentMaxFireRate(new2FireRate);
				new2FireRate = (FireRate)((int)PlayerManager.Instance.GetCurrentFireRate()-1);
				PlayerManager.Instance.SetCurrentFireRate(new2FireRate);
				PlayerManager.Instance.SetCurrentMaxFireRate(new2FireRate);
				break;
			case AbilityType.TripleShot:
				PlayerManager.Instance.HasTripleShot = false;
				break;
			case AbilityType.IsImmuneToStun:
				PlayerManager.Instance.ImmuneToStun = false;
				break;
			case AbilityType.FireStrength:
				FireClass new2FireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()-1);
				PlayerManager.Instance.SetCurrentFireClass(new2FireClass);
				new2FireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()-1);
				PlayerManager.Instance.SetCurrentFireClass(new2FireClass);
				break;
			case AbilityType.MaxBomb4:
				// Resets bombs to the player's default rather than subtracting, because adding
				// MaxBomb4 only refills bombs to the maximum.
				PlayerManager.Instance.BombCount = PlayerManager.Instance.PlayerInstance.GetComponent<PlayerScript>().DefaultBombCount;
				break;
			case AbilityType.RadiationShield:
				// Reverses the 0.4 reduction, for example 0.6 back to 1.0.
				PlayerManager.Instance.RadiationMultiplier += 0.4f;
				break;
			case AbilityType.MaxSpeed25:
				PlayerManager.Instance.SpeedMultiplier -= 0.25f;
				break;
			case AbilityType.MaxAmmo250:
				PlayerManager.Instance.MaxAmmoCount-=250;
				PlayerManager.Instance.AddtoCurrentAmmoCount(-250);
				break;
			case AbilityType.Health4:
				PlayerManager.Instance.Health-=4;
				PlayerManager.Instance.MaxHealth-=4;
				break;
			case AbilityType.Shield:
				// Restores the prefab's immunity to the value saved when Shield was added.
				PlayerHealthScript splashScript = PlayerManager.Instance.ShipPrefab.GetComponent<PlayerHealthScript>();
				splashScript.ImmuneToRedBarrels = shipSplashDefult;
					break;
			case AbilityType.Hack:
					PlayerManager.Instance.AllowHacking = false;
				break;
			case AbilityType.Bubble:
				PlayerManager.Instance.AllowBubble = false;
				break;
			case AbilityType.Clone:
					PlayerManager.Instance.AllowClone = false;
				break;
		}
	}

	/// <summary>
	/// Applies one upgrade's effect to PlayerManager. Each case is mirrored in ApplyUpgrade_Remove,
	/// so a change to one needs the matching change in the other.
	/// </summary>
	public static void ApplyUpgrade_Add(int upgrade)
	{
		switch ((AbilityType)upgrade)
		{
		case AbilityType.Radar:
			PlayerManager.Instance.EnableRadar = true;
			break;
		case AbilityType.MaxBomb3:
			PlayerManager.Instance.BombCount+=3;
			PlayerManager.Instance.MaxBombCount+=3;
			break;
		case AbilityType.MaxAmmo50:
				PlayerManager.Instance.MaxAmmoCount+=50;
				PlayerManager.Instance.AddtoCurrentAmmoCount(50);
			break;
		case AbilityType.MaxSpeed10:
			PlayerManager.Instance.SpeedMultiplier+=0.1f;
			break;
		case AbilityType.FireSpeed:
			// Fire rate rises through IncFireRate, while removal steps the enum down directly.
			PlayerManager.Instance.IncFireRate();
			break;
		case AbilityType.ProximityBombs:
			PlayerManager.Instance.AllowProximityBombs = true;
			break;
		case AbilityType.Missiles:
			PlayerManager.Instance.AllowMissiles = true;
			break;
		case AbilityType.Health1:
			PlayerManager.Instance.Health+=1;
			PlayerManager.Instance.MaxHealth+=1;
			break;
		case AbilityType.FireStrength2:
			// FireStrength2 raises the fire class by one value; FireStrength raises it by two.
			FireClass newFireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()+1);
			PlayerManager.Instance.SetCurrentFireClass(newFireClass);
			break;
		case AbilityType.Health3:
			PlayerManager.Instance.Health+=3;
			PlayerManager.Instance.MaxHealth+=3;
			break;
		case AbilityType.MaxAmmo125:
				PlayerManager.Instance.MaxAmmoCount+=125;
				PlayerManager.Instance.AddtoCurrentAmmoCount(125);
			break;
		case AbilityType.FireSpeed2:
			PlayerManager.Instance.IncFireRate();
			PlayerManager.Instance.IncFireRate();
			break;
		case AbilityType.TripleShot:
			PlayerManager.Instance.HasTripleShot = true;
			break;
		case AbilityType.FireStrength:
			FireClass new2FireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()+1);
			PlayerManager.Instance.SetCurrentFireClass(new2FireClass);
			new2FireClass = (FireClass)((int)PlayerManager.Instance.GetCurrentFireClass()+1);
			PlayerManager.Instance.SetCurrentFireClass(new2FireClass);
			break;
		case AbilityType.IsImmuneToStun:
			PlayerManager.Instance.ImmuneToStun = true;
			break;
		case AbilityType.MaxBomb4:
			// Refills bombs to the current maximum without raising the maximum.
			PlayerManager.Instance.BombCount = PlayerManager.Instance.MaxBombCount;
			break;
		case AbilityType.RadiationShield:
			// Lowers the radiation multiplier by 0.4, for example 1.0 to 0.6.
			PlayerManager.Instance.RadiationMultiplier -= 0.4f;
			break;
		case AbilityType.MaxSpeed25:
			PlayerManager.Instance.SpeedMultiplier += 0.25f;
			break;
		case AbilityType.MaxAmmo250:
				PlayerManager.Instance.MaxAmmoCount+=250;
				PlayerManager.Instance.AddtoCurrentAmmoCount(250);
			break;
		case AbilityType.Health4:
			PlayerManager.Instance.Health+=4;
			PlayerManager.Instance.MaxHealth+=4;
			break;
		case AbilityType.Shield:
				// Saves the prefab's current red-barrel immunity in the static field before
				// forcing it on, so that removal can restore it.
				PlayerHealthScript splashScript = PlayerManager.Instance.ShipPrefab.GetComponent<PlayerHealthScript>();
				shipSplashDefult = splashScript.ImmuneToRedBarrels;
				splashScript.ImmuneToRedBarrels = true;
			break;
		case AbilityType.Hack:
				PlayerManager.Instance.AllowHacking = true;
			break;
		case AbilityType.Bubble:
				PlayerManager.Instance.AllowBubble = true;
			break;
		case AbilityType.Clone:
				PlayerManager.Instance.AllowClone = true;
			break;
		}
	}



	/// <summary>
	/// Back button. The target scene is chosen before the fade-out starts.
	/// </summary>
	public void GoBack()
	{
		AudioManager.Instance.PlayButtonClick ();
		SetShipSelectorScene ();
		StartFadeOut (false);
	}

	void SetShipSelectorScene()
	{
		// Goes back to the ship selector when persistent settings show the ship or ammo selector;
		// otherwise it goes to the title.
		if ((PlayerManager.Instance.persistent.ShowShipSelector) || (PlayerManager.Instance.persistent.ShowAmmoSelector))
		{
			nextScene = "ShipSelector";
		} else {
			nextScene = "Title";
		}
	}

	public void Play()
	{
		AudioManager.Instance.PlayButtonClick ();
		// Play starts the level named by PlayerManager.SceneName.
		nextScene = PlayerManager.Instance.SceneName;
		StartFadeOut (false);
	}

	/// <summary>
	/// Hover handler. Shows slot i's sprite at native size, with its title and full description in
	/// the info panel.
	/// </summary>
	public void Enter(int i)
	{
		UpgradeImage.gameObject.SetActive (true);
		UpgradeImage.sprite = UpgradeSlots [i].GetComponent<Image> ().sprite;
		UpgradeImage.SetNativeSize ();

		UpgradeTitleText.text = PlayerManager.Instance.UpgradeDescriptions [i];
		UpgradeFullDescriptionText.text = PlayerManager.Instance.UpgradeFullDescriptions [i];

	}

	public void Exit()
	{
		// Clearing the full description makes Update fall back to the generic details text.
		UpgradeTitleText.text = string.Empty;
		UpgradeFullDescriptionText.text = string.Empty;
		UpgradeImage.gameObject.SetActive (false);
	}
}
