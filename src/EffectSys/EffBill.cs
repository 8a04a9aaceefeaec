/*
 * Billboard element of an effect template. The constructor applies any override element first and
 * then this element, reading trace_dir and halved align values. CreateChild spawns a runtime
 * instance that receives this element.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffBill : EffObj
	{
		public bool trace_dir;
		public EffBill(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("trace_dir"))
			{
				this.trace_dir = bool.Parse(elt.GetAttribute("trace_dir"));
			}
			// Align values are stored as half the attribute value, so align_x="1" becomes 0.5 and
			// align_y="-1" becomes -0.5.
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
			// The prefab at index 1 must carry a ChildBillboard component, because Init is called
			// on it directly.
			GameObject module = Object.Instantiate(EffManager.single.prefab[1]);
			module.GetComponent<ChildBillboard>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
