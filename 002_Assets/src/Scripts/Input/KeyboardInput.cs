/*
 * Serves keyboard-and-mouse play by mapping each ButtonType to a named button in Unity's input
 * settings and querying its state for the current frame. The three button methods repeat one
 * mapping, so adding a ButtonType or renaming a button needs the same edit in all three switches.
 * Unity throws an ArgumentException for a button name that is not defined in the project settings.
 * Aim is taken from the mouse cursor and movement from the Horizontal and Vertical axes.
 */
using System;

using UnityEngine;

public class KeyboardInput : BaseInput
{
    /// <summary>
    /// Input.GetButtonDown is true only in the frame the button goes down, so a caller polling from
    /// Update sees each press once.
    /// </summary>
    public override bool IsButtonDown(InputManager.ButtonType ip)
    {
        // Stays false for any value that reaches the default case.
        bool result = false;

        switch (ip)
        {
            case InputManager.ButtonType.Fire:
                result = Input.GetButtonDown("Fire1");
                break;
            case InputManager.ButtonType.AlternateFire:
                result = Input.GetButtonDown("Fire2");
                break;
            case InputManager.ButtonType.SwitchFireRate:
                result = Input.GetButtonDown("FireRate");
                break;
            case InputManager.ButtonType.Ability:
                result = Input.GetButtonDown("Ability");
                break;
            case InputManager.ButtonType.Submit:
                result = Input.GetButtonDown("Submit");
                break;
            case InputManager.ButtonType.SwitchAmmo:
                result = Input.GetButtonDown("SwitchFire");
                break;
            case InputManager.ButtonType.SwitchAlternateAmmo:
                result = Input.GetButtonDown("ChangeAlternate");
                break;
            case InputManager.ButtonType.OverloadPowerUp:
                result = Input.GetButtonDown("Overload");
                break;
            case InputManager.ButtonType.Interact:
                // Interact reads the button named "Collect", and the strafe actions below read
                // "LeftStrafe" and "RightStrafe". The action names and the button names differ, so
                // search for the button string, not the action name.
                result = Input.GetButtonDown("Collect");
                break;
            case InputManager.ButtonType.PortStrafe:
                result = Input.GetButtonDown("LeftStrafe");
                break;
            case InputManager.ButtonType.StarboardStrafe:
                result = Input.GetButtonDown("RightStrafe");
                break;
            case InputManager.ButtonType.Pause:
                result = Input.GetButtonDown("Pause");
                break;
            case InputManager.ButtonType.View:
                result = Input.GetButtonDown("View");
                break;
            case InputManager.ButtonType.MenuBack:
                result = Input.GetButtonDown("Back");
                break;
            // Every current ButtonType has a case, so only a newly added or out-of-range cast
            // value gets here. It pauses the editor and returns false.
            default:
                Debug.Break();
                break;
        }

        return result;
    }

    /// <summary>
    /// Input.GetButtonUp is true only in the frame the button is released.
    /// </summary>
    public override bool IsButtonUp(InputManager.ButtonType ip)
    {
        bool result = false;

        switch (ip)
        {
            case InputManager.ButtonType.Fire:
                result = Input.GetButtonUp("Fire1");
                break;
            case InputManager.ButtonType.AlternateFire:
                result = Input.GetButtonUp("Fire2");
                break;
            case InputManager.ButtonType.SwitchFireRate:
                result = Input.GetButtonUp("FireRate");
                break;
            case InputManager.ButtonType.Ability:
                result = Input.GetButtonUp("Ability");
                break;
            case InputManager.ButtonType.Submit:
                result = Input.GetButtonUp("Submit");
                break;
            case InputManager.ButtonType.SwitchAmmo:
                result = Input.GetButtonUp("SwitchFire");
                break;
            case InputManager.ButtonType.SwitchAlternateAmmo:
                result = Input.GetButtonUp("ChangeAlternate");
                break;
            case InputManager.ButtonType.OverloadPowerUp:
                result = Input.GetButtonUp("Overload");
                break;
            case InputManager.ButtonType.Interact:
                result = Input.GetButtonUp("Collect");
                break;
            case InputManager.ButtonType.PortStrafe:
                result = Input.GetButtonUp("LeftStrafe");
                break;
            case InputManager.ButtonType.StarboardStrafe:
                result = Input.GetButtonUp("RightStrafe");
                break;
            case InputManager.ButtonType.Pause:
                result = Input.GetButtonUp("Pause");
                break;
            case InputManager.ButtonType.View:
                result = Input.GetButtonUp("View");
                break;
            case InputManager.ButtonType.MenuBack:
                result = Input.GetButtonUp("Back");
                break;
            default:
                Debug.Break();
                break;
        }

        return result;
    }

    /// <summary>
    /// Input.GetButton is true in every frame the button is held, including the first one.
    /// </summary>
    public override bool IsButtonHeld(InputManager.ButtonType ip)
    {
        bool result = false;

        switch (ip)
        {
            case InputManager.ButtonType.Fire:
                result = Input.GetButton("Fire1");
                break;
            case InputManager.ButtonType.AlternateFire:
                result = Input.GetButton("Fire2");
                break;
            case InputManager.ButtonType.SwitchFireRate:
                result = Input.GetButton("FireRate");
                break;
            case InputManager.ButtonType.Ability:
                result = Input.GetButton("Ability");
                break;
            case InputManager.ButtonType.Submit:
                result = Input.GetButton("Submit");
                break;
            case InputManager.ButtonType.SwitchAmmo:
                result = Input.GetButton("SwitchFire");
                break;
            case InputManager.ButtonType.SwitchAlternateAmmo:
                result = Input.GetButton("ChangeAlternate");
                break;
            case InputManager.ButtonType.OverloadPowerUp:
                result = Input.GetButton("Overload");
                break;
            case InputManager.ButtonType.Interact:
                result = Input.GetButton("Collect");
                break;
            case InputManager.ButtonType.PortStrafe:
                result = Input.GetButton("LeftStrafe");
                break;
            case InputManager.ButtonType.StarboardStrafe:
                result = Input.GetButton("RightStrafe");
                break;
            case InputManager.ButtonType.Pause:
                result = Input.GetButton("Pause");
                break;
            case InputManager.ButtonType.View:
                result = Input.GetButton("View");
                break;
            case InputManager.ButtonType.MenuBack:
                result = Input.GetButton("Back");
                break;
            default:
                Debug.Break();
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns the angle in degrees from the transform to the mouse cursor in world space. The
    /// cursor's screen position has z of 0 and is projected through Camera.main, so a scene without
    /// a camera tagged MainCamera has none to use here.
    /// </summary>
    public override float AimDirection(Transform transform)
    {
        Vector3 targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;

        // Normalizing scales x and y by the same factor, so the angle below is unchanged. A zero
        // offset stays zero, and Atan2(0, 0) gives 0.
        targetPosition.Normalize();
        // Atan2(y, x) gives -180 to 180 degrees, with 0 along +x and 90 along +y. A cursor offset
        // of (1, 1) gives 45, and (-1, 0) gives 180.
        return Mathf.Atan2(targetPosition.y, targetPosition.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Ignores s and returns the same pair for every StickType. Each component comes from
    /// Input.GetAxis, which is smoothed and lies between -1 and 1.
    /// </summary>
    public override Vector2 StickValue(InputManager.StickType s)
    {
        return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }
}
