// Part of the Unity engine stand-in: UnityEngine.UI.MaskableGraphic.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }

		/// <summary>
		/// Unlike Unity, this adds no mask stencil.
		/// </summary>
		public virtual Material GetModifiedMaterial(Material baseMaterial) { return baseMaterial; }
		public virtual void RecalculateMasking() { }
		public virtual void RecalculateClipping() { }
	}
}
