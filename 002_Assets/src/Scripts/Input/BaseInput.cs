/*
 * Defines what each input back end must answer: press, release and hold queries per ButtonType for
 * the current frame, an aim angle for a transform, and a vector per StickType.
 */
using UnityEngine;

public abstract class BaseInput
{
    protected bool rightTriggerDown = false;
    protected bool leftTriggerDown = false;
    protected bool rightTriggerUp = true;
    protected bool leftTriggerUp = true;

    protected bool DPadHorizontalDown = false;
    protected bool DPadHorizontalUp = true;
    protected bool DPadVerticalDown = false;
    protected bool DPadVerticalUp = true;


    /// <summary>
    /// Dead-zone threshold for subclasses.
    /// </summary>
    protected const float StickSensitivity = 0.1f;

    public abstract bool IsButtonDown(InputManager.ButtonType ip);
    public abstract bool IsButtonUp(InputManager.ButtonType ip);
    public abstract bool IsButtonHeld(InputManager.ButtonType ip);


    public abstract float AimDirection(Transform transform);

    public abstract Vector2 StickValue(InputManager.StickType s);
}
