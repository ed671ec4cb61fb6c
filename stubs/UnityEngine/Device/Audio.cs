// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener; nothing is heard, play state follows the clip length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		int m_Samples, m_Frequency;

		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

		// how a host makes a clip of some length (nothing is loaded here)
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused, m_Started;
		float m_StartTime, m_PausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;

		// Unity plays a clip on awake when playOnAwake is set: here at the first look or the next frame start, once active
		internal void Awaken()
		{
			if (m_Started || !enabled || !gameObject.activeInHierarchy) return;
			m_Started = true;
			if (playOnAwake && clip != null) Play();
		}

		float Position { get { return m_Paused ? m_PausedAt : Time.unscaledTime - m_StartTime; } }

		public bool isPlaying
		{
			get
			{
				Awaken();
				if (!m_Playing || m_Paused || clip == null || !enabled || !gameObject.activeInHierarchy) return false;
				return loop || Position < clip.length;
			}
		}

		public void Play() { m_Started = true; m_Playing = true; m_Paused = false; m_StartTime = Time.unscaledTime; }
		public void Stop() { m_Started = true; m_Playing = false; m_Paused = false; }
		public void Pause() { Awaken(); if (m_Playing && !m_Paused) { m_PausedAt = Position; m_Paused = true; } }
	}

	public class AudioListener : Behaviour { }
}
