// Part of the Unity engine stand-in: UnityEngine.UI.Graphic (holds colour and material; draws nothing).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
					s_DefaultUI.name = "Default UI Material";
				}
				return s_DefaultUI;
			}
		}

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		// What the engine's CanvasRenderer would hold after CrossFadeAlpha/CrossFadeColor (applied at
		// once; nothing is drawn, so there is no tween).
		[System.NonSerialized] float m_CrossFadeAlpha = 1f;
		[System.NonSerialized] Color m_CrossFadeColor = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } }
		}
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } }
		}
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }

		/// <summary>
		/// Always -1 here, whereas Unity returns the depth the canvas gave this graphic's renderer,
		/// which is -1 only before it is drawn.
		/// </summary>
		public int depth { get { return -1; } }

		// Stand-in helpers: the alpha and colour a cross-fade has set.
		public float crossFadeAlpha { get { return m_CrossFadeAlpha; } }
		public Color crossFadeColor { get { return m_CrossFadeColor; } }

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (!useRGB && !useAlpha) return;
			Color c = m_CrossFadeColor;
			if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
			if (useAlpha) c.a = targetColor.a;
			m_CrossFadeColor = c;
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			m_CrossFadeAlpha = alpha;
		}

		/// <summary>
		/// The dirty calls and Rebuild do nothing here, whereas Unity queues and runs the layout,
		/// mesh and material rebuilds.
		/// </summary>
		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(CanvasUpdate update) { }

		/// <summary>
		/// Never snaps here, whereas Unity rounds the rect to whole pixels on a pixel-perfect
		/// screen-space canvas.
		/// </summary>
		public Rect GetPixelAdjustedRect()
		{
			RectTransform rt = rectTransform;
			return rt != null ? rt.rect : new Rect();
		}
	}

	public enum CanvasUpdate
	{
		Prelayout = 0,
		Layout = 1,
		PostLayout = 2,
		PreRender = 3,
		LatePreRender = 4,
		MaxUpdateValue = 5,
	}
}
