/*
 * Holds references to prefabs and sprites that are assigned in the Unity inspector, with no logic
 * of its own. Every member is a public field, so Unity serializes each one and shows it in the
 * inspector for that asset to be dragged in. Any field left unassigned reads as null at runtime,
 * and calling Instantiate on such a field throws an exception.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// As a MonoBehaviour, this must sit on a GameObject in a scene or prefab, and its references exist
/// only on that instance, so callers need a reference to the component, not the type.
/// </summary>
public class LevelCreationHelper : MonoBehaviour
{
    /// <summary>
    /// These two are typed as Transform rather than GameObject, so the generic Instantiate on them
    /// returns a Transform and a caller reaches the GameObject through its gameObject property.
    /// </summary>
    public Transform FloorCellPrefab;
    public Transform WallCellPrefab;
    public GameObject RedBarrelPrefab;
    public GameObject YellowBarrelPrefab;
    public GameObject GreenBarrelPrefab;
    public GameObject FanPrefab;
    public GameObject SteamPrefab;
    public GameObject ElectricalPlasmaPrefab;
    public GameObject BridgePlasmaPrefab;
    public GameObject GreenPlasmaPrefab;
    public GameObject CyanPlasmaPrefab;
    public GameObject AmmoChestPrefab;
    public GameObject BombPrefab;
    public GameObject DoorSwitchPrefab;
    public GameObject DoorLockedPrefab;
    public GameObject DoorUnlockedPrefab;
    public GameObject CratePrefab;
    public GameObject Crate2Prefab;
    public GameObject Crate3Prefab;
    public GameObject Crate4Prefab;
    public GameObject Crate5Prefab;
    public GameObject Crate6Prefab;
    public GameObject Crate7Prefab;
    public GameObject HardenedCratePrefab;
    public GameObject HackableCratePrefab;
    public GameObject HeavyCratePrefab;
    public GameObject WallEdgePrefab;
    public GameObject CircleWallPrefab;

    /// <summary>
    /// A serialized list whose size and order are set in the inspector, so code that indexes it by
    /// position depends on that configured order and count, and an index past the end throws.
    /// </summary>
    public List<GameObject> WallEdgePrefabs;

    public GameObject ElectricWallPrefab;
    public GameObject DoorWallPrefab;
    public GameObject WallInnerCornerPrefab;
    public GameObject WallOuterCornerPrefab;

    public GameObject GreenDoorPrefab;
    public GameObject YellowDoorPrefab;
    public GameObject PurpleDoorPrefab;
    public GameObject BlackDoorPrefab;

    public GameObject WallSpecialPrefab;
    public GameObject SwitchPointerPrefab;
    public GameObject ExitPointerPrefab;

    public GameObject Atom1c;
    public GameObject Atom1cHolder;

    public GameObject LightningDoorH;
    public GameObject LightningDoorV;

    public GameObject HealthPrefab;
    public GameObject ShellPrefab;

    public GameObject LightSwitchPrefab;

    public GameObject WallCellOverlay;

    public GameObject Bridge;
    public GameObject FlashingLight;

    public GameObject FloorHole1A;
    public GameObject FloorHole1B;
    public GameObject FloorHole1C;
    public GameObject FloorHole1D;
    public GameObject FloorHole1E;
    public GameObject FloorHole1F;
    public GameObject FloorHole2A;

    public GameObject TransferPad;
    public GameObject TransferPadOn;
    public GameObject BrokenTransferPadOn;
    public GameObject SuperTransferPadOn;

    public GameObject MagnetPull;
    public GameObject MagnetPush;

    public GameObject UpgradeConsole;
    public GameObject ShipUnlockConsole;

    public GameObject Computer;

    public GameObject WallGradient;
    public GameObject WallGradientLShape;
    public GameObject WallGradientCorner;

    public GameObject FlameThrower;

    public GameObject ConsoleA;
    public GameObject ConsoleB;
    public GameObject ConsoleC;
    public GameObject ConsoleD;
    public GameObject ConsoleSigc;

    public GameObject Tube;
    public GameObject QuadTube;
    public GameObject Pipes;
    public GameObject TubeTwoCell;
    public GameObject TallVent;
    public GameObject TubeE;
    public GameObject HangerDoor;
    public GameObject HangerDoor2;

    public GameObject MenuCell;
    public GameObject Dust;

    public GameObject WallDoorA;
    public GameObject WallDoorB;
    public GameObject WallDoorSwitch;
    public GameObject MovingDoor;

    public GameObject TeslaCoil;

    public GameObject WallPlate;

    public GameObject BrownOverlay;
    public GameObject BlackOverlay;

    /// <summary>
    /// These are Sprite assets, not prefabs, so they are not instantiated but assigned to an
    /// existing SpriteRenderer or UI Image to change how an object looks.
    /// </summary>
    public Sprite ThemeADoor;
    public Sprite ThemeBDoor;
    public Sprite ThemeCDoor;
    public Sprite ThemeDDoor;
    public Sprite ThemeEDoor;
    public Sprite ThemeFDoor;
    public Sprite ThemeGDoor;
    public Sprite ThemeHDoor;
    public Sprite ThemeIDoor;

    public GameObject RedRound;
}
