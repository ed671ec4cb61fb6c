// Stand-in for the Unity engine: legacy Animation and Animator as plain play state that runs on Time and ends after the clip's length.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		readonly Animation m_Owner;
		bool m_Playing;
		float m_Time, m_AnchorTime, m_Speed = 1f;
		WrapMode m_WrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { m_Owner = owner; this.clip = clip; this.name = name; }

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		internal float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode
		{
			get { return m_WrapMode != WrapMode.Default ? m_WrapMode : m_Owner.wrapMode; }
			set { m_WrapMode = value; }
		}
		public float speed { get { return m_Speed; } set { float t = time; m_Speed = value; time = t; } }
		/// <summary>
		/// time, like length above, is internal here, while Unity's AnimationState exposes both
		/// publicly, so scripts there can read and seek a state's time.
		/// </summary>
		internal float time
		{
			get { return m_Playing ? m_Time + (Time.time - m_AnchorTime) * m_Speed : m_Time; }
			set { m_Time = value; m_AnchorTime = Time.time; }
		}

		// a state that is not looped ends when its time leaves the clip: Once rewinds, ClampForever holds
		internal bool Playing
		{
			get
			{
				if (!m_Playing) return false;
				WrapMode w = wrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
				float t = time;
				if (t <= length && t >= 0f) return true;
				m_Playing = false;
				m_Time = 0f;
				return false;
			}
		}

		internal void Start() { if (!Playing) { m_Playing = true; m_AnchorTime = Time.time; } }
		internal void Stop() { m_Playing = false; m_Time = 0f; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		bool m_Started;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { Awaken(); AddDefault(); return m_States.Find(s => s.name == name); } }

		// Unity plays the default clip at start when playAutomatically is set: here at the first look or the next frame start, once active
		internal void Awaken()
		{
			if (m_Started || !enabled || !gameObject.activeInHierarchy) return;
			m_Started = true;
			if (playAutomatically && clip != null) Play();
		}

		void AddDefault() { if (clip != null && m_States.Find(s => s.clip == clip) == null) m_States.Add(new AnimationState(this, clip, clip.name)); }

		public void AddClip(AnimationClip clip, string newName)
		{
			Awaken(); AddDefault();
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState(this, clip, newName));
		}

		public int GetClipCount() { Awaken(); AddDefault(); return m_States.Count; }

		public bool Play() { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		// every state is on one layer here, so both modes stop the others
		public bool Play(string animation, PlayMode mode)
		{
			m_Started = true;
			AddDefault();
			AnimationState st = m_States.Find(s => s.name == animation);
			if (st == null) return false;
			foreach (AnimationState s in m_States) if (s != st) s.Stop();
			st.Start();
			return true;
		}

		/// <summary>
		/// CrossFade switches at once and stops every other state, where Unity blends over a fade
		/// whose length defaults to 0.3 seconds.
		/// </summary>
		public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }

		public void Stop() { Awaken(); AddDefault(); foreach (AnimationState s in m_States) s.Stop(); }
		public void Rewind() { Awaken(); AddDefault(); foreach (AnimationState s in m_States) s.time = 0f; }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Playing; }
		public bool isPlaying { get { Awaken(); AddDefault(); foreach (AnimationState s in m_States) if (s.Playing) return true; return false; } }

		public IEnumerator GetEnumerator() { Awaken(); AddDefault(); return new List<AnimationState>(m_States).GetEnumerator(); }
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(float normalizedTime) { this.normalizedTime = normalizedTime; }
		public float normalizedTime { get; private set; }
	}

	// no controller here: each state lasts one second of Time at speed 1
	public class Animator : Behaviour
	{
		const float StateLength = 1f;
		float m_Norm, m_AnchorTime, m_Speed = 1f;
		bool m_Anchored;

		float Norm
		{
			get { Anchor(); return m_Norm + (Time.time - m_AnchorTime) * m_Speed / StateLength; }
			set { m_Norm = value; m_AnchorTime = Time.time; m_Anchored = true; }
		}
		void Anchor() { if (!m_Anchored) { m_Anchored = true; m_AnchorTime = Time.time; } }

		public float speed { get { return m_Speed; } set { float n = Norm; m_Speed = value; Norm = n; } }

		/// <summary>
		/// stateNameHash and layer are ignored, so every call restarts the one timer whatever state
		/// is named, while Unity's Animator switches to the named state of its controller.
		/// </summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Norm = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Norm); }
		/// <summary>
		/// Always false, since nothing blends here; Unity's Animator gives true while a transition
		/// between states runs.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
	}
}
