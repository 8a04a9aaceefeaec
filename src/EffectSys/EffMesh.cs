/*
 * Mesh element of an effect template. After the shared attributes, it reads the mesh name and two
 * shadow flags, both of which default to true. CreateChild spawns the runtime object.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffMesh : EffObj
	{
		public string mesh = string.Empty;
		public bool recvShadow = true;
		public bool castShadow = true;
		public EffMesh(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("mesh"))
			{
				this.mesh = elt.GetAttribute("mesh");
			}
			if (elt.HasAttribute("recv_shadow"))
			{
				this.recvShadow = bool.Parse(elt.GetAttribute("recv_shadow"));
			}
			if (elt.HasAttribute("cast_shadow"))
			{
				this.castShadow = bool.Parse(elt.GetAttribute("cast_shadow"));
			}
		}
		public override bool CreateChild(Effect owner)
		{
			// The prefab at index 5 must carry a ChildMesh component, which receives this element
			// through Init.
			GameObject module = Object.Instantiate(EffManager.single.prefab[5]);
			module.GetComponent<ChildMesh>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
