/*
 * A trigger-zone menu door. While the player stands in it and presses Interact, it plays a sound
 * and loads the ship selector scene, either for a normal run or in Daily mode, which first strips
 * applied upgrades and clears enemies. Each frame, Update blinks the overlay and forces it on
 * while the player is inside. It then calls ShowText, which builds a prompt for the door type and
 * input device and passes it to PlayerManager with the presence flag and this object's instance
 * id. Only the two trigger callbacks write hasPlayer.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class MenuCellScript : MonoBehaviour
{
    #region Fields
    public DoorType doorType;
    public GameObject Overlay;

    private bool hasPlayer;
    /// <summary>
    /// Seconds gathered toward the next overlay toggle; Update subtracts 0.5 rather than resetting
    /// to zero, so a frame's overshoot carries into the next blink period.
    /// </summary>
    private double age;
    private int instanceID;
    /// <summary>
    /// Starts true; while it is false, Interact is ignored and the Daily door shows a countdown to
    /// the next UTC midnight instead of a start prompt.
    /// </summary>
    private bool canUseDaily = true;
    #endregion


    #region Unity Methods
    public void Start()
    {
        // Cached once so ShowText can hand PlayerManager the same identifier every frame.
        instanceID = GetInstanceID();


    }

    private void Update()
    {
        age += Time.deltaTime;
        if (age > 0.5)
        {
            // Example: age 0.53 becomes 0.03, keeping the extra 0.03 s instead of dropping it, so
            // the toggle rate stays near two per second on uneven frames.
            age -= 0.5;
            Overlay.SetActive(!Overlay.activeSelf);
        }

        // This runs after the blink toggle, so while the player is inside, the overlay ends every
        // frame visible whatever the toggle did.
        if (hasPlayer)
        {
            Overlay.SetActive(true);
        }

        ShowText();

        if (hasPlayer)
        {
            if (canUseDaily)
            {
                if (InputManager.Current.IsButtonDown(InputManager.ButtonType.Interact))
                {
                    AudioClipInfo clipInfo = AudioManager.Instance.GetClipInfo();
                    clipInfo.AlterPitch = false;
                    clipInfo.Origin = transform.position;
                    clipInfo.SoundEffect = SoundEffects.MenuCell;
                    clipInfo.Category = AudioClipCategory.Interaction;
                    AudioManager.Instance.PlayClip(clipInfo);

                    switch (doorType)
                    {
                        case DoorType.ShipSelector:
                            PlayerManager.Instance.SceneName = "Stage1Levels";
                            // Reads index Count - 1, so pastLocations must hold at least one
                            // position when this door is used.
                            PlayerManager.Instance.PlayerReturnPostion = PlayerManager.Instance.pastLocations [(PlayerManager.Instance.pastLocations.Count) - 1];
                            SceneManager.LoadSceneAsync("ShipSelector");
                            break;
                        case DoorType.Daily:
                            // clear the upgrades
                            if (PlayerManager.Instance.UpgradeSlotUsed != null)
                            {
                                int arrayLength = PlayerManager.Instance.UpgradeSlotUsed.Length;
                                for (int i = 0; i < arrayLength; ++i)
                                {
                                    // Only slots with a positive value are zeroed and passed to
                                    // ApplyUpgrade_Remove, so empty slots trigger no removal; each
                                    // slot is set to 0 before its remove call.
                                    if ((PlayerManager.Instance.UpgradeSlotUsed [i]) > 0)
                                    {
                                        PlayerManager.Instance.UpgradeSlotUsed [i] = 0;
                                        UpgradeSelectorScript.ApplyUpgrade_Remove(i);
                                    }
                                }
                            }
                            LevelManager.Instance.ClearEnemies();
                            AudioManager.Instance.PlayButtonClick();
                            PlayerManager.Instance.Mode = GameMode.Daily;
                            PlayerManager.Instance.SceneName = "Stage1Levels";
                            // The daily run is set to begin at level 1 before the ship selector
                            // loads.
                            DebugHelper.StartLevel = 1;
                            SceneManager.LoadSceneAsync("ShipSelector");
                            break;
                    }
                }
            }
        }
    }

    public void ShowText()
    {
        string text = string.Empty;

        switch (doorType)
        {
            case DoorType.ShipSelector:
                if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
                {
                    text = Strings.StartShipSelectorController;
                } else
                {
                    text = Strings.StartShipSelectorKeyboard;
                }
                break;
            case DoorType.Daily:
                if (canUseDaily)
                {
                    if (PlayerManager.Instance.persistent.inputType == InputType.Controller)
                    {
                        text = Strings.StartDailyController;
                    } else
                    {
                        text = Strings.StartDailyKeyboard;
                    }
                } else
                {
                    // Example: at 21:30:15 UTC the next midnight is 2 h 29 min 45 s away, and the
                    // {0:00} fields pad each part to two digits, giving 02:29:45.
                    DateTime now = DateTime.UtcNow;
                    DateTime nextMidnightUtc = DateTime.UtcNow.Date.AddDays(1);
                    TimeSpan remainder = nextMidnightUtc - now;
                    text = String.Format(Strings.TryAgainIn + "<color=red>{0:00}:{1:00}:{2:00}</color>", remainder.Hours, remainder.Minutes, remainder.Seconds);
                }
                break;
        }

        // The last argument is true exactly when the Daily countdown branch is in use.
        PlayerManager.Instance.ShowText(text, transform.position, hasPlayer, instanceID, !(canUseDaily));
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged Player change hasPlayer; any other collider entering or leaving is
        // ignored.
        if (other.gameObject.CompareTag("Player"))
        {
            hasPlayer = true;
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            hasPlayer = false;
        }
    }
    #endregion

    #region Nested type: DoorType
    public enum DoorType { ShipSelector, Daily };
    #endregion
}
