using System.Xml;

using UnityEngine;

namespace EffectSys
{
	public class EffSlash : EffObj
	{
		/// <summary>
		/// The defaults are in radians, and values read from XML are converted to radians, so an
		/// arc left at the default and one set explicitly use the same units.
		/// </summary>
		public float angleStart = -90f / 180f * 3.14159274f;
		public float angleEnd = 90f / 180f * 3.14159274f;
		public float inner = 0.5f;
		public EffSlash(EffTemplate ownerTo, XmlElement elt)
		{
			this.owner = ownerTo;
			this._InheritFrom(elt);
			this._ReadFrom(elt);
		}
		protected override void _ReadFrom(XmlElement elt)
		{
			base._ReadFrom(elt);
			if (elt.HasAttribute("angleStart"))
			{
				this.angleStart = float.Parse(elt.GetAttribute("angleStart"), System.Globalization.CultureInfo.InvariantCulture);
				// Degrees to radians, for example 90 becomes about 1.5708.
				this.angleStart = this.angleStart / 180f * 3.14159274f;
			}
			if (elt.HasAttribute("angleEnd"))
			{
				this.angleEnd = float.Parse(elt.GetAttribute("angleEnd"), System.Globalization.CultureInfo.InvariantCulture);
				this.angleEnd = this.angleEnd / 180f * 3.14159274f;
			}
			if (elt.HasAttribute("inner"))
			{
				this.inner = float.Parse(elt.GetAttribute("inner"), System.Globalization.CultureInfo.InvariantCulture);
			}
			// Zero or negative inner radii are clamped to 0.1.
			if (this.inner <= 0f)
			{
				this.inner = 0.1f;
			}
		}
		public override bool CreateChild(Effect owner)
		{
			// Slot 3 of the prefab array must hold the prefab carrying ChildSlash.
			GameObject module = Object.Instantiate(EffManager.single.prefab[3]);
			module.GetComponent<ChildSlash>().Init(owner, (EffObj)this);
			return true;
		}
	}
}
