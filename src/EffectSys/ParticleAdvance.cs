using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// Added to extern effect prefabs of templates that ignore the time scale: it keeps the prefab's
	/// own time running on unscaled time. The engine stand-in simulates no particles, so only the
	/// clock is kept.
	/// </summary>
	public class ParticleAdvance : MonoBehaviour
	{
		[HideInInspector]
		public float elapsed;

		void Update()
		{
			elapsed += Time.unscaledDeltaTime;
		}
	}
}
