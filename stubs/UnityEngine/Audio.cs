// Stand-in for the Unity engine's audio: AudioSource and AudioClip keep their values and play silently, on the
// real-time clock (a source is playing until its clip's length has passed, or for ever when it loops).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a clip that can't be had lasts 1 second unless set.</summary>
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		float startAt = float.NaN;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		public bool isPlaying
		{
			get
			{
				if (float.IsNaN(startAt) || clip == null) return false;
				float now = Time.realtimeSinceStartup;
				return now >= startAt && (loop || now < startAt + clip.length);
			}
		}

		void Awake() { if (playOnAwake && clip != null) Play(); }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay) { startAt = Time.realtimeSinceStartup + delay; }

		public void Stop() { startAt = float.NaN; }

		public void Pause() { Stop(); }

		/// <summary>A one-shot mixes over whatever plays and changes nothing that can be read back.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
