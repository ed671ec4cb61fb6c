// Stand-in for the Unity engine: ParticleSystem and the legacy ParticleEmitter as plain play state (no particles are simulated).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_Playing, m_Started;
		float m_StartTime;
		internal bool m_EmissionEnabled = true;
		internal MinMaxCurve m_Rate = new MinMaxCurve(10f);

		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		// Unity plays a system on awake when playOnAwake is set: here at the first look or the next frame start, once active
		internal void Awaken()
		{
			if (m_Started || !gameObject.activeInHierarchy) return;
			m_Started = true;
			if (playOnAwake) { m_Playing = true; m_StartTime = Time.time; }
		}

		// a system that does not loop is done when its last particles, started at the end of duration, have died
		public bool isPlaying
		{
			get
			{
				Awaken();
				if (m_Playing && !loop && Time.time - m_StartTime > duration + startLifetime) m_Playing = false;
				return m_Playing && gameObject.activeInHierarchy;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) { ps.m_Started = true; if (!ps.isPlaying) { ps.m_Playing = true; ps.m_StartTime = Time.time; } }
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) { ps.m_Started = true; ps.m_Playing = false; } }
		public void Emit(int count) { }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { constantMax = constant; }
			public float constantMax { get; set; }
		}

		// a view onto its system: setting it changes the system
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
		}
	}

	public class ParticleEmitter : Component
	{
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
	}
}
