// Part of the Unity engine stand-in: UnityEngine.AnimationState (time, speed, weight of one clip in an Animation).
namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal readonly Animation m_Owner;
		internal AnimationClip m_Clip;
		internal string m_Name;
		internal bool m_Enabled;
		internal float m_Time;
		internal float m_Speed = 1f;
		internal float m_Weight;
		internal WrapMode m_WrapMode;
		internal int m_Layer;
		internal AnimationBlendMode m_BlendMode;
		// Seconds left of a cross-fade out; < 0 when not fading out.
		internal float m_FadeOut = -1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner;
			m_Clip = clip;
			m_Name = name;
			m_WrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		void Sync() { if (m_Owner != null) m_Owner.Advance(); }

		// Playing: enabled until a non-looping clip reaches its end.
		public bool enabled
		{
			get { Sync(); return m_Enabled; }
			set { Sync(); m_Enabled = value; if (value && m_Weight == 0f) m_Weight = 1f; }
		}
		public float weight { get { Sync(); return m_Weight; } set { Sync(); m_Weight = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public float time { get { Sync(); return m_Time; } set { Sync(); m_Time = value; } }
		public float normalizedTime
		{
			get { float l = length; return l > 0f ? time / l : 0f; }
			set { time = value * length; }
		}
		public float speed { get { Sync(); return m_Speed; } set { Sync(); m_Speed = value; } }
		public float normalizedSpeed
		{
			get { float l = length; return l > 0f ? speed / l : 0f; }
			set { speed = value * length; }
		}
		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		public AnimationClip clip { get { return m_Clip; } }
		public string name { get { return m_Name; } set { m_Name = value; } }
		public AnimationBlendMode blendMode { get { return m_BlendMode; } set { m_BlendMode = value; } }

		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }

		// The wrap mode in force: the state's, else the owner's, else Once.
		internal WrapMode EffectiveWrap
		{
			get
			{
				if (m_WrapMode != WrapMode.Default) return m_WrapMode;
				if (m_Owner != null && m_Owner.wrapMode != WrapMode.Default) return m_Owner.wrapMode;
				return WrapMode.Once;
			}
		}

		internal void Stop()
		{
			m_Enabled = false;
			m_Weight = 0f;
			m_Time = 0f;
			m_FadeOut = -1f;
		}

		// Moves time on by dt seconds of game time; a Once clip that runs off its end stops and rewinds.
		internal void Step(float dt)
		{
			if (!m_Enabled) return;
			m_Time += dt * m_Speed;
			if (m_FadeOut >= 0f)
			{
				m_FadeOut -= dt;
				if (m_FadeOut <= 0f) { Stop(); return; }
			}
			WrapMode wm = EffectiveWrap;
			if (wm == WrapMode.Once)
			{
				float len = length;
				if ((m_Speed > 0f && m_Time >= len) || (m_Speed < 0f && m_Time <= 0f)) Stop();
			}
		}
	}
}
