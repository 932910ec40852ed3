/*
 * Names the game's abstract actions and sticks, and picks which BaseInput back end serves them.
 * Current returns a lazily built KeyboardInput when the persisted input type is
 * MouseKeyboardNoAim, and a PcControllerInput for any other type.
 */
using UnityEngine;

public class InputManager
{
    public enum ButtonType
    {
        Fire,
        AlternateFire,

        SwitchFireRate,
        Ability,

        SwitchAmmo,
        SwitchAlternateAmmo,
        OverloadPowerUp,

        Interact,

        PortStrafe,
        StarboardStrafe,

        Pause,
        View,

        MenuBack,
        Submit
    }

    public enum StickType
    {
        MoveDirection
    }

    private static BaseInput keyboardInput;
    private static BaseInput controllerInput;


    public static BaseInput Current
    {
        get
        {
            // The setting is read on every access, so a change takes effect on the next call. Each
            // back end is built at most once and then reused, which keeps its latch fields across
            // switches.
            if (PlayerManager.Instance.persistent.inputType == InputType.MouseKeyboardNoAim)
            {
                if (keyboardInput == null)
                {
                    keyboardInput = new KeyboardInput();
                }

                return keyboardInput;
            }
            else
            {
                if (controllerInput == null)
                {
                    controllerInput = new PcControllerInput();
                }

                return controllerInput;
            }
        }
    }

    
}
