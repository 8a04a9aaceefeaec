// Part of the Unity engine stand-in: UnityEngine.Renderer (materials, sorting, shadows; draws nothing).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] int m_SortingOrder;
		[SerializeField] int m_SortingLayerID;
		[SerializeField] string m_SortingLayerName = "Default";
		[SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] int m_LightmapIndex = -1;
		// Materials this renderer made from its shared ones (Unity's per-renderer instances).
		[NonSerialized] HashSet<Material> m_Instances;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		/// <summary>
		/// Layer ID and name are stored separately here, so setting one leaves the other stale,
		/// whereas in Unity both name the same sorting layer.
		/// </summary>
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public ShadowCastingMode shadowCastingMode { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool castShadows { get { return m_CastShadows != ShadowCastingMode.Off; } set { m_CastShadows = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
		/// <summary>
		/// Always false in this stub; in Unity it is true while any camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return false; } }

		HashSet<Material> Instances { get { return m_Instances ?? (m_Instances = new HashSet<Material>()); } }

		Material InstanceAt(int i)
		{
			Material m = m_Materials[i];
			if (m == null || Instances.Contains(m)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			m_Materials[i] = copy;
			Instances.Add(copy);
			return copy;
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first time it is read, each shared material is replaced by this renderer's own copy.
		public Material material
		{
			get { return m_Materials.Length > 0 ? InstanceAt(0) : null; }
			set
			{
				sharedMaterial = value;
				if (value != null) Instances.Add(value);
			}
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) InstanceAt(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				sharedMaterials = value;
				foreach (Material m in m_Materials) if (m != null) Instances.Add(m);
			}
		}

		// World-space box of the local bounds under the transform.
		public Bounds bounds { get { return TransformBounds(localBoundsForRenderer, transform.localToWorldMatrix); } }

		protected virtual Bounds localBoundsForRenderer { get { return new Bounds(); } }

		internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
		{
			Vector3 c = local.center, e = local.extents;
			Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
				b.Encapsulate(m.MultiplyPoint3x4(c + corner));
			}
			return b;
		}
	}
}
