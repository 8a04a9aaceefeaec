using UnityEngine;

namespace EventSys
{
	/// <summary>
	/// Action run by an event key: the transform the key runs on (a unit, or an effect for effect
	/// timelines) and the key itself. Registered by name through EventKey.RegisterRunable.
	/// </summary>
	public delegate void CallEvent(Transform transUnit, EventKey key);
}
