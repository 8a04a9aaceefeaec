// Part of the Unity engine stand-in: UnityEngine.BoxCollider (a box in the object's space; fits the mesh when first used, as Unity fits on AddComponent).
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		// Zero until set or fitted.
		[SerializeField] Vector3 m_Size;

		void Fit()
		{
			if (m_Size != Vector3.zero) return;
			MeshFilter mf = GetComponent<MeshFilter>();
			if (mf != null && mf.sharedMesh != null && mf.sharedMesh.bounds.size != Vector3.zero)
			{
				m_Center = mf.sharedMesh.bounds.center;
				m_Size = mf.sharedMesh.bounds.size;
			}
			else m_Size = Vector3.one;
		}

		public Vector3 center { get { Fit(); return m_Center; } set { Fit(); m_Center = value; } }
		public Vector3 size { get { Fit(); return m_Size; } set { Fit(); m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Fit();
				return Renderer.TransformBounds(new Bounds(m_Center, m_Size), transform.localToWorldMatrix);
			}
		}

		// Slab test in the collider's space; the ray parameter is the same in world space.
		internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Fit();
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Matrix4x4 toLocal = toWorld.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = m_Center - m_Size * 0.5f, max = m_Center + m_Size * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axisHit = -1;
			float signHit = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-12f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1f; }
				if (t1 > tmin) { tmin = t1; axisHit = i; signHit = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			float t = tmin >= 0f ? tmin : 0f;
			if (t > maxDistance) return false;
			distance = t;
			if (axisHit >= 0)
			{
				Vector3 ln = Vector3.zero;
				ln[axisHit] = signHit;
				normal = toWorld.MultiplyVector(ln).normalized;
			}
			else normal = -ray.direction;
			return true;
		}
	}
}
