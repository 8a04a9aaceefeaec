// Part of the Unity engine stand-in: UnityEngine.Camera (settings and real projection math from its transform; renders nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every Camera made is registered in s_All. main and allCameras filter that list for enabled
	/// cameras on live objects. Point and ray conversions go world to camera space, then to the
	/// viewport, then to screen pixels, using the transform, the field of view or orthographic
	/// size, and the aspect. The projection and view matrices are built from those same settings.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Color m_BackGroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] float m_Depth;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] int m_EventMask = -1;
		[SerializeField] bool m_OcclusionCulling = true;
		[SerializeField] bool m_HDR;
		[System.NonSerialized] float m_Aspect = -1f;
		[System.NonSerialized] Shader m_ReplacementShader;
		[System.NonSerialized] string m_ReplacementTag;

		// Every camera made (destroyed ones drop out when read).
		static readonly List<Camera> s_All = new List<Camera>();

		public Camera() { s_All.Add(this); }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		// Set only while a camera renders, and nothing renders here.
		public static Camera current { get { return null; } }

		// Enabled cameras on live (active, in-scene; not view-template) objects, by depth.
		public static Camera[] allCameras
		{
			get
			{
				s_All.RemoveAll(c => c == null);
				List<Camera> list = new List<Camera>();
				foreach (Camera c in s_All)
					if (c.enabled && c.gameObject.IsLive) list.Add(c);
				return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(list, c => c.depth));
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
		public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public int eventMask { get { return m_EventMask; } set { m_EventMask = value; } }
		public bool useOcclusionCulling { get { return m_OcclusionCulling; } set { m_OcclusionCulling = value; } }
		public bool hdr { get { return m_HDR; } set { m_HDR = value; } }

		public Rect pixelRect
		{
			get
			{
				Rect r = m_NormalizedViewPortRect;
				float w = Screen.width, h = Screen.height;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
			set
			{
				float w = Screen.width, h = Screen.height;
				if (w > 0f && h > 0f) m_NormalizedViewPortRect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		// Width over height of the viewport unless set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}
		public void ResetAspect() { m_Aspect = -1f; }

		public void SetReplacementShader(Shader shader, string replacementTag) { m_ReplacementShader = shader; m_ReplacementTag = replacementTag; }
		public void ResetReplacementShader() { m_ReplacementShader = null; m_ReplacementTag = null; }
		/// <summary>
		/// Both render calls have empty bodies and draw nothing, unlike Unity, which renders the
		/// camera when they are called.
		/// </summary>
		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }

		// Camera space: x right, y up, z forward (distance in front of the camera), unscaled.
		Vector3 ToCameraSpace(Vector3 world)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}
		Vector3 FromCameraSpace(Vector3 local)
		{
			Transform t = transform;
			return t.position + t.rotation * local;
		}

		// Half size of the view at the given depth.
		Vector2 HalfExtents(float z)
		{
			float halfH = m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCameraSpace(position);
			Vector2 he = HalfExtents(m_Orthographic ? 1f : c.z);
			if (!m_Orthographic && Mathf.Abs(c.z) < 1E-07f) return new Vector3(0.5f, 0.5f, c.z);
			// Behind the camera (z < 0) the divide by the negative depth mirrors the point, as in Unity.
			return new Vector3(c.x / he.x * 0.5f + 0.5f, c.y / he.y * 0.5f + 0.5f, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 he = HalfExtents(position.z);
			Vector3 c = new Vector3((position.x - 0.5f) * 2f * he.x, (position.y - 0.5f) * 2f * he.y, position.z);
			return FromCameraSpace(c);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// From the near plane through the viewport point.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 dir = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f));
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Orthographic)
				{
					float h = m_OrthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
				}
				return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
			}
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
	}
}
