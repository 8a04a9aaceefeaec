// Part of the Unity engine stand-in: UnityEngine.MeshRenderer and MeshFilter.
using System;

namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		protected override Bounds localBoundsForRenderer
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds();
			}
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

		// The first read replaces the shared mesh with this filter's own copy, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					m_Mesh = new Mesh();
					m_Instanced = true;
				}
				else if (!m_Instanced)
				{
					Mesh copy = new Mesh(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = copy;
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}
}
