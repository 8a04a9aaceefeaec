// Part of the Unity engine stand-in: UnityEngine.Light (values only; lights nothing).
namespace UnityEngine
{
	/// <summary>
	/// Stores a light's type, color, range, spot angle, culling mask and shadow settings as plain
	/// values that nothing reads.
	/// </summary>
	public sealed class Light : Behaviour
	{
		[SerializeField] LightType m_Type = LightType.Point;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] float m_Intensity = 1f;
		[SerializeField] float m_Range = 10f;
		[SerializeField] float m_SpotAngle = 30f;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] LightShadows m_Shadows = LightShadows.None;
		[SerializeField] float m_ShadowStrength = 1f;
		[SerializeField] float m_ShadowBias = 0.05f;

		public LightType type { get { return m_Type; } set { m_Type = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
		public float range { get { return m_Range; } set { m_Range = value; } }
		public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
		public float shadowStrength { get { return m_ShadowStrength; } set { m_ShadowStrength = value; } }
		public float shadowBias { get { return m_ShadowBias; } set { m_ShadowBias = value; } }
	}
}
