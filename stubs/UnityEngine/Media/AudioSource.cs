// Part of the Unity engine stand-in: UnityEngine.AudioSource (keeps a play head in real time and feeds streamed clips; no sound).
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;
		[SerializeField] int m_Priority = 128;
		[SerializeField] float m_PanStereo;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] float m_MinDistance = 1f;
		[SerializeField] float m_MaxDistance = 500f;
		[SerializeField] bool m_BypassEffects;
		[SerializeField] bool m_IgnoreListenerPause;

		[NonSerialized] bool m_Started;
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;
		[NonSerialized] double m_Time;       // play head, seconds into the clip
		[NonSerialized] float m_LastTime;
		[NonSerialized] long m_StreamRead;   // samples handed out by a streamed clip's reader
		[NonSerialized] long m_StreamPlayed; // samples the play head has passed since Play

		// Samples a streamed clip is read ahead of the play head (as the engine's buffer does).
		public const int kStreamReadAhead = 4096;

		public AudioClip clip
		{
			get { return m_audioClip; }
			set
			{
				Advance();
				if (m_audioClip == value) return;
				m_audioClip = value;
				m_Playing = false;
				m_Paused = false;
				m_Time = 0;
			}
		}
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { Advance(); m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { Advance(); m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public float panStereo { get { return m_PanStereo; } set { m_PanStereo = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public bool bypassEffects { get { return m_BypassEffects; } set { m_BypassEffects = value; } }
		public bool ignoreListenerPause { get { return m_IgnoreListenerPause; } set { m_IgnoreListenerPause = value; } }

		public bool isPlaying { get { Advance(); return m_Playing && !m_Paused; } }

		public float time
		{
			get { Advance(); return (float)m_Time; }
			set { Advance(); m_Time = Math.Max(0.0, value); }
		}
		public int timeSamples
		{
			get
			{
				Advance();
				if (m_audioClip == null) return 0;
				int s = (int)(m_Time * m_audioClip.frequency);
				return m_audioClip.samples > 0 ? Math.Min(s, m_audioClip.samples - 1) : 0;
			}
			set
			{
				Advance();
				if (m_audioClip == null) return;
				m_Time = (double)Math.Max(0, value) / m_audioClip.frequency;
				if (m_audioClip.isStreamed && m_audioClip.m_PositionCallback != null) m_audioClip.m_PositionCallback(value);
			}
		}

		// Moves the play head on by the real time passed; a clip that is not looping stops at its end.
		void Advance()
		{
			float now = Time.realtimeSinceStartup;
			if (!m_Started)
			{
				m_Started = true;
				m_LastTime = now;
				if (m_PlayOnAwake && m_audioClip != null && enabled && gameObject.activeInHierarchy) StartPlay();
				return;
			}
			float dt = now - m_LastTime;
			m_LastTime = now;
			if (dt <= 0f || !m_Playing || m_Paused || m_audioClip == null) return;
			double len = m_audioClip.length;
			double step = dt * Math.Abs(m_Pitch);
			m_Time += step;
			m_StreamPlayed += (long)(step * m_audioClip.frequency);
			if (len > 0 && m_Time >= len)
			{
				if (m_Loop) m_Time %= len;
				else
				{
					m_Playing = false;
					m_Time = 0;
					return;
				}
			}
			FeedStream();
		}

		// A streamed clip's reader is asked for samples up to kStreamReadAhead past the play head.
		void FeedStream()
		{
			AudioClip c = m_audioClip;
			if (c == null || !c.isStreamed || c.m_ReaderCallback == null) return;
			while (m_StreamRead < m_StreamPlayed + kStreamReadAhead)
			{
				float[] buf = new float[kStreamReadAhead * c.channels];
				c.m_ReaderCallback(buf);
				m_StreamRead += kStreamReadAhead;
			}
		}

		void StartPlay()
		{
			m_Playing = true;
			m_Paused = false;
			m_StreamRead = 0;
			m_StreamPlayed = 0;
			FeedStream();
		}

		public void Play()
		{
			Advance();
			if (m_audioClip == null) return;
			// Restarts a playing clip; a paused or stopped one starts from its play head.
			if (m_Playing && !m_Paused) m_Time = 0;
			StartPlay();
		}
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop()
		{
			Advance();
			m_Playing = false;
			m_Paused = false;
			m_Time = 0;
		}
		public void Pause()
		{
			Advance();
			if (m_Playing) m_Paused = true;
		}
		public void UnPause()
		{
			Advance();
			m_Paused = false;
		}
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		// As Unity: a "One shot audio" object at position plays the clip once and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1f;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}
