// Stand-in for Unity's AudioSource (UnityEngine) and the UnityEngine.Audio namespace: what would play is kept as state; no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public int priority = 128;
		bool playing;
		double oneShotEnd;
		// The last one-shot (and its volume scale), kept for the host to show; a one-shot overlays the source's clip
		public AudioClip oneShot { get; private set; }
		public float oneShotScale { get; private set; }

		public bool isPlaying => playing || Time.realtimeSinceStartup < oneShotEnd;
		public void Play() => playing = clip;
		public void Stop() { playing = false; oneShotEnd = 0; }
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			oneShot = clip;
			oneShotScale = volumeScale;
			oneShotEnd = clip ? Time.realtimeSinceStartup + clip.length : 0;
		}
	}
}

// Three scripts have `using UnityEngine.Audio;`; the namespace needs a type to exist
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}
