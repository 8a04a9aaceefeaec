using UnityEngine;

namespace EffectSys
{
	/// <summary>
	/// One spawned element of an effect. Init places it under its parent (the effect's starter,
	/// another element of the same effect, or the unit for "UnitRef" parents), applies the
	/// element's position, size, angle, colour and active flag, and registers it with its effect so
	/// animation tracks and GetChild find it by name. The animated values (rate, arrive, alpha,
	/// uv, texture scale and offset) are kept here; nothing is drawn.
	/// </summary>
	public class EffChild : MonoBehaviour
	{
		[HideInInspector] public Effect owner;
		[HideInInspector] public EffObj info;
		[HideInInspector] public Color color = Color.white;
		[HideInInspector] public float rate = 1f;
		[HideInInspector] public float arrive;
		[HideInInspector] public float alpha = 1f;
		[HideInInspector] public Vector2 uv = Vector2.zero;
		[HideInInspector] public Vector2 texScale = Vector2.one;
		[HideInInspector] public Vector2 texOffset = Vector2.zero;

		public virtual void Init(Effect ownerTo, EffObj infoTo)
		{
			owner = ownerTo;
			info = infoTo;
			gameObject.name = info.name;

			transform.SetParent(_find_parent(), false);

			Vector3 pos = info.pos;
			if (info.y_name.Length > 0)
			{
				pos.y = info.GetFloat(info.y_name, owner.transUnit);
			}
			transform.localPosition = pos;
			transform.localScale = info.size;
			transform.localEulerAngles = info.euler;

			color = info.GetColor(owner);
			alpha = color.a;
			texScale = info.texScale;
			texOffset = info.texOffset;

			owner.AddChild(this);
			gameObject.SetActive(info.active);
		}

		/// <summary>
		/// "UnitRef" follows the unit; "UnitRef:bone" (or "UnitRef_bone") follows that bone. Any
		/// other name is an element of the same effect created earlier; unknown names and empty
		/// ones fall back to the starter.
		/// </summary>
		private Transform _find_parent()
		{
			string parent = info.parent;
			if (parent.Length == 0)
			{
				return owner.transStarter;
			}
			if (info.ref_unit)
			{
				if (owner.transUnit == null)
				{
					return owner.transStarter;
				}
				string bone = parent.Substring(7).TrimStart(':', '_');
				if (bone.Length > 0)
				{
					Transform t = Any.FindDeep(owner.transUnit, bone);
					if (t != null)
					{
						return t;
					}
				}
				UnitBase unit = owner.transUnit.GetComponent<UnitBase>();
				if (unit != null && unit.objEffChild != null)
				{
					return unit.objEffChild.transform;
				}
				return owner.transUnit;
			}
			EffChild other = owner.GetChild(parent);
			if (other != null)
			{
				return other.transform;
			}
			return owner.transStarter;
		}
	}
}
