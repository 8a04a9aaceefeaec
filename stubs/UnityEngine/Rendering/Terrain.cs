// Part of the Unity engine stand-in: UnityEngine.Terrain (settings only).
namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
		[SerializeField] float m_BasemapDistance = 1000f;
		[SerializeField] bool m_CastShadows = true;
		[SerializeField] float m_DetailObjectDistance = 80f;
		[SerializeField] float m_TreeDistance = 5000f;
		[SerializeField] float m_HeightmapPixelError = 5f;

		public float basemapDistance { get { return m_BasemapDistance; } set { m_BasemapDistance = value; } }
		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public float detailObjectDistance { get { return m_DetailObjectDistance; } set { m_DetailObjectDistance = value; } }
		public float treeDistance { get { return m_TreeDistance; } set { m_TreeDistance = value; } }
		public float heightmapPixelError { get { return m_HeightmapPixelError; } set { m_HeightmapPixelError = value; } }
	}
}
