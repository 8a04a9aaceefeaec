// Part of the Unity engine stand-in: UnityEngine.SkinnedMeshRenderer (mesh and bones held; no skinning is drawn).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform[] m_Bones = new Transform[0];
		[SerializeField] Transform m_RootBone;
		[SerializeField] SkinQuality m_Quality = SkinQuality.Auto;
		[SerializeField] bool m_UpdateWhenOffscreen;
		[SerializeField] Bounds m_AABB;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Transform[] bones { get { return (Transform[])m_Bones.Clone(); } set { m_Bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
		public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
		public SkinQuality quality { get { return m_Quality; } set { m_Quality = value; } }
		public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }
		public Bounds localBounds { get { return m_AABB; } set { m_AABB = value; } }

		protected override Bounds localBoundsForRenderer { get { return m_Mesh != null ? m_Mesh.bounds : m_AABB; } }

		// Freezes the current pose into a mesh: with linear blend skinning of the first two bone
		// influences (bones' current matrices times bind poses), relative to this renderer.
		public void BakeMesh(Mesh mesh)
		{
			// Normals and tangents are copied unskinned here, while Unity's bake also transforms
			// them; weights are divided by their sum, so a vertex with no usable bone keeps its
			// bind-pose position.
			if (mesh == null || m_Mesh == null) return;
			mesh.CopyFrom(m_Mesh);
			BoneWeight[] weights = m_Mesh.boneWeights;
			Matrix4x4[] bindposes = m_Mesh.bindposes;
			if (weights.Length == 0 || m_Bones.Length == 0) return;
			Vector3[] v = m_Mesh.vertices;
			Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
			Vector3[] outV = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++)
			{
				BoneWeight w = i < weights.Length ? weights[i] : new BoneWeight();
				Vector3 p = Vector3.zero;
				float total = 0f;
				p += Skin(v[i], w.boneIndex0, w.weight0, bindposes, ref total);
				p += Skin(v[i], w.boneIndex1, w.weight1, bindposes, ref total);
				p += Skin(v[i], w.boneIndex2, w.weight2, bindposes, ref total);
				p += Skin(v[i], w.boneIndex3, w.weight3, bindposes, ref total);
				outV[i] = total > 0f ? toLocal.MultiplyPoint3x4(p / total) : v[i];
			}
			mesh.vertices = outV;
		}

		Vector3 Skin(Vector3 v, int bone, float weight, Matrix4x4[] bindposes, ref float total)
		{
			if (weight <= 0f || bone < 0 || bone >= m_Bones.Length || m_Bones[bone] == null || bone >= bindposes.Length) return Vector3.zero;
			total += weight;
			return (m_Bones[bone].localToWorldMatrix * bindposes[bone]).MultiplyPoint3x4(v) * weight;
		}
	}
}
