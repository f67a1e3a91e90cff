// Stand-in for Unity's audio: AudioSource, AudioClip, AudioListener and the mixer's snapshots. The sound
// device writes one line per sound played, with the clip's name; none while the listener's volume is 0.
// A source plays its clip when enabled, as play on awake does.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>Clips are blank and have no length: a played clip keeps playing only when it loops.</summary>
	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake = true;
		[System.NonSerialized] bool _playing;

		public bool isPlaying => _playing && loop && clip != null;
		public void Play() { _playing = true; Sound(clip); }
		public void Stop() => _playing = false;
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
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
