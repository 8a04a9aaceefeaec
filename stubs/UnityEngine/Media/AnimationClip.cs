// Part of the Unity engine stand-in: UnityEngine.AnimationClip (name, length and wrap mode; no curves).
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] float m_FrameRate = 30f;
		[SerializeField] WrapMode m_WrapMode = WrapMode.Default;
		[SerializeField] bool m_Legacy = true;

		public AnimationClip() { name = ""; }

		internal AnimationClip(AnimationClip source)
		{
			name = source.name;
			m_Length = source.m_Length;
			m_FrameRate = source.m_FrameRate;
			m_WrapMode = source.m_WrapMode;
			m_Legacy = source.m_Legacy;
		}

		// Seconds. Settable so that an asset loader can give the clip its length.
		public float length { get { return m_Length; } set { m_Length = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
		public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
		public Bounds localBounds { get; set; }

		public void SampleAnimation(GameObject go, float time) { }
		public void EnsureQuaternionContinuity() { }
		public void ClearCurves() { }
	}
}
