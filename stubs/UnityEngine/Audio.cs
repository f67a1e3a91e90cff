// Stand-in for Unity's audio: AudioSource, AudioClip, AudioListener and the mixer's snapshots. The sound
// device writes one line per sound played, with the clip's name; none while the listener's volume is 0.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		[System.NonSerialized] public bool isPlaying;

		public void Play() { isPlaying = true; Sound(clip); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => Sound(clip);

		static void Sound(AudioClip clip)
		{
			if (clip != null && AudioListener.volume > 0) Engine.Log("sound: " + clip.name);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) => Engine.Log("audio snapshot: " + name);
	}
}
