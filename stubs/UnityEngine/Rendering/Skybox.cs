// Part of the Unity engine stand-in: UnityEngine.Skybox (a camera's own sky material).
namespace UnityEngine
{
	public sealed class Skybox : Behaviour
	{
		[SerializeField] Material m_CustomSkybox;

		public Material material { get { return m_CustomSkybox; } set { m_CustomSkybox = value; } }
	}
}
