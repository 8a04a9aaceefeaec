// Part of the Unity engine stand-in: UnityEngine.AsyncOperation (scene loads; finished operations).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
		// false: a scene load stops at progress 0.9 until it is set back to true.
		public bool allowSceneActivation = true;

		internal static AsyncOperation Done() { return new AsyncOperation { m_IsDone = true, m_Progress = 1f }; }
	}
}
