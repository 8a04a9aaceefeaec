// Part of the Unity engine stand-in: UnityEngine.UI.BaseMeshEffect, Shadow, Outline (settings only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[ExecuteInEditMode]
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set
			{
				if (value.x > 600f) value.x = 600f;
				if (value.x < -600f) value.x = -600f;
				if (value.y > 600f) value.y = 600f;
				if (value.y < -600f) value.y = -600f;
				m_EffectDistance = value;
			}
		}
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
	}

	/// <summary>
	/// Unity's Outline draws the shadow offset in four directions, but this one adds nothing to
	/// Shadow.
	/// </summary>
	public class Outline : Shadow
	{
	}
}
