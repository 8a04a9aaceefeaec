// Part of the Unity engine stand-in: UnityEngine.UI.Image (holds sprite and fill settings; draws nothing).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
			Filled = 3,
		}

		public enum FillMethod
		{
			Horizontal = 0,
			Vertical = 1,
			Radial90 = 2,
			Radial180 = 3,
			Radial360 = 4,
		}

		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		[SerializeField] Sprite m_Sprite;
		[System.NonSerialized] Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] bool m_FillCenter = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[Range(0, 1)] [SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;
		[SerializeField] int m_FillOrigin;
		[SerializeField] float m_AlphaHitTestMinimumThreshold;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } }
		}
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
			set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } }
		}
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; m_FillOrigin = 0; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
		public float alphaHitTestMinimumThreshold { get { return m_AlphaHitTestMinimumThreshold; } set { m_AlphaHitTestMinimumThreshold = value; } }
		/// <summary>
		/// Always false here, whereas Unity is true when the sprite has a nonzero border.
		/// </summary>
		public bool hasBorder { get { return false; } }
		/// <summary>
		/// Fixed at 1 here, whereas Unity uses the sprite's pixels per unit over the canvas's
		/// referencePixelsPerUnit, so native and preferred sizes differ.
		/// </summary>
		public float pixelsPerUnit { get { return 1f; } }

		public override Texture mainTexture
		{
			get
			{
				Sprite s = overrideSprite;
				if (s == null)
				{
					if (material != null && material.mainTexture != null) return material.mainTexture;
					return Texture2D.whiteTexture;
				}
				return s.texture;
			}
		}

		// Sizes the rect to the sprite's pixel size (pixelsPerUnit 1 against the canvas).
		public override void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null) return;
			RectTransform rt = rectTransform;
			if (rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width / pixelsPerUnit, s.rect.height / pixelsPerUnit);
			SetAllDirty();
		}

		public virtual float preferredWidth { get { Sprite s = overrideSprite; return s == null ? 0f : s.rect.width / pixelsPerUnit; } }
		public virtual float preferredHeight { get { Sprite s = overrideSprite; return s == null ? 0f : s.rect.height / pixelsPerUnit; } }
	}
}
