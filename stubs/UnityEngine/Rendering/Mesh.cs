// Part of the Unity engine stand-in: UnityEngine.Mesh, BoneWeight (vertex data held in arrays; getters return copies as in Unity).
using System;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_UV = new Vector2[0];
		Vector2[] m_UV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		Bounds m_Bounds;

		public Mesh() { name = ""; }

		internal Mesh(Mesh source)
		{
			name = source.name;
			CopyFrom(source);
		}

		internal void CopyFrom(Mesh source)
		{
			m_Vertices = (Vector3[])source.m_Vertices.Clone();
			m_Normals = (Vector3[])source.m_Normals.Clone();
			m_Tangents = (Vector4[])source.m_Tangents.Clone();
			m_UV = (Vector2[])source.m_UV.Clone();
			m_UV2 = (Vector2[])source.m_UV2.Clone();
			m_Colors = (Color[])source.m_Colors.Clone();
			m_Triangles = (int[])source.m_Triangles.Clone();
			m_BoneWeights = (BoneWeight[])source.m_BoneWeights.Clone();
			m_Bindposes = (Matrix4x4[])source.m_Bindposes.Clone();
			m_Bounds = source.m_Bounds;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		// Setting vertices recalculates the bounds, as Unity does.
		public Vector3[] vertices
		{
			get { return Copy(m_Vertices); }
			set { m_Vertices = Copy(value); RecalculateBounds(); }
		}
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Color32[] colors32
		{
			get { Color32[] r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
			set { m_Colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i]; }
		}
		/// <summary>
		/// Assigning triangles here takes any indices and leaves the bounds alone, whereas Unity
		/// rejects indices past the vertex count and recalculates the bounds.
		/// </summary>
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
		public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { m_BoneWeights = Copy(value); } }
		public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
		public int vertexCount { get { return m_Vertices.Length; } }
		/// <summary>
		/// Only one submesh exists in this stub: the setter is ignored and the submesh arguments
		/// below are not read, unlike Unity, which keeps separate index lists per submesh.
		/// </summary>
		public int subMeshCount { get { return 1; } set { } }

		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public int[] GetIndices(int submesh) { return triangles; }

		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0];
			m_Normals = new Vector3[0];
			m_Tangents = new Vector4[0];
			m_UV = new Vector2[0];
			m_UV2 = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			m_BoneWeights = new BoneWeight[0];
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				min = Vector3.Min(min, m_Vertices[i]);
				max = Vector3.Max(max, m_Vertices[i]);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			m_Bounds = b;
		}

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>
		/// These do nothing here; Unity computes tangents from normals and UVs and uploads the data
		/// to the GPU, possibly making it unreadable afterwards.
		/// </summary>
		public void RecalculateTangents() { }
		public void Optimize() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
	}
}
