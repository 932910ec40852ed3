/*
 * Maps each InputManager.ButtonType to named Unity input axes and buttons, and reads stick aim.
 * Buttons backed by Unity buttons use GetButtonDown, GetButtonUp and GetButton directly. The
 * triggers and D-pad are axes, so press and release become one-shot events through Up/Down flag
 * pairs inherited from BaseInput. A press reports only while its Up flag is set and a release only
 * while its Down flag is set, and each flips the pair. IsButtonDown and IsButtonUp must therefore
 * both be polled for a trigger or D-pad direction to fire again.
 */
using UnityEngine;

public class PcControllerInput : BaseInput {

	/// <summary>
	/// Fire example: with rightTriggerUp set, the first frame RightTrigger reads nonzero returns
	/// true and swaps the flags. Later frames return false until IsButtonUp sees the axis at 0.
	/// </summary>
	public override bool IsButtonDown (InputManager.ButtonType ip)
	{
		bool ret = false;
		
		switch(ip)
		{
		case InputManager.ButtonType.Fire:
			{
				if (Input.GetAxis ("RightTrigger") != 0 && rightTriggerUp)
				{
					rightTriggerUp = false;
					rightTriggerDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.AlternateFire:
			{
				if (Input.GetAxis ("LeftTrigger") != 0 && leftTriggerUp)
				{
					leftTriggerUp = false;
					leftTriggerDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchFireRate:
			{
				// SwitchFireRate and SwitchAlternateAmmo share the horizontal D-pad flags and
				// differ only by sign. After one direction is pressed, the other cannot report a
				// press until the axis returns to 0 and a release is polled. SwitchAmmo and
				// OverloadPowerUp share the vertical pair the same way.
				if (Input.GetAxis ("DPad Horizontal") > 0 && DPadHorizontalUp)
				{
					DPadHorizontalUp = false;
					DPadHorizontalDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Ability:
			{
				ret = Input.GetButtonDown ("Ability");
			}
			break;
		case InputManager.ButtonType.Submit:
			{
				ret = Input.GetButtonDown ("Submit");
			}
			break;
		case InputManager.ButtonType.SwitchAmmo:
			{
				if (Input.GetAxis ("DPad Vertical") > 0 && DPadVerticalUp)
				{
					DPadVerticalUp = false;
					DPadVerticalDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchAlternateAmmo:
			{
				if (Input.GetAxis ("DPad Horizontal") < 0 && DPadHorizontalUp)
				{
					DPadHorizontalUp = false;
					DPadHorizontalDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.OverloadPowerUp:
			{
				if (Input.GetAxis ("DPad Vertical") < 0 && DPadVerticalUp)
				{
					DPadVerticalUp = false;
					DPadVerticalDown = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Interact:
			{
				ret = Input.GetButtonDown ("Collect");
			}
			break;
		case InputManager.ButtonType.PortStrafe:
			{
				ret = Input.GetButtonDown ("LeftStrafe");
			}
			break;
		case InputManager.ButtonType.StarboardStrafe:
			{
				ret = Input.GetButtonDown ("RightStrafe");
			}
			break;
		case InputManager.ButtonType.Pause:
			{
				ret = Input.GetButtonDown ("Pause");
			}
			break;
		case InputManager.ButtonType.View:
			{
				ret = Input.GetButtonDown ("View");
			}
			break;
		case InputManager.ButtonType.MenuBack:
			{
				ret = Input.GetButtonDown ("Back");
			}
			break;
		// For an unmapped ButtonType, Debug.Break pauses the editor and the method returns false.
		default:
			Debug.Break();
			break;
		}
		return ret;
	}

	/// <summary>
	/// Axis cases report a release on the frame the axis reads exactly 0 while the Down flag is
	/// set, then re-arm the Up flag for the next press.
	/// </summary>
	public override bool IsButtonUp (InputManager.ButtonType ip)
	{
		bool ret = false;

		switch(ip)
		{
		case InputManager.ButtonType.Fire:
			{
				if (Input.GetAxis ("RightTrigger") == 0 && rightTriggerDown)
				{
					rightTriggerUp = true;
					rightTriggerDown = false;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.AlternateFire:
			{
				if (Input.GetAxis ("LeftTrigger") == 0 && leftTriggerDown)
				{
					leftTriggerUp = true;
					leftTriggerDown = false;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchFireRate:
			{
				// This condition matches the SwitchAlternateAmmo case. Whichever of the two is
				// polled first after release gets true and clears the shared flag, and the other
				// then returns false.
				if (Input.GetAxis ("DPad Horizontal") == 0 && DPadHorizontalDown)
				{
					DPadHorizontalDown = false;
					DPadHorizontalUp = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Ability:
			{
				ret = Input.GetButtonUp ("Ability");
			}
			break;
		case InputManager.ButtonType.Submit:
			{
				ret = Input.GetButtonUp ("Submit");
			}
			break;
		case InputManager.ButtonType.SwitchAmmo:
			{
				if (Input.GetAxis ("DPad Vertical") == 0 && DPadVerticalDown)
				{
					DPadVerticalDown = false;
					DPadVerticalUp = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchAlternateAmmo:
			{
				if (Input.GetAxis ("DPad Horizontal") == 0 && DPadHorizontalDown)
				{
					DPadHorizontalDown = false;
					DPadHorizontalUp = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.OverloadPowerUp:
			{
				if (Input.GetAxis ("DPad Vertical") == 0 && DPadVerticalDown)
				{
					DPadVerticalDown = false;
					DPadVerticalUp = true;
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Interact:
			{
				ret = Input.GetButtonUp ("Collect");
			}
			break;
		case InputManager.ButtonType.PortStrafe:
			{
				ret = Input.GetButtonUp ("LeftStrafe");
			}
			break;
		case InputManager.ButtonType.StarboardStrafe:
			{
				ret = Input.GetButtonUp ("RightStrafe");
			}
			break;
		case InputManager.ButtonType.Pause:
			{
				ret = Input.GetButtonUp ("Pause");
			}
			break;
		case InputManager.ButtonType.View:
			{
				ret = Input.GetButtonUp ("View");
			}
			break;
		case InputManager.ButtonType.MenuBack:
			{
				ret = Input.GetButtonUp ("Back");
			}
			break;
		default:
			Debug.Break();
			break;
		}
		return ret;
	}

	/// <summary>
	/// Axis cases read the flags without changing them, so a held trigger or D-pad direction counts
	/// only after IsButtonDown has registered the press.
	/// </summary>
	public override bool IsButtonHeld (InputManager.ButtonType ip)
	{
		bool ret = false;

		switch(ip)
		{
		case InputManager.ButtonType.Fire:
			{
				if (Input.GetAxis ("RightTrigger") != 0 && rightTriggerDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.AlternateFire:
			{
				if (Input.GetAxis ("LeftTrigger") != 0 && leftTriggerDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchFireRate:
			{
				if (Input.GetAxis ("DPad Horizontal") > 0 && DPadHorizontalDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Ability:
			{
				ret = Input.GetButton ("Ability");
			}
			break;
		case InputManager.ButtonType.Submit:
			{
				ret = Input.GetButton ("Submit");
			}
			break;
		case InputManager.ButtonType.SwitchAmmo:
			{
				if (Input.GetAxis ("DPad Vertical") > 0 && DPadVerticalDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.SwitchAlternateAmmo:
			{
				if (Input.GetAxis ("DPad Horizontal") < 0 && DPadHorizontalDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.OverloadPowerUp:
			{
				if (Input.GetAxis ("DPad Vertical") < 0 && DPadVerticalDown)
				{
					ret = true;
				}
			}
			break;
		case InputManager.ButtonType.Interact:
			{
				ret = Input.GetButton ("Collect");
			}
			break;
		case InputManager.ButtonType.PortStrafe:
			{
				ret = Input.GetButton ("LeftStrafe");
			}
			break;
		case InputManager.ButtonType.StarboardStrafe:
			{
				ret = Input.GetButton ("RightStrafe");
			}
			break;
		case InputManager.ButtonType.Pause:
			{
				ret = Input.GetButton ("Pause");
			}
			break;
		case InputManager.ButtonType.View:
			{
				ret = Input.GetButton ("View");
			}
			break;
		case InputManager.ButtonType.MenuBack:
			{
				ret = Input.GetButton ("Back");
			}
			break;
		default:
			Debug.Break();
			break;
		}
		return ret;
	}

	/// <summary>
	/// Prefers the right stick and falls back to the left. A stick counts when either component
	/// exceeds StickSensitivity in magnitude. The result is Atan2 in degrees, from -180 to 180: hor
	/// 0 and vert 1 give 90, and hor -1 and vert 0 give 180.
	/// </summary>
	public override float AimDirection(Transform transform)
	{
		float ret = 0;

		float hor = Input.GetAxis ("RightHorizontal");
		float vert = Input.GetAxis ("RightVertical");

		if (Mathf.Abs(hor) > StickSensitivity || Mathf.Abs(vert) > StickSensitivity) {
			ret = Mathf.Atan2 (vert, hor) * Mathf.Rad2Deg;
		}
		else
		{
			hor = Input.GetAxis ("Horizontal");
			vert = Input.GetAxis ("Vertical");
			
			if (Mathf.Abs(hor) > StickSensitivity || Mathf.Abs(vert) > StickSensitivity) {
				ret = Mathf.Atan2 (vert, hor) * Mathf.Rad2Deg;
			}
			else
			{
				// NaN means neither stick is past the dead zone. Test for it with float.IsNaN,
				// since NaN compares unequal to everything.
				ret = float.NaN;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Returns the left stick axes for every StickType value.
	/// </summary>
	public override Vector2 StickValue(InputManager.StickType s)
	{
		return new Vector2 (Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}
}
