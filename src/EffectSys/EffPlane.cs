/*
 * Plane element of an effect template. It reads the shared attributes plus halved align values,
 * and CreateChild spawns a ChildPlane that receives this element.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffPlane : EffObj
	{
		public EffPlane(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			// Align values are stored as half the attribute value, so align_x="1" becomes 0.5.
			if (elt.HasAttribute("align_x"))
			{
				this.align.x = float.Parse(elt.GetAttribute("align_x"), System.Globalization.CultureInfo.InvariantCulture);
				this.align.x *= 0.5f;
			}
			if (elt.HasAttribute("align_y"))
			{
				this.align.y = float.Parse(elt.GetAttribute("align_y"), System.Globalization.CultureInfo.InvariantCulture);
				this.align.y *= 0.5f;
			}
		}
		public override bool CreateChild(Effect owner)
		{
			// The prefab at index 0 must carry a ChildPlane component.
			GameObject module = Object.Instantiate(EffManager.single.prefab[0]);
			module.GetComponent<ChildPlane>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
