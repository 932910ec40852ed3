/*
 * Plain data describing one sound request: effect, category, origin, pitch and volume scaling.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioClipInfo {
	public bool AlterPitch;
	public Vector3 Origin;
	public SoundEffects SoundEffect;
	public AudioClipCategory Category;
	public float VolumeAdjust = 1;
}
