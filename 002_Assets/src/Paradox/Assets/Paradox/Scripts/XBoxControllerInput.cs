/*
 * Gamepad input whose button queries all return false, so only aiming and stick movement come
 * through. It reads the same axes as PcControllerInput.
 */
using UnityEngine;

public class XBoxControllerInput : BaseInput {

	public override bool IsButtonDown (InputManager.ButtonType ip)
	{
		bool ret = false;
		
		return ret;
	}
	
	public override bool IsButtonUp (InputManager.ButtonType ip)
	{
		bool ret = false;
		
		return ret;
	}
	
	public override bool IsButtonHeld (InputManager.ButtonType ip)
	{
		bool ret = false;
		
		return ret;
	}

	/// <summary>
	/// Uses the same right-then-left stick fallback as PcControllerInput and returns NaN when both
	/// sticks are inside StickSensitivity.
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
				ret = float.NaN;
			}
		}
		
		return ret;
	}

	public override Vector2 StickValue(InputManager.StickType s)
	{
		return new Vector2 (Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
	}
}
