using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// A live effect as EffManager hands it out: its uid, the key of EffManager's table.
	/// </summary>
	public class Eff : MonoBehaviour
	{
		public int uid = -1;
	}
}
