// Part of the Unity engine stand-in: UnityEngine.UI.RawImage (holds a texture; draws nothing).
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture
		{
			get { return m_Texture; }
			set { if (m_Texture != value) { m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
		}
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }

		public override Texture mainTexture
		{
			get
			{
				if (m_Texture == null)
				{
					if (material != null && material.mainTexture != null) return material.mainTexture;
					return Texture2D.whiteTexture;
				}
				return m_Texture;
			}
		}

		/// <summary>
		/// Unlike Unity, the sizes are not rounded to whole pixels here.
		/// </summary>
		public override void SetNativeSize()
		{
			Texture tex = mainTexture;
			RectTransform rt = rectTransform;
			if (tex == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
		}
	}
}
