/*
 * Trail element of an effect template. It adds trace_sec, which is 1 unless the XML sets it, to
 * the shared attributes, and CreateChild spawns a ChildTrailer that receives this element.
 */
using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffTrail : EffObj
	{
		public float trace_sec = 1f;
		public EffTrail(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("trace_sec"))
			{
				this.trace_sec = float.Parse(elt.GetAttribute("trace_sec"), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		public override bool CreateChild(Effect owner)
		{
			// The prefab at index 4 must carry a ChildTrailer component.
			GameObject module = Object.Instantiate(EffManager.single.prefab[4]);
			module.GetComponent<ChildTrailer>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
