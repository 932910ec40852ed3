/*
 * Blocker enemy that spins continuously, easing its z angle toward a target that drops 300 degrees
 * per second.
 */
using UnityEngine;

public class Enemy10Script : EnemyBlockerScript
{
	float rot_z;
	float spinSpeed = 300f;

	public override void Update()
	{
		base.Update ();
		rot_z = rot_z - (spinSpeed) * Time.deltaTime;
		float tempSmooth = 0f;
		Quaternion localRotation = transform.localRotation;
		Vector3 euler = localRotation.eulerAngles;
		float rotZ = Mathf.SmoothDampAngle(euler.z, rot_z, ref tempSmooth, RotationSpeed * Time.deltaTime * 100);
		transform.localRotation = Quaternion.Euler (euler.x, euler.y, rotZ);
	}
}
