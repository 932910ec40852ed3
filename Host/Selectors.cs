/*
 * Builds the ship-selector and upgrade-selector screens on Scenes.Screen, which first creates the
 * ammo lists and the upgrade-slot list with one entry per FireType or AbilityType value. Each
 * ship, ammo image and upgrade slot then gets a Button whose click calls the screen script's
 * selector with that item's index, plus a ButtonInteractionScript. Each info panel has its title,
 * text and image moved under it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The ship selector and the upgrade selector (the hub's MenuCells lead there): their buttons, each wired as the editor's OnClick was,
// and the info panels the View button shows.
public static class Selectors
{
    public static void ShipSelector()
    {
        var s = Scenes.Screen<ShipSelectorScript>(false, ("AmmoImages", (int)FireType.Count), ("AmmoDescriptions", (int)FireType.Count));
        s.ShipPrefabs = LevelPrefabs.Ships;
        var ships = new[] { s.Ship1, s.Ship2, s.Ship3, s.Ship4, s.Ship5, s.Ship6 };
        for (int i = 0; i < ships.Length; i++)
        {
            // The index is copied per iteration because the loop shares one i; a closure over i
            // would pass 6, the value i has after the loop, from every button.
            int ship = i;
            ships[i].transform.position = new Vector3(i, 0, 0);
            Button(ships[i].gameObject, () => s.ShipSelector(ship));
        }
        for (int i = 0; i < s.AmmoImages.Count; i++)
        {
            int ammo = i;
            s.AmmoImages[i].AddComponent<Image>();
            s.AmmoImages[i].transform.position = new Vector3(i, -1, 0);
            Button(s.AmmoImages[i], () => s.AmmoSelector(ammo));
        }
        Panel(s.InfoPanel, s.InfoTitle, s.InfoText, s.InfoImage);
    }

    public static void UpgradeSelector()
    {
        var u = Scenes.Screen<UpgradeSelectorScript>(false, ("UpgradeSlots", (int)AbilityType.Count));
        for (int i = 0; i < u.UpgradeSlots.Count; i++)
        {
            int slot = i;
            u.UpgradeSlots[i].AddComponent<ShipBox>();
            u.UpgradeSlots[i].AddComponent<Image>();
            Button(u.UpgradeSlots[i], () => u.SelectUpgrade(slot));
        }
        Panel(u.UpgradeInfoPanel, u.UpgradeTitleText, u.UpgradeFullDescriptionText, u.UpgradeImage);
    }

    static void Button(GameObject go, Action onClick)
    {
        // onClick takes a UnityAction, a different delegate type from Action, so the Action is
        // wrapped in a lambda.
        go.AddComponent<Button>().onClick.AddListener(() => onClick());
        go.AddComponent<ButtonInteractionScript>();
    }

    // the info panel holds its title, text and picture
    static void Panel(GameObject panel, params Component[] parts)
    {
        foreach (var part in parts)
        {
            part.transform.parent = panel.transform;
        }
    }
}
