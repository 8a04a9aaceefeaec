// Part of the Unity engine stand-in: UnityEngine.Animation (legacy clips; tracks each clip's time from its length, moves no bones).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a list of named states for legacy clips, built on first use from the clip array plus
	/// the default clip. Every public call first runs Advance, which steps each state by the
	/// Time.time elapsed since the previous call and starts the next queued name once nothing is
	/// playing. Only state times, weights and enabled flags change, so no transform is ever posed.
	/// </summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] WrapMode m_WrapMode = WrapMode.Default;
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] bool m_AnimatePhysics;
		[SerializeField] AnimationCullingType m_CullingType = AnimationCullingType.AlwaysAnimate;

		[NonSerialized] List<AnimationState> m_States;
		[NonSerialized] List<string> m_Queue;
		[NonSerialized] bool m_Started;
		[NonSerialized] float m_LastTime;
		[NonSerialized] bool m_InAdvance;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool animatePhysics { get { return m_AnimatePhysics; } set { m_AnimatePhysics = value; } }
		public AnimationCullingType cullingType { get { return m_CullingType; } set { m_CullingType = value; } }
		public Bounds localBounds { get; set; }

		List<AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new List<AnimationState>();
					if (m_Animations != null)
						foreach (AnimationClip c in m_Animations)
							if (c != null && Find(c.name) == null) m_States.Add(new AnimationState(this, c, c.name));
					if (m_Animation != null && Find(m_Animation.name) == null)
						m_States.Add(new AnimationState(this, m_Animation, m_Animation.name));
				}
				return m_States;
			}
		}
		List<string> Queue { get { return m_Queue ?? (m_Queue = new List<string>()); } }

		AnimationState Find(string name)
		{
			foreach (AnimationState s in States)
				if (s.m_Name == name) return s;
			return null;
		}

		// Brings every state up to the current game time (time runs while the component is enabled
		// on an active object); a default clip with playAutomatically starts on the first call.
		internal void Advance()
		{
			if (m_InAdvance) return;
			m_InAdvance = true;
			try
			{
				float now = Time.time;
				List<AnimationState> states = States;
				if (!m_Started)
				{
					m_Started = true;
					m_LastTime = now;
					if (m_PlayAutomatically && m_Animation != null) PlayInternal(m_Animation.name, PlayMode.StopSameLayer);
					return;
				}
				float dt = now - m_LastTime;
				m_LastTime = now;
				if (dt <= 0f) return;
				if (!enabled || !gameObject.activeInHierarchy) return;
				foreach (AnimationState s in states) s.Step(dt);
				if (m_Queue != null && m_Queue.Count > 0 && !AnyEnabled())
				{
					string next = m_Queue[0];
					m_Queue.RemoveAt(0);
					PlayInternal(next, PlayMode.StopSameLayer);
				}
			}
			finally
			{
				m_InAdvance = false;
			}
		}

		bool AnyEnabled()
		{
			foreach (AnimationState s in States) if (s.m_Enabled) return true;
			return false;
		}

		public AnimationState this[string name]
		{
			get
			{
				Advance();
				return Find(name);
			}
		}

		public bool isPlaying { get { Advance(); return AnyEnabled(); } }

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState s = Find(name);
			return s != null && s.m_Enabled;
		}

		bool PlayInternal(string animation, PlayMode mode)
		{
			AnimationState target = Find(animation);
			if (target == null) return false;
			foreach (AnimationState s in States)
				if (s != target && (mode == PlayMode.StopAll || s.m_Layer == target.m_Layer)) s.Stop();
			target.m_Enabled = true;
			target.m_Weight = 1f;
			target.m_FadeOut = -1f;
			return true;
		}

		// Plays without blending; a state already playing keeps its time.
		public bool Play() { return m_Animation != null && Play(m_Animation.name); }
		public bool Play(PlayMode mode) { return m_Animation != null && Play(m_Animation.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			Advance();
			return PlayInternal(animation, mode);
		}

		// Fades the named state in and the others of its layer out over fadeLength seconds.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Advance();
			AnimationState target = Find(animation);
			if (target == null) return;
			foreach (AnimationState s in States)
			{
				if (s == target || !s.m_Enabled) continue;
				if (mode == PlayMode.StopAll || s.m_Layer == target.m_Layer)
				{
					if (fadeLength <= 0f) s.Stop();
					else if (s.m_FadeOut < 0f || s.m_FadeOut > fadeLength) s.m_FadeOut = fadeLength;
				}
			}
			// The target's weight is set to 1 at once, where Unity fades it in over fadeLength.
			target.m_Enabled = true;
			target.m_Weight = 1f;
			target.m_FadeOut = -1f;
		}

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		/// <summary>
		/// fadeLength is ignored, so the weight jumps to targetWeight at once, whereas Unity blends
		/// it there over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			Advance();
			AnimationState s = Find(animation);
			if (s == null) return;
			s.m_Enabled = targetWeight > 0f;
			s.m_Weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			Advance();
			AnimationState s = Find(animation);
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !AnyEnabled()) PlayInternal(animation, mode);
			else Queue.Add(animation);
			return s;
		}

		public void Stop()
		{
			Advance();
			foreach (AnimationState s in States) s.Stop();
			if (m_Queue != null) m_Queue.Clear();
		}
		public void Stop(string name)
		{
			Advance();
			AnimationState s = Find(name);
			if (s != null) s.Stop();
		}

		public void Rewind()
		{
			Advance();
			foreach (AnimationState s in States) s.m_Time = 0f;
		}
		public void Rewind(string name)
		{
			Advance();
			AnimationState s = Find(name);
			if (s != null) s.m_Time = 0f;
		}

		public void Sample() { Advance(); }
		/// <summary>
		/// Empty here, unlike Unity, which keeps the playing speeds of the states on that layer in
		/// step.
		/// </summary>
		public void SyncLayer(int layer) { }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			Advance();
			AnimationState s = Find(newName);
			if (s != null)
			{
				s.m_Clip = clip;
				s.m_WrapMode = clip.wrapMode;
			}
			else States.Add(new AnimationState(this, clip, newName));
		}
		/// <summary>
		/// The frame range and loop frame are ignored, so the whole clip is added, unlike Unity,
		/// which cuts those frames into a new clip.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(AnimationClip clip) { States.RemoveAll(s => s.m_Clip == clip); }
		public void RemoveClip(string clipName) { States.RemoveAll(s => s.m_Name == clipName); }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.m_Clip : null;
		}

		public IEnumerator GetEnumerator()
		{
			Advance();
			return new List<AnimationState>(States).GetEnumerator();
		}
	}
}
