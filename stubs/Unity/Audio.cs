// Stand-in for Unity's AudioSource (UnityEngine) and the UnityEngine.Audio namespace: what would play is kept as state; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public int priority = 128;
		public bool isPlaying;

		public void Play() => isPlaying = clip;
		public void Stop() => isPlaying = false;
		// A one-shot overlays the source's sound and leaves no state behind
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}

// Three scripts have `using UnityEngine.Audio;`; the namespace needs a type to exist
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}
